/*
 * Backs the HCM 2010 vehicle node form by forwarding node settings to an
 * HCM2010VehicleNodePresenter. These include description, controller, cycle, timing lock, analysis
 * period, saturation flow, queue and storage lengths, acceleration, equivalency factors and gap
 * times, along with computed values such as equilibrium cycle, node delay and LOS. The constructor
 * creates the presenter and builds the event handler around that same instance. Most properties
 * are plain pass-throughs. NodeId asks before taking an ID that is already in use and reopens the
 * form after a successful change. Cycle reports a locked timing plan to the user.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010VehicleNodeViewModel : NodeViewModelBase
    {
        #region Presenter
        /// <summary>
        /// Typed view of the inherited _presenter field; it is null before the constructor assigns
        /// it, and the cast throws if another presenter type was stored.
        /// </summary>
        private new HCM2010VehicleNodePresenter Presenter => (HCM2010VehicleNodePresenter)_presenter;
        #endregion Presenter


        /// <summary>
        /// Typed view of the inherited _eventHandler, which is assigned only in the constructor.
        /// </summary>
        public HCM2010VehicleNodeEventHandler EventHandler => (HCM2010VehicleNodeEventHandler)_eventHandler;

        public HCM2010VehicleNodeViewModel()
            : base()
        {
            // The presenter is set first, because the event handler on the next line takes it from
            // the Presenter property.
            _presenter = new HCM2010VehicleNodePresenter(this);
            _eventHandler = new HCM2010VehicleNodeEventHandler(Presenter);
        }

        #region Proxies

        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        /// <summary>
        /// Read-only; the time plan comes from the presenter and cannot be replaced through this
        /// view model.
        /// </summary>
        public SynTimePlan TimePlan => Presenter.TimePlan;

        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // An ID of zero or below, at or above MAX_NODE_ID, or equal to the current ID
                // returns without any message. For example, entering 0 or re-entering the node's
                // own ID does nothing. The check comes before the nodes lookup, so only IDs from 1
                // to MAX_NODE_ID - 1 are looked up.
                if (value <= 0 || value >= GrapHelpUnitUnit.MAX_NODE_ID || value == NodeId)
                {
                    return;
                }

                // When another node already holds the ID, the user must confirm an exchange with
                // Yes. Any other answer ends the setter with nothing changed.
                if (Project.ActiveNetwork.nodes[value] != null
                    && System.Windows.MessageBox.Show($"A node with ID {value} already exists. Would you like to exchange IDs?", "Synchro", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Error) != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }

                Presenter.NetworkNodeId = value;

                // The presenter may not accept the ID, so it is compared again after assignment.
                // Only a match reopens the vehicle node form for that ID, keeping the current
                // view.
                if (value == Presenter.NetworkNodeId)
                {
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM2010VehicleNodeForm, value, 0, false, TFormView.fvUseCurrent);
                }
            }
        }

        public string Description
        {
            get => Presenter.Description; 
            set => Presenter.Description = value; 
        }

        public int Controller
        {
            get => Presenter.Controller; 
            set => Presenter.Controller = value;
        }

        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => Presenter.ControllerComboValues;

        public string Cycle
        {
            get => Presenter.Cycle;
            set
            {
                // Only the Locked result leads to a dialog. Other results, and any error text from
                // the presenter, produce no message here.
                var result = Presenter.TrySetCycle(value, out string error);

                if(result == NodePresenter.SetCycleResult.Locked)
                {
                    System.Windows.MessageBox.Show(CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Nullable, so the presenter can supply a third state besides true and false, and a null
        /// set is passed on unchanged.
        /// </summary>
        public bool? LockTimings
        {
            get => Presenter.LockTimings; 
            set => Presenter.LockTimings = value; 
        }

        public int HCMEquilibriumCycle
        {
            get => Presenter.HCMEquilibriumCycle; 
            set => Presenter.HCMEquilibriumCycle = value;
        }

        public int HCMNodeDelay
        {
            get => Presenter.HCMNodeDelay; 
            set => Presenter.HCMNodeDelay = value; 
        }

        public string HCMNodeLOS
        {
            get => Presenter.HCMNodeLOS; 
            set => Presenter.HCMNodeLOS = value;
        }

        public int AnalysisTimePeriod
        {
            get => Presenter.AnalysisTimePeriod; 
            set => Presenter.AnalysisTimePeriod = value;
        }

        public int BaseSaturationFlowRate
        {
            get => Presenter.BaseSaturationFlowRate; 
            set => Presenter.BaseSaturationFlowRate = value;
        }

        /// <summary>
        /// UseBaseSatFlowRate and BaseSaturationFlowRate are forwarded separately, so setting one
        /// does not change the other here.
        /// </summary>
        public bool UseBaseSatFlowRate
        {
            get => Presenter.UseBaseSatFlowRate; 
            set => Presenter.UseBaseSatFlowRate = value;
        }

        public int SneakersPerCycle
        {
            get => Presenter.SneakersPerCycle; 
            set => Presenter.SneakersPerCycle = value;
        }

        public int HCM2010IterationNumber
        {
            get => Presenter.HCM2010IterationNumber; 
            set => Presenter.HCM2010IterationNumber = value;
        }

        public int StoredPassengerCarLength
        {
            get => Presenter.StoredPassengerCarLength; 
            set => Presenter.StoredPassengerCarLength = value;
        }

        public int StoredHeavyVehicleLength
        {
            get => Presenter.StoredHeavyVehicleLength; 
            set => Presenter.StoredHeavyVehicleLength = value;
        }

        public int PortionPedsPushingButton
        {
            get => Presenter.PortionPedsPushingButton; 
            set => Presenter.PortionPedsPushingButton = value;
        }

        public int DecelerationRate
        {
            get => Presenter.DecelerationRate; 
            set => Presenter.DecelerationRate = value;
        }

        public int AccelerationRate
        {
            get => Presenter.AccelerationRate; 
            set => Presenter.AccelerationRate = value;
        }

        public int DistBetweenStoredVeh
        {
            get => Presenter.DistBetweenStoredVeh; 
            set => Presenter.DistBetweenStoredVeh = value;
        }
        public int QueueLengthPercentile
        {
            get => Presenter.QueueLengthPercentile; 
            set => Presenter.QueueLengthPercentile = value;
        }

        /// <summary>
        /// Each _Flag boolean sits beside an int of the same name, and each is written to the
        /// presenter independently. How a flag affects its value is decided in the presenter, not
        /// here.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        {
            get => Presenter.LeftTurnEquivalencyFactor_Flag; 
            set => Presenter.LeftTurnEquivalencyFactor_Flag = value;
        }

        public int LeftTurnEquivalencyFactor
        {
            get => Presenter.LeftTurnEquivalencyFactor; 
            set => Presenter.LeftTurnEquivalencyFactor = value;
        }

        public bool RightTurnEquivalencyFactor_Flag
        {
            get => Presenter.RightTurnEquivalencyFactor_Flag; 
            set => Presenter.RightTurnEquivalencyFactor_Flag = value;
        }

        public int RightTurnEquivalencyFactor
        {
            get => Presenter.RightTurnEquivalencyFactor; 
            set => Presenter.RightTurnEquivalencyFactor = value;
        }

        public bool PassengerCarEquivalent_Flag
        {
            get => Presenter.PassengerCarEquivalent_Flag; 
            set => Presenter.PassengerCarEquivalent_Flag = value;
        }

        public int PassengerCarEquivalent
        {
            get => Presenter.PassengerCarEquivalent; 
            set => Presenter.PassengerCarEquivalent = value;
        }

        public int CriticalGap
        {
            get => Presenter.CriticalGap;
            set => Presenter.CriticalGap = value;
        }

        public int FollowUpTime
        {
            get => Presenter.FollowUpTime; 
            set => Presenter.FollowUpTime = value; 
        }

        public int FollowUpTimeShared
        {
            get => Presenter.FollowUpTimeShared; 
            set => Presenter.FollowUpTimeShared = value; 
        }

        public int StopThresholdSpeed
        {
            get => Presenter.StopThresholdSpeed; 
            set => Presenter.StopThresholdSpeed = value; 
        }

        public int CriticalMergeGap
        {
            get => Presenter.CriticalMergeGap; 
            set => Presenter.CriticalMergeGap = value; 
        }

        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }

        /// <summary>
        /// Unlike the bicycle node view model, this passes false as the presenter's second
        /// argument, together with the action.
        /// </summary>
        private void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
        {
            Presenter.DoForEachSelectedNode(action, false);
        }
        #endregion Proxies
    }
}
