/*
 * Backs the HCM 2010 bicycle property form. It exposes inputs such as bicycle and vehicle flow
 * rates, effective green, street, lane and shoulder widths, curb and parking flags, and computed
 * values such as capacity, delay, compliance, LOS and LOS score. An HCM2010BicyclePresenter,
 * created in the constructor and shared with the event handler, holds every one of them.
 * SignalizedNode is the only member worked out here rather than read from the presenter.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using System;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010BicycleViewModel : PropFormViewModel
    {
        #region Presenter
        /// <summary>
        /// Typed view of the inherited _presenter field; it is null before construction, and the
        /// cast throws if the field holds another presenter type.
        /// </summary>
        private new HCM2010BicyclePresenter Presenter => (HCM2010BicyclePresenter)_presenter;
        #endregion Presenter

        public HCM2010BicycleEventHandler EventHandler => (HCM2010BicycleEventHandler)_eventHandler;
        public HCM2010BicycleViewModel()
            : base()
        {
            // Order matters: the event handler is built from the Presenter property, which reads
            // the field assigned on this line.
            _presenter = new HCM2010BicyclePresenter(this);
            _eventHandler = new HCM2010BicycleEventHandler(Presenter);
        }

        #region Proxies
        public HCM2010_Signal_Bicycle HCM2010Bicycle
        {
            get => Presenter.HCM2010Bicycle;
            set => Presenter.HCM2010Bicycle = value;
        }

        /// <summary>
        /// Null whenever the inherited Node is not a CoreSignal, so any caller must check it before
        /// use.
        /// </summary>
        public CoreSignal SignalizedNode => Node as CoreSignal;

        public int BicycleFlowRate
        {
            get => Presenter.BicycleFlowRate;
            set => Presenter.BicycleFlowRate = value;
        }

        public int VehTotalFlowRate
        {
            get => Presenter.VehTotalFlowRate;
            set => Presenter.VehTotalFlowRate = value;
        }

        public int BicycleEffGreenTime
        {
            get => Presenter.BicycleEffGreenTime;
            set => Presenter.BicycleEffGreenTime = value;
        }

        /// <summary>
        /// CrossStreetWidth is the only Overridable here. It is passed as the presenter's object,
        /// not as a number.
        /// </summary>
        public Overridable CrossStreetWidth
        {
            get => Presenter.CrossStreetWidth;
            set => Presenter.CrossStreetWidth = value;
        }

        public int ThroughLanesNumber
        {
            get => Presenter.ThroughLanesNumber;
            set => Presenter.ThroughLanesNumber = value;
        }

        public int ThroughLaneWidth
        {
            get => Presenter.ThroughLaneWidth;
            set => Presenter.ThroughLaneWidth = value;
        }

        public int BicycleLaneWidth
        {
            get => Presenter.BicycleLaneWidth;
            set => Presenter.BicycleLaneWidth = value;
        }

        public int PavedShoulderWidth
        {
            get => Presenter.PavedShoulderWidth;
            set => Presenter.PavedShoulderWidth = value;
        }

        public bool CurbIsPresent
        {
            get => Presenter.CurbIsPresent;
            set => Presenter.CurbIsPresent = value;
        }

        public bool OnStreetParking
        {
            get => Presenter.OnStreetParking;
            set => Presenter.OnStreetParking = value;
        }

        public int BicycleLaneCapacity
        {
            get => Presenter.BicycleLaneCapacity;
            set => Presenter.BicycleLaneCapacity = value;
        }

        /// <summary>
        /// BicycleDelay and BicycleLOSScore are floats while the other numeric values are ints, so
        /// these two keep fractional results.
        /// </summary>
        public float BicycleDelay
        {
            get => Presenter.BicycleDelay;
            set => Presenter.BicycleDelay = value;
        }

        public string BicycleCompliance
        {
            get => Presenter.BicycleCompliance;
            set => Presenter.BicycleCompliance = value;
        }

        public string BicycleLOS
        {
            get => Presenter.BicycleLOS;
            set => Presenter.BicycleLOS = value;
        }

        public float BicycleLOSScore
        {
            get => Presenter.BicycleLOSScore;
            set => Presenter.BicycleLOSScore = value;
        }

        /// <summary>
        /// Overrides the base refresh hook, so a request to rebuild the dynamic combo lists is
        /// served by this form's presenter.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }
        #endregion Proxies
    }
}
