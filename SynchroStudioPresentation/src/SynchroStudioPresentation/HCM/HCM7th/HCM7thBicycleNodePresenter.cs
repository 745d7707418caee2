using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Bicycle presenter that contains the node related logic.
    /// This class wraps functions in the base NodePresenter class.
    /// </summary>
    public class HCM7thBicycleNodePresenter : NodePresenter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HCM7thBicycleNodePresenter"/> class.
        /// </summary>
        /// <param name="parent">Parent object for property change notification.</param>
        public HCM7thBicycleNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Gets or sets the Bicycle.
        /// </summary>
        public HCM7th_Signal_Bicycle HCM7thBicycle { get; set; }

        /// <summary>
        /// Gets or sets the analysis time period.
        /// The integer value is the period in minutes scaled by ten sixths.
        /// </summary>
        public int AnalysisTimePeriod
        {
            // Minutes are shown scaled by 10/6 and rounded half away from zero; for example, 15
            // minutes gives 25 and 20 gives 33.
            get => (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10 / 6d, 0, MidpointRounding.AwayFromZero);
            set
            {
                DoForEachSelectedNode(delegate (TCNode node, TSTimePlan timePlan)
                {
                    // Reverses the getter's scaling; for example, 25 * 60 / 100 = 15 minutes.
                    var mins = DelphiFunctions.MulDiv(value, 60, 100);
                    // The period is network-wide, so with several nodes selected only the first
                    // pass changes it and later passes find the minutes equal. Undo state is
                    // saved, and a settings change recorded, only when the value actually changes.
                    if (mins != Network.networkScenario.mAnalysisPeriodMins)
                    {
                        ((TSProject?)Network.project)?.SaveForUndo(Network);
                        Network.networkScenario.mAnalysisPeriodMins = mins;
                        var changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                        changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                        Network.AddToNetworkCurChanges(changes); // Could affect lanegroup capacities
                    }
                });
                NotifyPropertyChanged("");
            }
        }

         /// <summary>
        /// Gets or sets the bicycle saturation flow rate.
        /// </summary>
        public Overridable BicycleSaturationFlowRate
        {
            get => HCM7thBicycle.mBicyclesSaturationFlowRate; 
            set { DoForEachSelectedNode(delegate (TCNode node, TSTimePlan timePlan) 
                {
                    if (HCM7thBicycle != null) // Need this check because errors out on specifying saturation flow in opening dialog box
                    {
                        // A zero or negative entry resets the rate to the HCM default instead of
                        // being stored as an override.
                        if (value.mDataAndFlag <= 0) 
                        {
                            HCM7thBicycle.mBicyclesSaturationFlowRate = GrapHelpUnitUnit.IntToOverridable(HCM_CommonConstantsBase.HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
                        } else
                        {
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM7thBicycle.mBicyclesSaturationFlowRate, GrapHelpUnitUnit.OverridableToInt(value));
                        }
                    }
                });
                NotifyPropertyChanged("");
           }
        }

        /// <summary>
        /// Runs an action for each selected node.
        /// </summary>
        /// <param name="action">Action to run for each selected node.</param>
        public void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
        {
            // Under the light-status restriction nothing runs and no transaction is opened.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }

            Network.BeginTrans(true);
            var end = MultipleNodes.Len();
            // A positive NodeId means a single node is being edited, and the selection list is
            // ignored.
            if (NodeId > 0)
            {
                end = 1;
            }
            for (var listIndex = 0; listIndex < end; listIndex++)
            {
                int nodeNumber;
                if (NodeId > 0)
                {
                    nodeNumber = NodeId ;
                }
                else
                {
                    nodeNumber = MultipleNodes.GetListIntegerValue(listIndex);
                }
                var node = Network.NetNode(nodeNumber);
                // For a signal, bike parameters are read before the action and written back after
                // it, so the action works on that node's values and its edits end up on the node.
                if (HCM7thBicycle != null && node is TCSignal signal)
                {
                    HCM7thBicycle.ReadBikeNodeParameters(signal);
                }
                action(Network.NetNode(nodeNumber), (TSTimePlan)node.GetTimePlan());
                if (HCM7thBicycle != null && node != null)
                {
                    HCM7thBicycle.WriteBikeNodeParameters(node);
                }
            }
            // After the loop, the bicycle parameters are written to the current node once more.
            if (Node != null && HCM7thBicycle != null)
            {
                HCM7thBicycle.WriteBikeNodeParameters(Node);
            }
            Network.EndTrans(default(SetOf<EFlagsEnum>));
        }

        /// <summary>
        /// Update All HCM Calc Values.
        /// </summary>
        public void UpdateHCMCalcs()
        {
            // Bicycle parameters are read only for signal nodes; for any other node HCM7thBicycle
            // is left as it is.
            if (NodeId > 0 && Node != null && Network.NetNode(NodeId) is TCSignal)
            {
                HCM7thBicycle.ReadBikeNodeParameters(Node as TCSignal);
            }
        }
    }
}
