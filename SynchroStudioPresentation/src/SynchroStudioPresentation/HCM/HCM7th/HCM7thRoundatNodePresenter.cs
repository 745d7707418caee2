/*
 * Presents node-level HCM 7th roundabout results and the network's CAV proportion on a node form.
 * CreateHCM7thRoundaboutStruct must run before MaxVC, IntDelay or IntLOS are read, because those
 * getters dereference HCM7thRoundabout without a check. UpdateHCMCalcs binds the model to the
 * current node and recalculates its legs, which fills the values those getters format.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thRoundaboutNodePresenter : NodePresenter
    {
        /// <summary>
        /// Stays null until CreateHCM7thRoundaboutStruct runs, and each later call replaces it with
        /// a fresh model for the given network.
        /// </summary>
        public HCM7th_Roundabout HCM7thRoundabout = null;

        public HCM7thRoundaboutNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        public void CreateHCM7thRoundaboutStruct(TCNetwork network)
        {
            HCM7thRoundabout = new HCM7th_Roundabout(network);
        }

        /// <summary>
        /// Gets the Max VC
        /// </summary>
        public override string MaxVC
        {
            get
            {
                // Rounded half away from zero to two places and printed with two decimals, so
                // 0.125 becomes "0.13"; the empty setter discards edits.
                return System.Math.Round(Convert.ToDouble(HCM7thRoundabout.mMaxVolumeToCapacityRatio), 2, MidpointRounding.AwayFromZero).ToString("F2");
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the Int Delay
        /// </summary>
        public override string IntDelay
        {
            get
            {
                // Uses one decimal in the same way, so a delay of 12.25 becomes "12.3".
                return System.Math.Round(Convert.ToDouble(HCM7thRoundabout.mRoundaboutDelay), 1, MidpointRounding.AwayFromZero).ToString("F1");
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the Int LOS
        /// </summary>
        public override string IntLOS
        {
            get
            {
                return HCM7thRoundabout.mRoundaboutLOS;
            }
            set
            {
            }
        }

        public int CAVProportion
        {
            get
            {
                return Network.mCAVProportion;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // The proportion belongs to the network rather than the node, so once the
                    // first selected node has updated it, the other nodes see an equal value and
                    // skip. A single set therefore leaves at most one undo snapshot, which is
                    // taken before the write, and one change record.
                    if (value != Network.mCAVProportion)
                    {
                        (Network.project as TSProject).SaveForUndo(Network);
                        Network.mCAVProportion = (short)value;
                        // Records the edit as a network-settings change in the network's current
                        // change set.
                        SetOf<NetworkChangeEnumsSetEnum> changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                }, false);
                NotifyPropertyChanged("");
            }
        }

        public void UpdateHCMCalcs()
        {
            if (Node != null && HCM7thRoundabout != null)
            {
                // The node is bound before the legs are calculated, and both steps are skipped
                // until the model exists and a node is loaded.
                HCM7thRoundabout.SetRoundaboutNode(Network, NodeId);
                HCM7thRoundabout.CalculateLegs();
            }
        }
    }
}
