/*
 * Edits pedestrian settings across the selected signal nodes. Each setter passes its change to
 * DoForEachSelectedNode. Inside one network transaction, that method loads each signal's
 * pedestrian parameters into the shared HCM6thPed, applies the change, writes the object back to
 * that node, and finally writes it to the current Node. Changing the elderly share or the upgrade
 * slope recomputes the default pedestrian speed unless the speed is overridden. UpdateHCMCalcs
 * runs the pedestrian calculation for a single shown signal.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thPedNodePresenter : NodePresenter
    {
        public HCM6thPedNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) { }

        public HCM6th_SignalPed HCM6thPed { get; set; }

        #region Object Property --->

        public int AnalysisTimePeriod
        {
            // Shows the analysis period in hundredths of an hour. For example, 30 minutes gives 30
            // * 10 / 6.0 = 50, with halves rounded away from zero.
            get => (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, MidpointRounding.AwayFromZero);
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Converts back to minutes, for example 50 * 60 / 100 = 30. The period is
                    // network-wide, so only the first node that sees a difference saves for undo
                    // and flags the settings change.
                    int analysisTimePeriod = DelphiFunctions.MulDiv(value, 60, 100);
                    if (analysisTimePeriod != Network.networkScenario.mAnalysisPeriodMins)
                    {
                        (Network.project as SynProject).SaveForUndo(Network);
                        Network.networkScenario.mAnalysisPeriodMins = analysisTimePeriod;
                        Network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                    }
                });
                NotifyPropertyChanged("");
            }
        }

        public int ElderlyPeds
        {
            get => HCM6thPed.mElderlyPedPercent;
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {                 
                    if (HCM6thPed != null)
                    {
                        HCM6thPed.mElderlyPedPercent = value;
                        // An overridden speed is left alone. Otherwise the default adjusted speed
                        // is recomputed for this node, so it follows the new elderly percentage.
                        if (!HCM6thPed.mHCM6thPedSpeed.DataIsOverridden())
                        {
                            HCM6thPed.SetDefaultAdjustedPedSpeed(node);
                        }
                    }
                });
                NotifyPropertyChanged("");
            }
        }

        public int UpgradeSlope
        {
            get => HCM6thPed.mUpgradeSlopePercent;
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {

                    if (HCM6thPed != null)
                    {
                        HCM6thPed.mUpgradeSlopePercent = value;
                        // Same rule as for the elderly share: only a speed that is not overridden
                        // is recomputed from the new slope.
                        if (!HCM6thPed.mHCM6thPedSpeed.DataIsOverridden())
                        {
                            HCM6thPed.SetDefaultAdjustedPedSpeed(node);
                        }
                    }
                });
                NotifyPropertyChanged("");
            }
        }

        #endregion

        #region Overridable Property --->

        public Overridable PedSpeed
        {
            get => HCM6thPed.mHCM6thPedSpeed;
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {                    
                    if (HCM6thPed != null)
                    {
                        // A non-positive mDataAndFlag clears the override by recomputing the
                        // node's default adjusted speed. A positive value is stored as an override
                        // only if it changed.
                        if (value.mDataAndFlag <= 0)
                        {
                            HCM6thPed.SetDefaultAdjustedPedSpeed(node);
                        }
                        else
                        {
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM6thPed.mHCM6thPedSpeed, value.OverridableToInt());
                        }
                    }
                });
                NotifyPropertyChanged("");
            }
        }

        #endregion

        #region EventHandlers --->

        public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            // Returns before opening a transaction when the light status forbids edits, so no
            // setter changes anything.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }
            Network.BeginTrans(true);

            int NodeCount = MultipleNodes.Len();
            // A positive NodeId limits the loop to that one node. Otherwise each id in
            // MultipleNodes is visited in list order.
            if (NodeId > 0) NodeCount = 1;

            for (int i = 0; i < NodeCount; i++)
            {
                int id;

                if (NodeId > 0)
                {
                    id = NodeId;
                }
                else
                {
                    id = MultipleNodes.GetListIntegerValue(i);
                }

                var node = Network.NetNode(id);
                // HCM6thPed is shared by every node in the loop. It is reloaded from each signal
                // before the action, so the change starts from that node's own values.
                if (HCM6thPed != null && node is CoreSignal signal)
                    HCM6thPed.ReadPedParameters(signal);

                action(Network.NetNode(id), (SynTimePlan)node.GetTimePlan());
                // Writes back after each action, so the change lands on this node before the next
                // node reloads the shared object.
                if (HCM6thPed != null && node != null)
                    HCM6thPed.WritePedParameters(node);
            }

            // After the loop, the shared object is also written to the current Node.
            if (Node != null)
            {
                HCM6thPed.WritePedParameters(Node);
            }

            Network.EndTrans();
        }

        #endregion

        #region External calls

        public void UpdateHCMCalcs()
        {
            // Calculates only when a single node is shown and it resolves to a CoreSignal. Unlike
            // the bicycle form, parameters are not reloaded from the node first.
            if (NodeId > 0 && Node != null)
            {
                if (Network.NetNode(NodeId) is CoreSignal node)
                {
                    HCM6thPed.CalculateHCMPed(Node as CoreSignal);
                }
            }
        }

        #endregion
    }
}
