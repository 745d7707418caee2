/*
 * Lane property form view model. Each property is a bare pass-through to a LanePresenter, which
 * holds the values and any checks, so the view model keeps no lane state of its own. The
 * constructor runs after the PropFormViewModel constructor and replaces the presenter and event
 * handler that the base created with lane-specific ones. Base members read the same fields, so
 * they also work against this presenter.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioPresentation;
using System;

namespace SynchroStudio.Synchro.ViewModels
{
    public class LaneViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the shared _presenter field on every access, so it is valid only after the
        /// constructor below has stored a LanePresenter.
        /// </summary>
        private LanePresenter Presenter => (LanePresenter)_presenter;

        /// <summary>
        /// Exposed publicly; it wraps the same presenter that this view model forwards to.
        /// </summary>
        public LaneEventHandler EventHandler => (LaneEventHandler)_eventHandler;

        public LaneViewModel()
        {
            // Order matters: the presenter must be stored first because the handler is built from
            // Presenter, which reads this field. If the order were reversed, Presenter would cast
            // whatever the base constructor left there.
            _presenter = new LanePresenter(this);
            _eventHandler = new LaneEventHandler(Presenter);
        }

        #region Properties

        /// <summary>
        /// The getters and setters from here on hold no logic; any validation or change
        /// notification happens inside LanePresenter.
        /// </summary>
        public int ApproachSpeed
        {
            get => Presenter.ApproachSpeed;
            set => Presenter.ApproachSpeed = value;
        }

        public Overridable TravelTime
        {
            get => Presenter.TravelTime;
            set => Presenter.TravelTime = value;
        }

        public Overridable InputApproachLinkDistance
        {
            get => Presenter.InputApproachLinkDistance;
            set => Presenter.InputApproachLinkDistance = value;
        }

        public int Grade
        {
            get => Presenter.Grade;
            set => Presenter.Grade = value;
        }

        public string Propogate
        {
            get => Presenter.Propogate;
            set => Presenter.Propogate = value;
        }

        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }

        public Overridable IdealSatFlow
        {
            get => Presenter.IdealSatFlow;
            set => Presenter.IdealSatFlow = value;
        }

        public int LaneWidth
        {
            get => Presenter.LaneWidth;
            set => Presenter.LaneWidth = value;
        }

        public int StorageLength
        {
            get => Presenter.StorageLength;
            set => Presenter.StorageLength = value;
        }

        /// <summary>
        /// StorageLanes is an Overridable while StorageLength is a plain int; the two are forwarded
        /// separately, so any link between them lives in the presenter.
        /// </summary>
        public Overridable StorageLanes
        {
            get => Presenter.StorageLanes;
            set => Presenter.StorageLanes = value;
        }

        public bool RTOR
        {
            get => Presenter.RTOR;
            set => Presenter.RTOR = value;
        }

        public Overridable LaneUtilFactorOv
        {
            get => Presenter.LaneUtilFactorOv;
            set => Presenter.LaneUtilFactorOv = value;
        }

        public Overridable RProt
        {
            get => Presenter.RProt;
            set => Presenter.RProt = value;
        }

        public Overridable LProt
        {
            get => Presenter.LProt;
            set => Presenter.LProt = value;
        }

        public Overridable SatFlowRateProt
        {
            get => Presenter.SatFlowRateProt;
            set => Presenter.SatFlowRateProt = value;
        }

        public Overridable LPerm
        {
            get => Presenter.LPerm;
            set => Presenter.LPerm = value;
        }

        public int RPB
        {
            get => Presenter.RPB;
            set => Presenter.RPB = value;
        }

        public int LPB
        {
            get => Presenter.LPB;
            set => Presenter.LPB = value;
        }

        public Overridable SatFlowRatePerm
        {
            get => Presenter.SatFlowRatePerm;
            set => Presenter.SatFlowRatePerm = value;
        }

        public Overridable SatFlowRateRTOR
        {
            get => Presenter.SatFlowRateRTOR;
            set => Presenter.SatFlowRateRTOR = value;
        }

        public bool Area
        {
            get => Presenter.Area;
            set => Presenter.Area = value;
        }

        public bool LinkIsHidden
        {
            get => Presenter.LinkIsHidden;
            set => Presenter.LinkIsHidden = value;
        }

        public bool HideNameInTitle
        {
            get => Presenter.HideNameInTitle;
            set => Presenter.HideNameInTitle = value;
        }

        /// <summary>
        /// Channelized, TurnRadius and AddLanes are integers passed through unchanged; any range
        /// limits belong to the presenter.
        /// </summary>
        public int Channelized
        {
            get => Presenter.Channelized;
            set => Presenter.Channelized = value;
        }

        public int TurnRadius
        {
            get => Presenter.TurnRadius;
            set => Presenter.TurnRadius = value;
        }

        public int AddLanes
        {
            get => Presenter.AddLanes;
            set => Presenter.AddLanes = value;
        }

        #endregion
    }
}
