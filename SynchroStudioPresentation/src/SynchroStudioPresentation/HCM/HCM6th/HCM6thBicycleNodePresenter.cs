/*
 * Edits bicycle settings for the selected signal nodes. Each setter passes its change to
 * DoForEachSelectedNode. That method opens a network transaction, runs the change once per
 * selected node, writes the shared HCM6thBicycle back to the current Node and closes the
 * transaction. HCM6thBicycle is one object used for every node in the loop, so the saturation-flow
 * setter loads each signal's parameters into it before changing them and writing them back.
 * UpdateHCMCalcs reloads that object from the current signal.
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
    public class HCM6thBicycleNodePresenter : NodePresenter
    {
        public HCM6thBicycleNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) { }

        public HCM6th_Signal_Bicycle HCM6thBicycle { get; set; }

        #region Object Property --->

        public int AnalysisTimePeriod
        {
            // Shows the network-wide analysis period in hundredths of an hour. For example, 15
            // minutes gives 15 * 10 / 6.0 = 25, with halves rounded away from zero.
            get => (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, MidpointRounding.AwayFromZero);
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    
                    // Converts back to minutes, for example 25 * 60 / 100 = 15. The period is
                    // network-wide, so only the first node in the loop sees a difference. Later
                    // nodes compare equal and skip the undo save and the change flag.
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

        #endregion

        #region Overridable Property --->

        public Overridable BicycleSaturationFlowRate
        {
            get => HCM6thBicycle.mBicyclesSaturationFlowRate;
            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                 {
                     if (HCM6thBicycle != null && node is CoreSignal signal)
                     {
                         HCM6thBicycle.ReadBikeNodeParameters(signal);
                         // A non-positive mDataAndFlag drops the override and restores the default
                         // saturation flow rate. A positive value is stored as an override only if
                         // it differs from the current one.
                         if (value.mDataAndFlag <= 0)
                         {
                             HCM6thBicycle.mBicyclesSaturationFlowRate = GrapHelpUnitUnit.IntToOverridable(HCM_CommonConstantsBase.HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
                         }
                         else
                         {
                             GrapHelpUnitUnit.OverrideIfChanged(ref HCM6thBicycle.mBicyclesSaturationFlowRate, value.OverridableToInt());
                         }
                         HCM6thBicycle.WriteBikeNodeParameters(signal);
                     }
                 });
                NotifyPropertyChanged("");
            }
        }

        #endregion

        #region EventHandlers --->

        public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            // When the light status forbids edits, the method returns before opening a
            // transaction, so the action never runs.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }
            Network.BeginTrans(true);

            int NodeCount = MultipleNodes.Len();
            // A positive NodeId means a single node is shown, and the multi-selection list is
            // ignored. With NodeId 0 and three ids in MultipleNodes, the loop runs three times in
            // list order.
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

                action(Network.NetNode(id), (SynTimePlan)node.GetTimePlan());
            }

            // After the loop, the shared HCM6thBicycle is also written to the current Node, so
            // that node receives whatever values the object holds last.
            if (Node != null)
            {
                HCM6thBicycle.WriteBikeNodeParameters(Node);
            }

            Network.EndTrans();
        }


        #endregion

        #region External calls

        public void UpdateHCMCalcs()
        {
            // Reloads HCM6thBicycle only when a single node is shown and it resolves to a
            // CoreSignal. This method does not run the bicycle calculation.
            if (NodeId > 0 && Node != null)
            {
                if (Network.NetNode(NodeId) is CoreSignal node)
                {
                    HCM6thBicycle.ReadBikeNodeParameters(Node as CoreSignal);
                }
            }
        }

        #endregion
    }
}
