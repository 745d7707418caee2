/*
 * Backs the HCM 2010 pedestrian property form for one crosswalk and its corners. It covers
 * crosswalk length, width and crossed lanes, right turn islands, control type, phase and walk
 * time, corner sizes and pedestrian volumes, and turning vehicle flows. It also exposes computed
 * values such as circulation area, delay, compliance, score, LOS and corner quality of service.
 * Every value lives in an HCM2010PedPresenter that is created in the constructor and shared with
 * the event handler. Getters read the presenter and setters write it, with no checks here.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using System;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010PedViewModel : PropFormViewModel
    {
        #region Presenter
        /// <summary>
        /// Typed view of the inherited _presenter field; it is null before the constructor runs,
        /// and the cast throws for any other presenter type.
        /// </summary>
        private new HCM2010PedPresenter Presenter => (HCM2010PedPresenter)_presenter;
        #endregion Presenter

        public HCM2010PedEventHandler EventHandler => (HCM2010PedEventHandler)_eventHandler;
        public HCM2010PedViewModel()
            : base()
        {
            // Must run before the event handler line, which reads this presenter through the
            // Presenter property.
            _presenter = new HCM2010PedPresenter(this);
            _eventHandler = new HCM2010PedEventHandler(Presenter);
        }

        #region Proxies
        public HCM2010_SignalPed HCM2010Ped
        {
            get => Presenter.HCM2010Ped;
            set => Presenter.HCM2010Ped = value;
        }

        /// <summary>
        /// CrosswalkLength, CrossedLanes, RightCornerArea and Veh85thPercentileSpeed are
        /// Overridable objects handed over as they are. The other values are plain ints, strings or
        /// codes.
        /// </summary>
        public Overridable CrosswalkLength
        {
            get => Presenter.CrosswalkLength;
            set => Presenter.CrosswalkLength = value;
        }

        public int CrosswalkWidth
        {
            get => Presenter.CrosswalkWidth;
            set => Presenter.CrosswalkWidth = value;
        }

        public Overridable CrossedLanes
        {
            // CrossedLanes has no setter, so a binding can only display it and cannot write a
            // value back to the presenter.
            get => Presenter.CrossedLanes;
        }

        public int RTIslands
        {
            get => Presenter.RTIslands;
            set => Presenter.RTIslands = value;
        }

        public int ControlType
        {
            get => Presenter.ControlType;
            set => Presenter.ControlType = value;
        }

        public int Phase
        {
            get => Presenter.Phase;
            set => Presenter.Phase = value;
        }

        public int EffectiveWalk
        {
            get => Presenter.EffectiveWalk;
            set => Presenter.EffectiveWalk = value;
        }

        public int CrosswalkCirculationArea
        {
            get => Presenter.CrosswalkCirculationArea;
            set => Presenter.CrosswalkCirculationArea = value;
        }

        public string CrosswalkCirculationCode
        {
            get => Presenter.CrosswalkCirculationCode;
            set => Presenter.CrosswalkCirculationCode = value;
        }

        public int PedestrianDelay
        {
            get => Presenter.PedestrianDelay;
            set => Presenter.PedestrianDelay = value;
        }

        public string PedestrianComplianceCode
        {
            get => Presenter.PedestrianComplianceCode;
            set => Presenter.PedestrianComplianceCode = value;
        }

        public int PedestrianCrosswalkScore
        {
            get => Presenter.PedestrianCrosswalkScore;
            set => Presenter.PedestrianCrosswalkScore = value;
        }

        public string PedestrianCrosswalkLOS
        {
            get => Presenter.PedestrianCrosswalkLOS;
            set => Presenter.PedestrianCrosswalkLOS = value;
        }

        public int LeftCornerOutPedVolume
        {
            get => Presenter.LeftCornerOutPedVolume;
            set => Presenter.LeftCornerOutPedVolume = value;
        }

        /// <summary>
        /// The right corner dimensions A, B and R are separate ints from RightCornerArea, and each
        /// is written to the presenter on its own.
        /// </summary>
        public int RightCornerSizeA
        {
            get => Presenter.RightCornerSizeA;
            set => Presenter.RightCornerSizeA = value;
        }

        public int RightCornerSizeB
        {
            get => Presenter.RightCornerSizeB;
            set => Presenter.RightCornerSizeB = value;
        }

        public int RightCornerR
        {
            get => Presenter.RightCornerR;
            set => Presenter.RightCornerR = value;
        }

        public Overridable RightCornerArea
        {
            get => Presenter.RightCornerArea;
            set => Presenter.RightCornerArea = value;
        }

        public int RightCornerOutPedVolume
        {
            get => Presenter.RightCornerOutPedVolume;
            set => Presenter.RightCornerOutPedVolume = value;
        }

        public int RightCornerSidewalkVolume
        {
            get => Presenter.RightCornerSidewalkVolume;
            set => Presenter.RightCornerSidewalkVolume = value;
        }

        /// <summary>
        /// These three vehicle flows are stored as ints, so the presenter decides any rounding
        /// before a value reaches the form.
        /// </summary>
        public int WalkExitPermLTurnVehFlow
        {
            get => Presenter.WalkExitPermLTurnVehFlow;
            set => Presenter.WalkExitPermLTurnVehFlow = value;
        }

        public int WalkExitPermRTurnVehFlow
        {
            get => Presenter.WalkExitPermRTurnVehFlow;
            set => Presenter.WalkExitPermRTurnVehFlow = value;
        }

        public int WalkEnterRTORVehFlow
        {
            get => Presenter.WalkEnterRTORVehFlow;
            set => Presenter.WalkEnterRTORVehFlow = value;
        }

        public int RightCornerAreaPerPed
        {
            get => Presenter.RightCornerAreaPerPed;
            set => Presenter.RightCornerAreaPerPed = value;
        }

        public string RightCornerQualityOfService
        {
            get => Presenter.RightCornerQualityOfService;
            set => Presenter.RightCornerQualityOfService = value;
        }

        public Overridable Veh85thPercentileSpeed
        {
            get => Presenter.Veh85thPercentileSpeed; 
            set => Presenter.Veh85thPercentileSpeed = value; 
        }
        #endregion Proxies
    }
}
