/*
 * Edits node-wide HCM 2010 pedestrian settings (elderly share, upgrade slope and walking speed)
 * for the open signal or for each selected node, plus the scenario's analysis period. Each setter
 * goes through DoForEachSelectedNode, which in one network transaction reads each node's
 * pedestrian parameters into the shared HCM2010Ped, runs the change and writes them back, then
 * writes once more to the open Node. The percentage setters recompute the default walking speed
 * unless it is overridden, and UpdateHCMCalcs recalculates pedestrian results for the open signal.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    #region HCMPedNode
    #region Event Handler
    public class HCM2010PedNodeEventHandler : NodeEventHandler
    {
        HCM2010PedNodePresenter Presenter => (HCM2010PedNodePresenter)_presenter;

		public HCM2010PedNodeEventHandler(HCM2010PedNodePresenter presenter) : base(presenter) {}
	}
	#endregion
    public class HCM2010PedNodePresenter : NodePresenter
    {
        #region Properties

        public HCM2010_SignalPed HCM2010Ped { get; set; }
        public int AnalysisTimePeriod
        {
            get
            {
                // Minutes shown as hundredths of an hour, rounded half away from zero: 45 minutes
                // gives 450/6 = 75.
                return (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10.0 / 6, 0, MidpointRounding.AwayFromZero);
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Back to minutes: 75 becomes 45. The value is scenario-wide, so only the
                    // first node of a multi-node edit changes it and saves for undo.
                    var val = DelphiFunctions.MulDiv(value, 60, 100);
                    if (val != Network.networkScenario.mAnalysisPeriodMins)
                    {
                        (Network.project as SynProject).SaveForUndo(Network);

                        Network.networkScenario.mAnalysisPeriodMins = val;

                        var changes = new SetOf<NetworkChangeEnumsSetEnum>();
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes);
                    }
                });
                NotifyPropertyChanged("");
            }
        }
        public int ElderlyPeds
        {
            get
            {
                return HCM2010Ped.mElderlyPedPercent;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM2010Ped != null)
                    {
                        HCM2010Ped.mElderlyPedPercent = value;

                        // An overridden speed is left as it is; otherwise
                        // SetDefaultAdjustedPedSpeed recomputes the default speed for this node
                        // after the new elderly percentage is stored.
                        if (!HCM2010Ped.mHCM2010PedSpeed.DataIsOverridden())
                            HCM2010Ped.SetDefaultAdjustedPedSpeed(node);
                    }
                });
                NotifyPropertyChanged("");
            }
        }
        public int UpgradeSlope
        {
            get
            {
                return HCM2010Ped.mUpgradeSlopePercent;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM2010Ped != null)
                    {
                        HCM2010Ped.mUpgradeSlopePercent = value;

                        // Same rule as ElderlyPeds: after the slope changes, only a speed that is
                        // not overridden is recomputed.
                        if (!HCM2010Ped.mHCM2010PedSpeed.DataIsOverridden())
                            HCM2010Ped.SetDefaultAdjustedPedSpeed(node);
                    }
                });
                NotifyPropertyChanged("");
            }
        }

        public Overridable PedSpeed
        {
            get
            {
                return HCM2010Ped.mHCM2010PedSpeed;
            }
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    if (HCM2010Ped != null)
                    {
                        // Zero or the not-overridden flag drops any override by recomputing the
                        // node's default adjusted speed instead of storing a fixed constant; a
                        // positive value is kept as an override when it differs.
                        if (value.mDataAndFlag <= 0)
                            HCM2010Ped.SetDefaultAdjustedPedSpeed(node);
                        else
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM2010Ped.mHCM2010PedSpeed, value.OverridableToInt());
                    }
                });
                NotifyPropertyChanged("");
            }
        }
        #endregion

        #region Constructor

        public HCM2010PedNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) { }

		#endregion
		#region Public Methods
		public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus())
                return;
            
            Network.BeginTrans(true);

            // NodeId > 0 limits the loop to the open node; otherwise each id in MultipleNodes is
            // processed in list order.
            var loopIndex = MultipleNodes.Len();
            if (NodeId > 0)
                loopIndex = 1;
            for (var stepIndex = 0; stepIndex < loopIndex; stepIndex++)
            {
                int nodeId;
                if (NodeId > 0)
                    nodeId = NodeId;
                else
                    nodeId = MultipleNodes.GetListIntegerValue(stepIndex);

                var node = Network.NetNode(nodeId);
                // Reading before the action and writing after it keep each node's edit on that
                // node's own values in the shared model.
                if (HCM2010Ped != null && node is CoreSignal signal)
                    HCM2010Ped.ReadPedParameters(signal);
                action(Network.NetNode(nodeId), (SynTimePlan)node.GetTimePlan());
                if (HCM2010Ped != null && node != null)
                    HCM2010Ped.WritePedParameters(node);
            }

            // After the loop, the shared model's current values are also written to the open Node,
            // inside the same transaction.
            if (Node != null)
                HCM2010Ped.WritePedParameters(Node);
            
            Network.EndTrans(new SetOf<EFlagsEnum>());
        }
        public void UpdateHCMCalcs()
        {
            // Unlike the bicycle node form, this runs the pedestrian calculation rather than only
            // reading parameters; it needs a positive NodeId, a loaded Node and a CoreSignal at
            // that id.
            if ((NodeId > 0) && (Node != null) && (Network.NetNode(NodeId) is CoreSignal))
                HCM2010Ped.CalculateHCMPed(Node as CoreSignal);
        }
        #endregion
    }
    #endregion
}
