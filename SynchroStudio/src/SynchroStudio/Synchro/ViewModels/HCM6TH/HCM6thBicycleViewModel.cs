/*
 * Backs a bicycle page of the signalized analysis form, passing each geometry input and result
 * through to a bicycle presenter created in the constructor. Apart from SignalizedNode, which
 * reads the base-class Node, the view model does no work of its own. Values live in the presenter,
 * and the event handler is built on that same presenter.
 */
using SynchroStudioPresentation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Models.V12.Core;

using SynchroStudio.Graphics;
using SynchroStudioPresentation.HCM.HCM6th;


namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thBicycleViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the inherited presenter field on each access, so it relies on the constructor
        /// having assigned it.
        /// </summary>
        private HCM6thBicyclePresenter Presenter => (HCM6thBicyclePresenter)_presenter;

        public HCM6thBicycleEventHandler EventHandler => (HCM6thBicycleEventHandler)_eventHandler;

        public HCM6thBicycleViewModel()
        {
            // Must follow the presenter assignment, since the handler is given the presenter read
            // back through the casting property.
            _presenter = new HCM6thBicyclePresenter(this);
            _eventHandler = new HCM6thBicycleEventHandler(Presenter);
        }
        public HCM6th_Signal_Bicycle HCM6thBicycle { get => Presenter.HCM6thBicycle; set => Presenter.HCM6thBicycle = value; }
        /// <summary>
        /// Yields null when the base Node is not a CoreSignal, so callers must check before using
        /// it.
        /// </summary>
        public CoreSignal SignalizedNode => Node as CoreSignal;

        #region Lane Page
        public int BicycleFlowRate { get => Presenter.BicycleFlowRate; set => Presenter.BicycleFlowRate = value; }
        public int VehTotalFlowRate { get => Presenter.VehTotalFlowRate; set => Presenter.VehTotalFlowRate = value; }
        public int BicycleEffGreenTime { get => Presenter.BicycleEffGreenTime; set => Presenter.BicycleEffGreenTime = value; }
        /// <summary>
        /// Unlike its integer neighbours, this is an Overridable object, which the view model
        /// passes through without reading.
        /// </summary>
        public Overridable CrossStreetWidth { get => Presenter.CrossStreetWidth; set => Presenter.CrossStreetWidth = value; }
        public int ThroughLanesNumber { get => Presenter.ThroughLanesNumber; set => Presenter.ThroughLanesNumber = value; }
        public int ThroughLaneWidth { get => Presenter.ThroughLaneWidth; set => Presenter.ThroughLaneWidth = value; }
        public int BicycleLaneWidth { get => Presenter.BicycleLaneWidth; set => Presenter.BicycleLaneWidth = value; }
        public int StripedParkingWidth { get => Presenter.StripedParkingWidth; set => Presenter.StripedParkingWidth = value; }
        public int PavedShoulderWidth { get => Presenter.PavedShoulderWidth; set => Presenter.PavedShoulderWidth = value; }
        public bool CurbIsPresent { get => Presenter.CurbIsPresent; set => Presenter.CurbIsPresent = value; }
        public bool OnStreetParking { get => Presenter.OnStreetParking; set => Presenter.OnStreetParking = value; }
        public int BicycleLaneCapacity { get => Presenter.BicycleLaneCapacity; set => Presenter.BicycleLaneCapacity = value; }
        /// <summary>
        /// The results mix types: delay and LOS score are floats, compliance and LOS are strings,
        /// and capacity is an integer.
        /// </summary>
        public float BicycleDelay { get => Presenter.BicycleDelay; set => Presenter.BicycleDelay = value; }
        public string BicycleCompliance { get => Presenter.BicycleCompliance; set => Presenter.BicycleCompliance = value; }
        public string BicycleLOS { get => Presenter.BicycleLOS; set => Presenter.BicycleLOS = value; }
        public float BicycleLOSScore { get => Presenter.BicycleLOSScore; set => Presenter.BicycleLOSScore = value; }
        #endregion

        /// <summary>
        /// Overrides the base hook so that refreshing the dropdown lists is delegated to the
        /// presenter.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }
    }
}
