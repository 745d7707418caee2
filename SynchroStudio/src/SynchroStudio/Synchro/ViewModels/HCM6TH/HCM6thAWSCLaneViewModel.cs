/*
 * Exposes one lane of an all-way stop analysis to a WPF form by forwarding each bindable property
 * to a lane presenter. The view model keeps no value of its own: every read and write goes
 * straight through to the presenter. A companion event handler, built on the same presenter, is
 * exposed for the form's events. The constructor must have run before any property is touched,
 * because every accessor casts the inherited presenter field.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using System.Windows;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thAWSCLaneViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the base-class presenter field on every access, so it fails if that field holds a
        /// presenter of another type or has not been set yet.
        /// </summary>
        private HCM6thAWSCLanePresenter Presenter => (HCM6thAWSCLanePresenter)_presenter;

        public HCM6thAWSCLaneEventHandler EventHandler => (HCM6thAWSCLaneEventHandler)_eventHandler;

        public HCM6thAWSCLaneViewModel()
        {
            // The presenter is created first because the next line reads it back through the
            // casting Presenter property to give it to the event handler; swapping the two lines
            // would hand the handler null.
            _presenter = new HCM6thAWSCLanePresenter(this);
            _eventHandler = new HCM6thAWSCLaneEventHandler(Presenter);
        }
        public HCM6th_InStructPtrAWSC HCMInPtrAWSC { get => Presenter.HCMInPtrAWSC; set => Presenter.HCMInPtrAWSC = value; }

        #region Lane Page
        
        /// <summary>
        /// Each Lane Page property is a pass-through, so a setter changes only what the presenter
        /// stores, and any checking or formatting of the value happens there.
        /// </summary>
        public int IntersectionLaneId { get => Presenter.IntersectionLaneId; set => Presenter.IntersectionLaneId = value; }
        public string ApproachLanePercLeft { get => Presenter.ApproachLanePercLeft; set => Presenter.ApproachLanePercLeft = value; }
        public string ApproachLanePercThru { get => Presenter.ApproachLanePercThru; set => Presenter.ApproachLanePercThru = value; }
        public string ApproachLanePercRight { get => Presenter.ApproachLanePercRight; set => Presenter.ApproachLanePercRight = value; }
        public string SignControl { get => Presenter.SignControl; set => Presenter.SignControl = value; }
        public int VolumeLane { get => Presenter.VolumeLane; set => Presenter.VolumeLane = value; }
        public int VolumeLaneLeft { get => Presenter.VolumeLaneLeft; set => Presenter.VolumeLaneLeft = value; }
        public int VolumeLaneThru { get => Presenter.VolumeLaneThru; set => Presenter.VolumeLaneThru = value; }
        public int VolumeLaneRight { get => Presenter.VolumeLaneRight; set => Presenter.VolumeLaneRight = value; }
        /// <summary>
        /// LaneFlowRate is a double, while most measures around it are strings that the form binds
        /// as text supplied by the presenter.
        /// </summary>
        public double LaneFlowRate { get => Presenter.LaneFlowRate; set => Presenter.LaneFlowRate = value; }
        public string GeoGroup { get => Presenter.GeoGroup; set => Presenter.GeoGroup = value; }
        public string DegUtilizationX { get => Presenter.DegUtilizationX; set => Presenter.DegUtilizationX = value; }
        public string DepartureHW { get => Presenter.DepartureHW; set => Presenter.DepartureHW = value; }
        public string Convergance { get => Presenter.Convergance; set => Presenter.Convergance = value; }

        public string Capacity { get => Presenter.Capacity; set => Presenter.Capacity = value; }
        public string ServiceTime { get => Presenter.ServiceTime; set => Presenter.ServiceTime = value; }

        public string HCMLaneVCRatio { get => Presenter.HCMLaneVCRatio; set => Presenter.HCMLaneVCRatio = value; }
        public string HCMControlDelay { get => Presenter.HCMControlDelay; set => Presenter.HCMControlDelay = value; }
        public string HCMLaneLOS { get => Presenter.HCMLaneLOS; set => Presenter.HCMLaneLOS = value; }
        public string HCM95thPercQue { get => Presenter.HCM95thPercQue; set => Presenter.HCM95thPercQue = value; }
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
