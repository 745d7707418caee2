/*
 * View model for the property form of one AWSC lane. It holds no data of its own: every property
 * reads and writes the HCM7thAWSCLanePresenter that the constructor creates, and that presenter
 * also holds the lane's state. The constructor then builds an HCM7thAWSCLaneEventHandler around
 * the same presenter, so the form, presenter and handler all work on one object. Anything that
 * changes what these properties return or accept must be changed in the presenter.
 */
using Microsoft.Extensions.DependencyInjection;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;


using SynchroStudioCore.Synchro;


using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;


using System;
using System.Windows;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thAWSCLaneViewModel : PropFormViewModel
    {
        /// <summary>
        /// Casts the base class's _presenter field on every read. This works only after the
        /// constructor has assigned it, and it throws InvalidCastException if a different presenter
        /// type is ever stored there.
        /// </summary>
        private HCM7thAWSCLanePresenter Presenter => (HCM7thAWSCLanePresenter)_presenter;

        /// <summary>
        /// Typed public view of the base _eventHandler field, cast the same way as Presenter.
        /// </summary>
        public HCM7thAWSCLaneEventHandler EventHandler => (HCM7thAWSCLaneEventHandler)_eventHandler;


        public HCM7thAWSCLaneViewModel() : base()
        {
            // The presenter must be assigned first, because the next line reads Presenter.
            // Swapping the two lines would hand the event handler a null presenter.
            _presenter = new HCM7thAWSCLanePresenter(this);
            _eventHandler = new HCM7thAWSCLaneEventHandler(Presenter);
        }



        /// <summary>
        /// The lane's input structure is passed straight through, so the view model never keeps its
        /// own reference to it.
        /// </summary>
        public HCM7th_InStructPtrAWSC HCMInPtrAWSC
        {
            get => Presenter.HCMInPtrAWSC;
            set => Presenter.HCMInPtrAWSC = value;
        }
        public int IntersectionLaneId
        {
            get => Presenter.IntersectionLaneId;
            set => Presenter.IntersectionLaneId = value;
        }
        /// <summary>
        /// The lane split percentages and the computed results below are strings, so any parsing or
        /// number formatting happens in the presenter and not here.
        /// </summary>
        public string ApproachLanePercLeft
        {
            get => Presenter.ApproachLanePercLeft;
            set => Presenter.ApproachLanePercLeft = value;
        }
        public string ApproachLanePercThru
        {
            get => Presenter.ApproachLanePercThru;
            set => Presenter.ApproachLanePercThru = value;
        }
        public string ApproachLanePercRight
        {
            get => Presenter.ApproachLanePercRight;
            set => Presenter.ApproachLanePercRight = value;
        }
        public string SignControl
        {
            get => Presenter.SignControl;
            set => Presenter.SignControl = value;
        }
        /// <summary>
        /// The lane volumes are integers, but LaneFlowRate is a double. Keep these types matched to
        /// the presenter's members, or the pass-throughs will not compile.
        /// </summary>
        public int VolumeLane
        {
            get => Presenter.VolumeLane;
            set => Presenter.VolumeLane = value;
        }
        public int VolumeLaneLeft
        {
            get => Presenter.VolumeLaneLeft;
            set => Presenter.VolumeLaneLeft = value;
        }
        public int VolumeLaneThru
        {
            get => Presenter.VolumeLaneThru;
            set => Presenter.VolumeLaneThru = value;
        }
        public int VolumeLaneRight
        {
            get => Presenter.VolumeLaneRight;
            set => Presenter.VolumeLaneRight = value;
        }
        public double LaneFlowRate
        {
            get => Presenter.LaneFlowRate;
            set => Presenter.LaneFlowRate = value;
        }
        public string GeoGroup
        {
            get => Presenter.GeoGroup;
            set => Presenter.GeoGroup = value;
        }
        public string DegUtilizationX
        {
            get => Presenter.DegUtilizationX;
            set => Presenter.DegUtilizationX = value;
        }
        public string DepartureHW
        {
            get => Presenter.DepartureHW;
            set => Presenter.DepartureHW = value;
        }
        public string Convergance
        {
            get => Presenter.Convergance;
            set => Presenter.Convergance = value;
        }
        public string Capacity
        {
            get => Presenter.Capacity;
            set => Presenter.Capacity = value;
        }
        public string ServiceTime
        {
            get => Presenter.ServiceTime;
            set => Presenter.ServiceTime = value;
        }
        public string HCMLaneVCRatio
        {
            get => Presenter.HCMLaneVCRatio;
            set => Presenter.HCMLaneVCRatio = value;
        }
        public string HCMControlDelay
        {
            get => Presenter.HCMControlDelay;
            set => Presenter.HCMControlDelay = value;
        }
        public string HCMLaneLOS
        {
            get => Presenter.HCMLaneLOS;
            set => Presenter.HCMLaneLOS = value;
        }
        public string HCM95thPercQue
        {
            get => Presenter.HCM95thPercQue;
            set => Presenter.HCM95thPercQue = value;
        }

        #region Extra Methiods
        /// <summary>
        /// Lets the base form's combo refresh reach the lane presenter, which rebuilds the lists.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }
        #endregion

    }
}
