/*
 * Exposes the AWSC movement values of an HCM 2010 property form to data binding. Each property
 * forwards to an HCM2010AWSCMovementPresenter that the constructor creates around this view model.
 * The constructor then gives that same presenter to an HCM2010AWSCMovementEventHandler, so the
 * view model, presenter and handler all work on one presenter instance. No property keeps a value
 * of its own: getters read the presenter and setters write it, so any checks, conversions or side
 * effects of a change happen in the presenter.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using System;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010AWSCViewModel : PropFormViewModel
    {
        #region Presenter
        /// <summary>
        /// Hides the base Presenter with a typed view of the inherited _presenter field. The cast
        /// yields null before the constructor assigns the field, and it throws InvalidCastException
        /// if the field holds any other presenter type.
        /// </summary>
        private new HCM2010AWSCMovementPresenter Presenter => (HCM2010AWSCMovementPresenter)_presenter;
        #endregion Presenter

        /// <summary>
        /// Typed view of the inherited _eventHandler, which the constructor assigns once.
        /// </summary>
        public HCM2010AWSCMovementEventHandler EventHandler => (HCM2010AWSCMovementEventHandler)_eventHandler;

        public HCM2010AWSCViewModel()
            : base()
        {
            // The presenter must be assigned first, because the next line reads it through
            // Presenter. If _presenter were still unset, the event handler would be built around
            // null.
            _presenter = new HCM2010AWSCMovementPresenter(this);
            _eventHandler = new HCM2010AWSCMovementEventHandler(Presenter);
        }

        #region Proxies
        /// <summary>
        /// Passes the presenter's pointer object in both directions as it is, with nothing copied
        /// or checked here.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtrAWSC
        {
            get => Presenter.HCMInPtrAWSC;
            set => Presenter.HCMInPtrAWSC = value;
        }

        //VM StyleCommon properties
        public override int LanesAndSharing
        {
            // Overrides the base member, so base-class code that reads or writes LanesAndSharing
            // also reaches this presenter rather than a value of its own.
            get => Presenter.LanesAndSharing;
            set => Presenter.LanesAndSharing = value;
        }

        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }

        public int AdjVol
        {
            get => Presenter.AdjVol;
            set => Presenter.AdjVol = value;
        }

        public int HV
        {
            get => Presenter.HV;
            set => Presenter.HV = value;
        }

        public int PHF
        {
            get => Presenter.PHF;
            set => Presenter.PHF = value;
        }

        public int GrowthFactor
        {
            get => Presenter.GrowthFactor;
            set => Presenter.GrowthFactor = value;
        }

        public int NoLanes
        {
            get => Presenter.NoLanes;
            set => Presenter.NoLanes = value;
        }

        public string HCMApprData
        {
            get => Presenter.HCMApprData;
            set => Presenter.HCMApprData = value;
        }

        public string HCMApprControlDelay
        {
            get => Presenter.HCMApprControlDelay;
            set => Presenter.HCMApprControlDelay = value;
        }

        public string HCMApprLOS
        {
            get => Presenter.HCMApprLOS;
            set => Presenter.HCMApprLOS = value;
        }

        public string OppApproach
        {
            get => Presenter.OppApproach;
            set => Presenter.OppApproach = value;
        }

        public string OppLanes
        {
            get => Presenter.OppLanes;
            set => Presenter.OppLanes = value;
        }

        public string OppLeftApproach
        {
            get => Presenter.OppLeftApproach;
            set => Presenter.OppLeftApproach = value;
        }

        public string OppLeftLanes
        {
            get => Presenter.OppLeftLanes;
            set => Presenter.OppLeftLanes = value;
        }

        public string OppRightApproach
        {
            get => Presenter.OppRightApproach;
            set => Presenter.OppRightApproach = value;
        }

        public string OppRightLanes
        {
            get => Presenter.OppRightLanes;
            set => Presenter.OppRightLanes = value;
        }
        #endregion Proxies
    }
}
