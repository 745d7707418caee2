/*
 * View model for the bicycle form of a signalized node. Each value is forwarded to an
 * HCM7thBicyclePresenter created in the constructor, which also backs an
 * HCM7thBicycleEventHandler. Inputs such as flow rates, widths, lane counts and curb or parking
 * flags sit beside computed outputs such as capacity, delay, compliance and LOS. SignalizedNode
 * gives access to the base Node typed as a signal.
 */
using SynchroStudio.Graphics;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;


using SynchroStudioCore.Synchro.Models.HCM.HCM7th;


using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;

using System;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thBicycleViewModel : PropFormViewModel
    {
        private HCM7thBicyclePresenter Presenter => (HCM7thBicyclePresenter)_presenter;

        public HCM7thBicycleEventHandler EventHandler => (HCM7thBicycleEventHandler)_eventHandler;


        public HCM7thBicycleViewModel() : base()
        {
            // The presenter must exist before the handler is built from Presenter.
            _presenter = new HCM7thBicyclePresenter(this);
            _eventHandler = new HCM7thBicycleEventHandler(Presenter);
        }



        public HCM7th_Signal_Bicycle HCM7thBicycle
        {
            get => Presenter.HCM7thBicycle;
            set => Presenter.HCM7thBicycle = value;
        }

        /// <summary>
        /// Uses as, so it returns null instead of throwing when the node is not a CoreSignal.
        /// Callers must check for null.
        /// </summary>
        public CoreSignal SignalizedNode => Node as CoreSignal;


        public int BicycleFlowRate { get => Presenter.BicycleFlowRate; set => Presenter.BicycleFlowRate = value; }
        public int VehTotalFlowRate { get => Presenter.VehTotalFlowRate; set => Presenter.VehTotalFlowRate = value; }
        public int BicycleEffGreenTime { get => Presenter.BicycleEffGreenTime; set => Presenter.BicycleEffGreenTime = value; }
        /// <summary>
        /// Only CrossStreetWidth is Overridable; the other widths are plain integers.
        /// </summary>
        public Overridable CrossStreetWidth { get => Presenter.CrossStreetWidth; set => Presenter.CrossStreetWidth = value; }
        public int ThroughLanesNumber { get => Presenter.ThroughLanesNumber; set => Presenter.ThroughLanesNumber = value; }
        public int ThroughLaneWidth { get => Presenter.ThroughLaneWidth; set => Presenter.ThroughLaneWidth = value; }
        public int BicycleLaneWidth { get => Presenter.BicycleLaneWidth; set => Presenter.BicycleLaneWidth = value; }
        public int StripedParkingWidth { get => Presenter.StripedParkingWidth; set => Presenter.StripedParkingWidth = value; }
        public int PavedShoulderWidth { get => Presenter.PavedShoulderWidth; set => Presenter.PavedShoulderWidth = value; }
        public bool CurbIsPresent { get => Presenter.CurbIsPresent; set => Presenter.CurbIsPresent = value; }
        public bool OnStreetParking { get => Presenter.OnStreetParking; set => Presenter.OnStreetParking = value; }
        /// <summary>
        /// From here on are the computed outputs. Delay and LOS score are floats, while compliance
        /// and LOS are strings.
        /// </summary>
        public int BicycleLaneCapacity { get => Presenter.BicycleLaneCapacity; set => Presenter.BicycleLaneCapacity = value; }
        public float BicycleDelay { get => Presenter.BicycleDelay; set => Presenter.BicycleDelay = value; }
        public string BicycleCompliance { get => Presenter.BicycleCompliance; set => Presenter.BicycleCompliance = value; }
        public string BicycleLOS { get => Presenter.BicycleLOS; set => Presenter.BicycleLOS = value; }
        public float BicycleLOSScore { get => Presenter.BicycleLOSScore; set => Presenter.BicycleLOSScore = value; }

        #region Extra Methods
        /// <summary>
        /// Passes the base form's combo refresh on to the bicycle presenter.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }
        #endregion

    }
}
