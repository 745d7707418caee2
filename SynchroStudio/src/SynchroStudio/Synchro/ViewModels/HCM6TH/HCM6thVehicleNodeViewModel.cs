/*
 * Backs the HCM 6th vehicle node property form with an HCM6thVehicleNodePresenter, created in the
 * constructor before the event handler that wraps it. Members forward their get and set to the
 * presenter unchanged. They cover node identity and controller, cycle and timing lock, node
 * results, and analysis parameters such as saturation flow, stored vehicle lengths, acceleration
 * rates, gaps and turn equivalency factors. NodeId and Cycle add user dialogs around the presenter
 * call. DoForEachSelectedNode passes an action that takes a node and a time plan on to the
 * presenter.
 */
using SynchroStudio.Synchro.Views;
using System;
using System.Windows;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thVehicleNodeViewModel : NodeViewModelBase
    {
        private HCM6thVehicleNodePresenter Presenter => (HCM6thVehicleNodePresenter)_presenter;

        public HCM6thVehicleNodeEventHandler EventHandler => (HCM6thVehicleNodeEventHandler)_eventHandler;

        public HCM6thVehicleNodeViewModel()
        {
            // Order matters: Presenter casts _presenter, so building the event handler first would
            // hand it null.
            _presenter = new HCM6thVehicleNodePresenter(this);
            _eventHandler = new HCM6thVehicleNodeEventHandler(Presenter);
        }

        /// <summary>
        /// MultipleNodes and TimePlan are get-only; the view can read what the presenter returns
        /// but cannot replace either through this class.
        /// </summary>
        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        public SynchroStudioCore.Synchro.SynTimePlan TimePlan => Presenter.TimePlan;

        #region Synchro 11 properties

        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // IDs of zero or below, at or above MAX_NODE_ID, or equal to the current ID are
                // ignored; for example, with current ID 5, setting 5, 0 or MAX_NODE_ID leaves the
                // node as it is.
                if ((value > 0) && (value < GrapHelpUnitUnit.MAX_NODE_ID) && (value != NodeId))
                {
                    // When the ID is already taken in the active network, only a Yes to the
                    // exchange prompt lets the change through; any other answer returns early.
                    if ((Project.ActiveNetwork.nodes[value] != null)
                        && (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?",
                            "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes))
                    {
                        return;
                    }

                    Presenter.NetworkNodeId = value;
                    // Reads the ID back so the vehicle node property form is reopened only if the
                    // presenter accepted the new value.
                    if (value == Presenter.NetworkNodeId)
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thVehicleNodeForm, value);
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

        public System.Collections.ObjectModel.ObservableCollection<ComboBoxStringItem> ControllerComboValues => Presenter.ControllerComboValues;

        public string Cycle
        {
            get => Presenter.Cycle;
            set
            {
                // Only a Locked result produces a message; other results are silent, and the
                // message from TrySetCycle is thrown away.
                if (Presenter.TrySetCycle(value, out string _) == HCM6thVehicleNodePresenter.SetCycleResult.Locked)
                {
                    MessageBox.Show(SynchroStudioCore.Common.Constants.CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Nullable, so a bound WPF check box can show a third, indeterminate state whenever the
        /// presenter returns null.
        /// </summary>
        public bool? LockTimings
        {
            get => Presenter.LockTimings;
            set => Presenter.LockTimings = value;
        }

        public int HCMEquilibriumCycle
        {
            get { return Presenter.HCMEquilibriumCycle; }
            set { Presenter.HCMEquilibriumCycle = value; }
        }

        public int HCMNodeDelay
        {
            get { return Presenter.HCMNodeDelay; }
            set { Presenter.HCMNodeDelay = value; }
        }

        public string HCMNodeLOS
        {
            get { return Presenter.HCMNodeLOS; }
            set { Presenter.HCMNodeLOS = value; }
        }

        public int AnalysisTimePeriod
        {
            get { return Presenter.AnalysisTimePeriod; }
            set { Presenter.AnalysisTimePeriod = value; }
        }

        public int BaseSaturationFlowRate
        {
            get { return Presenter.BaseSaturationFlowRate; }
            set { Presenter.BaseSaturationFlowRate = value; }
        }

        /// <summary>
        /// UseBaseSatFlowRate is a separate bool from BaseSaturationFlowRate, and this class sets
        /// neither one from the other.
        /// </summary>
        public bool UseBaseSatFlowRate
        {
            get { return Presenter.UseBaseSatFlowRate; }
            set { Presenter.UseBaseSatFlowRate = value; }
        }

        public int SneakersPerCycle
        {
            get { return Presenter.SneakersPerCycle; }
            set { Presenter.SneakersPerCycle = value; }
        }

        public int HCM6thIterationNumber
        {
            get { return Presenter.HCM6thIterationNumber; }
            set { Presenter.HCM6thIterationNumber = value; }
        }

        /// <summary>
        /// The lengths, rates, distances and percentile below are plain ints with no unit scaling
        /// or range checks in this class.
        /// </summary>
        public int StoredPassengerCarLength
        {
            get { return Presenter.StoredPassengerCarLength; }
            set { Presenter.StoredPassengerCarLength = value; }
        }

        public int StoredHeavyVehicleLength
        {
            get { return Presenter.StoredHeavyVehicleLength; }
            set { Presenter.StoredHeavyVehicleLength = value; }
        }

        public int PortionPedsPushingButton
        {
            get { return Presenter.PortionPedsPushingButton; }
            set { Presenter.PortionPedsPushingButton = value; }
        }

        public int DecelerationRate
        {
            get { return Presenter.DecelerationRate; }
            set { Presenter.DecelerationRate = value; }
        }

        public int AccelerationRate
        {
            get { return Presenter.AccelerationRate; }
            set { Presenter.AccelerationRate = value; }
        }

        public int DistBetweenStoredVeh
        {
            get { return Presenter.DistBetweenStoredVeh; }
            set { Presenter.DistBetweenStoredVeh = value; }
        }

        public int QueueLengthPercentile
        {
            get { return Presenter.QueueLengthPercentile; }
            set { Presenter.QueueLengthPercentile = value; }
        }

        /// <summary>
        /// Each _Flag property is separate from its value property and forwards on its own;
        /// changing one does not touch the other here.
        /// </summary>
        public bool LeftTurnEquivalencyFactor_Flag
        {
            get { return Presenter.LeftTurnEquivalencyFactor_Flag; }
            set { Presenter.LeftTurnEquivalencyFactor_Flag = value; }
        }

        public int LeftTurnEquivalencyFactor
        {
            get { return Presenter.LeftTurnEquivalencyFactor; }
            set { Presenter.LeftTurnEquivalencyFactor = value; }
        }

        public bool RightTurnEquivalencyFactor_Flag
        {
            get { return Presenter.RightTurnEquivalencyFactor_Flag; }
            set { Presenter.RightTurnEquivalencyFactor_Flag = value; }
        }

        public int RightTurnEquivalencyFactor
        {
            get { return Presenter.RightTurnEquivalencyFactor; }
            set { Presenter.RightTurnEquivalencyFactor = value; }
        }

        public bool PassengerCarEquivalent_Flag
        {
            get { return Presenter.PassengerCarEquivalent_Flag; }
            set { Presenter.PassengerCarEquivalent_Flag = value; }
        }

        public int PassengerCarEquivalent
        {
            get { return Presenter.PassengerCarEquivalent; }
            set { Presenter.PassengerCarEquivalent = value; }
        }

        public int CriticalGap
        {
            get { return Presenter.CriticalGap; }
            set { Presenter.CriticalGap = value; }
        }

        public int FollowUpTime
        {
            get { return Presenter.FollowUpTime; }
            set { Presenter.FollowUpTime = value; }
        }

        public int FollowUpTimeShared
        {
            get { return Presenter.FollowUpTimeShared; }
            set { Presenter.FollowUpTimeShared = value; }
        }

        public int StopThresholdSpeed
        {
            get { return Presenter.StopThresholdSpeed; }
            set { Presenter.StopThresholdSpeed = value; }
        }

        public int CriticalMergeGap
        {
            get { return Presenter.CriticalMergeGap; }
            set { Presenter.CriticalMergeGap = value; }
        }

        #endregion

        /// <summary>
        /// Only delegates: the view model keeps no controller list of its own, and
        /// ControllerComboValues also reads the presenter.
        /// </summary>
        public void UpdateControllerValues() => Presenter.UpdateControllerValues();

        /// <summary>
        /// The action receives a CoreNode and a SynTimePlan. controllerChanged defaults to false
        /// and is passed on unchanged, so a caller that wants the presenter to treat the call as a
        /// controller change has to pass true.
        /// </summary>
        public void DoForEachSelectedNode(Action<SynchroStudioCore.Models.V12.Core.CoreNode, SynchroStudioCore.Synchro.SynTimePlan> action, bool controllerChanged = false)
            => Presenter.DoForEachSelectedNode(action, controllerChanged);
    }
}
