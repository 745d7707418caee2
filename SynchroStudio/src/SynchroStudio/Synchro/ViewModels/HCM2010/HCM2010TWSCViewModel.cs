/*
 * View model behind the HCM 2010 two-way-stop-control movement form. It exposes one movement's
 * inputs, such as volumes, sign control, storage, grade, heavy vehicles, PHF and conflicting
 * pedestrians, along with computed headways, capacities, approach delay and LOS. The constructor
 * creates the movement presenter bound to this view model and then an event handler bound to that
 * presenter. Each property forwards to that presenter, and LanesAndSharing also overrides a
 * base-class member. It does not override UpdateAllDynamicComboValues, so the behaviour
 * PropFormViewModel provides applies.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010TWSCViewModel: PropFormViewModel
    {
        /// <summary>
        /// The presenter type here is the movement presenter even though the class name says only
        /// TWSC; the cast throws if _presenter holds another type.
        /// </summary>
        private HCM2010TWSCMovementPresenter Presenter => (HCM2010TWSCMovementPresenter) _presenter;

        public HCM2010TWSCMovementEventHandler EventHandler => (HCM2010TWSCMovementEventHandler) _eventHandler;

        public HCM2010TWSCViewModel() : base()
        {

            _presenter = new HCM2010TWSCMovementPresenter(this);

            // The presenter must be assigned first, because Presenter reads _presenter and would
            // hand the handler null.
            _eventHandler = new HCM2010TWSCMovementEventHandler(this.Presenter);
            
        }

        /// <summary>
        /// Setting this replaces the whole TWSC input record the movement presenter reads from.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC
        {
            get => Presenter.HCMInPtrTWSC;
            set => Presenter.HCMInPtrTWSC = value;
        }
        /// <summary>
        /// Overrides the base property and calls the presenter through PropFormPresenter, so the
        /// base presenter's LanesAndSharing handles the value, not a member declared on the
        /// movement presenter.
        /// </summary>
        public override int LanesAndSharing
        {
            get => ((PropFormPresenter)Presenter).LanesAndSharing;
            set => ((PropFormPresenter)Presenter).LanesAndSharing = value;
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
        public string SignControl
        {
            get => Presenter.SignControl;
            set => Presenter.SignControl = value;
        }
        public int Storage
        {
            get => Presenter.Storage;
            set => Presenter.Storage = value;
        }
        public int MedianStorageNumber
        {
            get => Presenter.MedianStorageNumber;
            set => Presenter.MedianStorageNumber = value;
        }
        public int Grade
        {
            get => Presenter.Grade;
            set => Presenter.Grade = value;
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
        public int ConfPed
        {
            get => Presenter.ConfPed;
            set => Presenter.ConfPed = value;
        }
        public string MajorMinor
        {
            get => Presenter.MajorMinor;
            set => Presenter.MajorMinor = value;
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
        /// <summary>
        /// The conflicting flow rate is the only double among these values; the other numbers are
        /// ints or text.
        /// </summary>
        public double ConfFlowRate
        {
            get => Presenter.ConfFlowRate;
            set => Presenter.ConfFlowRate = value;
        }
        /// <summary>
        /// The critical, stage 1, stage 2 and follow-up headways and the time blocked by platoon
        /// all use Overridable, while potential and movement capacities are exposed as strings.
        /// </summary>
        public Overridable CriticalHeadway
        {
            get => Presenter.CriticalHeadway;
            set => Presenter.CriticalHeadway = value;
        }

        public Overridable CriticalHeadwayStage1
        {
            get => Presenter.CriticalHeadwayStage1;
            set => Presenter.CriticalHeadwayStage1 = value;
        }

        public Overridable CriticalHeadwayStage2
        {
            get => Presenter.CriticalHeadwayStage2;
            set => Presenter.CriticalHeadwayStage2 = value;
        }
        
        public Overridable FollowUpHW
        {
            get => Presenter.FollowUpHW;
            set => Presenter.FollowUpHW = value;
        }
        public string PotCapacity
        {
            get => Presenter.PotCapacity;
            set => Presenter.PotCapacity = value;
        }
        public Overridable TimeBlockedByPlatoon
        {
            get => Presenter.TimeBlockedByPlatoon;
            set => Presenter.TimeBlockedByPlatoon = value;
        }
        public string MoveCapacity
        {
            get => Presenter.MoveCapacity;
            set => Presenter.MoveCapacity = value;
        }
        public string MoveCapacityTwoStage
        {
            get => Presenter.MoveCapacityTwoStage;
            set => Presenter.MoveCapacityTwoStage = value;
        }
        /// <summary>
        /// Channelized and TurnRadius are ints passed straight to the presenter with no checks at
        /// this layer.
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
    }
}
