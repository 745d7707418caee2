/*
 * View model for the node-level vehicle form. Properties forward to an HCM7thVehicleNodePresenter
 * made in the constructor, and node-wide members (ID, description, controller, cycle, lock state,
 * selection list, time plan) are reached through its NodePresenter base. Many model fields come in
 * pairs, where a bool _Flag sits beside the integer it qualifies. NodeId and Cycle add user
 * prompts around the presenter calls. Multi-node edits are handed whole to the presenter's
 * DoForEachSelectedNode.
 */
using SynchroStudio.Synchro.Views;
using Microsoft.Extensions.DependencyInjection;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;

using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;


using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thVehicleNodeViewModel : NodeViewModelBase
    {
        private HCM7thVehicleNodePresenter Presenter => (HCM7thVehicleNodePresenter)_presenter;

        public HCM7thVehicleNodeEventHandler EventHandler => (HCM7thVehicleNodeEventHandler)_eventHandler;


        public HCM7thVehicleNodeViewModel() : base()
        {
            // Order matters: the event handler is built from Presenter, which reads _presenter.
            _presenter = new HCM7thVehicleNodePresenter(this);
            _eventHandler = new HCM7thVehicleNodeEventHandler(Presenter);
        }



        /// <summary>
        /// Selected node IDs for multi-node editing, and the time plan, both read from the
        /// NodePresenter base.
        /// </summary>
        public TIntegerValuesList MultipleNodes => ((NodePresenter)Presenter).MultipleNodes;
        public SynTimePlan TimePlan => ((NodePresenter)Presenter).TimePlan;

        #region NodeViewModel
        public short NodeId
        {
            get => ((NodePresenter)Presenter).NetworkNodeId;
            set
            {
                // IDs at or below zero, at or above MAX_NODE_ID, or equal to the current one are
                // ignored without a message.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value != NodeId)
                {
                    // An ID already in use needs the user's consent to exchange; any answer other
                    // than Yes returns with no change.
                    if(Project.ActiveNetwork.nodes[value] != null)
                    if (MessageBox.Show(@"A node with ID " + Convert.ToString(value) + @" already exists. Would you like to exchange IDs?", @"Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                        return;

                    ((NodePresenter)Presenter).NetworkNodeId = value; 

                    // Compares against NodeId read back from the presenter, so the vehicle node
                    // form reopens only if the new ID actually took effect.
                    if (value == NodeId)
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM7thVehicleNodeForm, value, 0, false, TFormView.fvUseCurrent);
                }
            }
        }

        public string Description
        {
            get => ((NodePresenter)Presenter).Description;
            set => ((NodePresenter)Presenter).Description = value;
        }

        public int Controller
        {
            get => ((NodePresenter)Presenter).Controller;
            set
            {
                ((NodePresenter)Presenter).Controller = value; 
            }
        }
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues=>((NodePresenter)Presenter).ControllerComboValues;
        

        public string Cycle
        {
            get => ((NodePresenter)Presenter).Cycle;
            set
            {
                // TrySetCycle reports its outcome; only Locked is shown to the user, and every
                // other result is dropped silently.
                if (((NodePresenter)Presenter).TrySetCycle(value, out _) == NodePresenter.SetCycleResult.Locked)
                    MessageBox.Show(CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion

        #region Model Fields

        /// <summary>
        /// Nullable, so a null from the presenter passes through as-is alongside true and false.
        /// </summary>
        public bool? LockTimings
        {
            get => ((NodePresenter)Presenter).LockTimings;
            set => ((NodePresenter)Presenter).LockTimings = value;
        }


        /// <summary>
        /// These node results are also settable, because they forward to the presenter like the
        /// inputs below.
        /// </summary>
        public int HCMEquilibriumCycle { get => Presenter.HCMEquilibriumCycle; set => Presenter.HCMEquilibriumCycle = value; }
        public int HCMNodeDelay { get => Presenter.HCMNodeDelay; set => Presenter.HCMNodeDelay = value; }
        public string HCMNodeLOS { get => Presenter.HCMNodeLOS; set => Presenter.HCMNodeLOS = value; }






        public int AnalysisTimePeriod { get => Presenter.AnalysisTimePeriod; set => Presenter.AnalysisTimePeriod = value; }
        public int BaseSaturationFlowRate { get => Presenter.BaseSaturationFlowRate; set => Presenter.BaseSaturationFlowRate = value; }
        /// <summary>
        /// A bool that sits beside BaseSaturationFlowRate, in the same way as the _Flag pairs
        /// below.
        /// </summary>
        public bool UseBaseSatFlowRate { get => Presenter.UseBaseSatFlowRate; set => Presenter.UseBaseSatFlowRate = value; }
        public int CAVProportion { get => Presenter.CAVProportion; set => Presenter.CAVProportion = value; }
        public int SneakersPerCycle { get => Presenter.SneakersPerCycle; set => Presenter.SneakersPerCycle = value; }
        public int HCM7thIterationNumber { get => Presenter.HCM7thIterationNumber; set => Presenter.HCM7thIterationNumber = value; }
        public int StoredPassengerCarLength { get => Presenter.StoredPassengerCarLength; set => Presenter.StoredPassengerCarLength = value; }
        public int StoredHeavyVehicleLength { get => Presenter.StoredHeavyVehicleLength; set => Presenter.StoredHeavyVehicleLength = value; }
        public int PortionPedsPushingButton { get => Presenter.PortionPedsPushingButton; set => Presenter.PortionPedsPushingButton = value; }
        public int DecelerationRate { get => Presenter.DecelerationRate; set => Presenter.DecelerationRate = value; }
        public int AccelerationRate { get => Presenter.AccelerationRate; set => Presenter.AccelerationRate = value; }
        public int DistBetweenStoredVeh { get => Presenter.DistBetweenStoredVeh; set => Presenter.DistBetweenStoredVeh = value; }
        public int QueueLengthPercentile { get => Presenter.QueueLengthPercentile; set => Presenter.QueueLengthPercentile = value; }
        /// <summary>
        /// Each _Flag bool sits next to the integer factor of the same name; both are stored
        /// separately by the presenter.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag { get => Presenter.LeftTurnEquivalencyFactor_Flag; set => Presenter.LeftTurnEquivalencyFactor_Flag = value; }
        public int LeftTurnEquivalencyFactor { get => Presenter.LeftTurnEquivalencyFactor; set => Presenter.LeftTurnEquivalencyFactor = value; }
        public bool RightTurnEquivalencyFactor_Flag { get => Presenter.RightTurnEquivalencyFactor_Flag; set => Presenter.RightTurnEquivalencyFactor_Flag = value; }
        public int RightTurnEquivalencyFactor { get => Presenter.RightTurnEquivalencyFactor; set => Presenter.RightTurnEquivalencyFactor = value; }
        public bool PassengerCarEquivalent_Flag { get => Presenter.PassengerCarEquivalent_Flag; set => Presenter.PassengerCarEquivalent_Flag = value; }
        public int PassengerCarEquivalent { get => Presenter.PassengerCarEquivalent; set => Presenter.PassengerCarEquivalent = value; }
        public int CriticalGap { get => Presenter.CriticalGap; set => Presenter.CriticalGap = value; }
        public int FollowUpTime { get => Presenter.FollowUpTime; set => Presenter.FollowUpTime = value; }
        public int FollowUpTimeShared { get => Presenter.FollowUpTimeShared; set => Presenter.FollowUpTimeShared = value; }
        public int StopThresholdSpeed { get => Presenter.StopThresholdSpeed; set => Presenter.StopThresholdSpeed = value; }
        public int CriticalMergeGap { get => Presenter.CriticalMergeGap; set => Presenter.CriticalMergeGap = value; }


        #endregion

        #region Extra Methods
        /// <summary>
        /// Presenter.UpdateControllerValues does the controller-value update.
        /// </summary>
        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }
        /// <summary>
        /// Unlike the bicycle node view model, this does no looping or transaction handling here.
        /// controllerChanged defaults to false and is forwarded to the presenter.
        /// </summary>
        public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action, bool controllerChanged = false)
        {
            Presenter.DoForEachSelectedNode(action, controllerChanged);
        }
        #endregion


    }
}
