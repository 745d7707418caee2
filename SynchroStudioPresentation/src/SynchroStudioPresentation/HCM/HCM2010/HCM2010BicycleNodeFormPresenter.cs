/*
 * Edits node-wide HCM 2010 bicycle settings for the open signal or for each selected node. Setters
 * pass their change to DoForEachSelectedNode, which works inside a network transaction: it loads a
 * node's bike parameters into the shared HCM2010Bicycle, applies the change and writes the
 * parameters back to that node, so one model object serves as each node's working copy in turn.
 * AnalysisTimePeriod edits the scenario's analysis period, and UpdateHCMCalcs only reloads node
 * parameters.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    #region HCM Bicycle Node

    #region Event Handlers
    public class HCM2010BicycleNodeEventHandler : NodeEventHandler
    {
        HCM2010BicycleNodePresenter Presenter => (HCM2010BicycleNodePresenter)_presenter;
        
        public HCM2010BicycleNodeEventHandler(HCM2010BicycleNodePresenter presenter) : base(presenter) {}
	}
    #endregion

    public class HCM2010BicycleNodePresenter : NodePresenter
    {
        #region Properties

        public HCM2010_Signal_Bicycle HCM2010Bicycle { get; set; }
        public int AnalysisTimePeriod
        {
            get
            {
                // Converts minutes to hundredths of an hour, rounding half away from zero: 15
                // minutes gives 150/6 = 25, and 20 minutes gives 33.33, shown as 33.
                return (int)Math.Round(Network.networkScenario.mAnalysisPeriodMins * 10.0 / 6, 0, MidpointRounding.AwayFromZero);
            }

            set
            {
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Converts back to minutes, so 25 becomes 25*60/100 = 15. The period belongs
                    // to the scenario, so in a multi-node edit only the first pass finds a
                    // difference, saves for undo and flags a settings change.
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

		public Overridable BicycleSaturationFlowRate
		{
			get { return HCM2010Bicycle.mBicyclesSaturationFlowRate; }
			set
			{
                DoForEachSelectedNode((node, timePlan) =>
                {
                    // Zero or the not-overridden flag value restores the HCM default saturation
                    // flow constant; a positive value becomes an override when it differs.
                    if (HCM2010Bicycle != null)
                        if (value.mDataAndFlag <= 0)
                            HCM2010Bicycle.mBicyclesSaturationFlowRate =
                                GrapHelpUnitUnit.IntToOverridable(HCM_CommonConstantsBase.HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
                        else
                            GrapHelpUnitUnit.OverrideIfChanged(ref HCM2010Bicycle.mBicyclesSaturationFlowRate, value.OverridableToInt());
                });
                NotifyPropertyChanged("");
			}
		}
        #endregion

        #region Constructor

        public HCM2010BicycleNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) {}

        #endregion

        #region Public Methods
        public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            if (NetworkUnitUnit.NotAllowedForLightStatus())
                return;

            Network.BeginTrans(true);

            // With a node open (NodeId > 0) the loop runs once on it and MultipleNodes is ignored;
            // otherwise each listed id is visited, and an empty list still opens and closes the
            // transaction.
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
                // Reading before the action makes the change land on this node's values rather
                // than the previous node's; the read needs a CoreSignal, while the write only
                // needs a non-null node.
                if (HCM2010Bicycle != null && node is CoreSignal signal)
                    HCM2010Bicycle.ReadBikeNodeParameters(signal);
                action(Network.NetNode(nodeId), (SynTimePlan)node.GetTimePlan());

                if (HCM2010Bicycle != null && node != null)
                    HCM2010Bicycle.WriteBikeNodeParameters(node);
            }

            Network.EndTrans(new SetOf<EFlagsEnum>());
        }
        public void UpdateHCMCalcs()
        {
            if ((NodeId > 0) && (Node != null) && (Network.NetNode(NodeId) is CoreSignal))
                HCM2010Bicycle.ReadBikeNodeParameters(Node as CoreSignal);
        }
        #endregion
    }

    #endregion
}
