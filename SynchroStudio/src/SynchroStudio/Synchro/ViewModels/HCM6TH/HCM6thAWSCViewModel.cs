/*
 * Backs the movement page of an all-way stop analysis form. Every property reads from and writes
 * to a movement presenter built in the constructor, and the view model stores nothing itself. The
 * presenter is created before the event handler because the handler receives the presenter through
 * the casting Presenter property. Volumes, factors and lane counts are passed as integers, while
 * approach results and the opposing-approach entries are passed as strings.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using System;
using System.Windows;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thAWSCViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the inherited presenter field on each access, so it only works once the
        /// constructor has assigned a movement presenter.
        /// </summary>
        private HCM6thAWSCMovementPresenter Presenter => (HCM6thAWSCMovementPresenter)_presenter;

        public HCM6thAWSCMovementEventHandler EventHandler => (HCM6thAWSCMovementEventHandler)_eventHandler;

        public HCM6thAWSCViewModel()
        {
            _presenter = new HCM6thAWSCMovementPresenter(this);
            _eventHandler = new HCM6thAWSCMovementEventHandler(Presenter);
        }
        public HCM6th_InStructPtrAWSC HCMInPtrAWSC { get => Presenter.HCMInPtrAWSC; set => Presenter.HCMInPtrAWSC = value; }
        /// <summary>
        /// Overrides a base-class property, so bindings made through the base type also reach this
        /// presenter's lanes-and-sharing value.
        /// </summary>
        public override int LanesAndSharing { get => Presenter.LanesAndSharing; set => Presenter.LanesAndSharing = value; }
        public int FutureVolume { get => Presenter.FutureVolume; set => Presenter.FutureVolume = value; }
        public int AdjVol { get => Presenter.AdjVol; set => Presenter.AdjVol = value; }
        public int HV { get => Presenter.HV; set => Presenter.HV = value; }
        public int PHF { get => Presenter.PHF; set => Presenter.PHF = value; }
        public int GrowthFactor { get => Presenter.GrowthFactor; set => Presenter.GrowthFactor = value; }
        public int NoLanes { get => Presenter.NoLanes; set => Presenter.NoLanes = value; }
        /// <summary>
        /// The approach results here are text as the presenter supplies it, not numbers the view
        /// model works on.
        /// </summary>
        public string HCMApprData{ get => Presenter.HCMApprData; set => Presenter.HCMApprData = value; }
        public string HCMApprControlDelay { get => Presenter.HCMApprControlDelay; set => Presenter.HCMApprControlDelay = value; }
        public string HCMApprLOS { get => Presenter.HCMApprLOS; set => Presenter.HCMApprLOS = value; }
        /// <summary>
        /// The six Opp properties come in approach/lanes pairs for the opposing, left and right
        /// sides, all as strings.
        /// </summary>
        public string OppApproach { get => Presenter.OppApproach ; set => Presenter.OppApproach = value; }
        public string OppLanes { get => Presenter.OppLanes; set => Presenter.OppLanes=value; }
        public string OppLeftApproach { get => Presenter.OppLeftApproach; set => Presenter.OppLeftApproach = value; }
        public string OppLeftLanes { get => Presenter.OppLeftLanes; set => Presenter.OppLeftLanes = value; }
        public string OppRightApproach { get => Presenter.OppRightApproach; set => Presenter.OppRightApproach = value; }
        public string OppRightLanes { get => Presenter.OppRightLanes; set => Presenter.OppRightLanes = value; }
    }
}
