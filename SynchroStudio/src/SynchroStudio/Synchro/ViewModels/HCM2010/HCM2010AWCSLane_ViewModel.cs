/*
 * Backs the property form for one HCM 2010 AWSC lane, exposing the lane's inputs and computed
 * results to data binding. The constructor builds a lane presenter around this view model, then an
 * event handler around that presenter. Every property get and set, and the combo refresh, is
 * forwarded to the presenter. The view model keeps no values of its own, so a read always shows
 * what the presenter currently returns.
 */
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;
using SynchroStudioCore.Synchro;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.Xpf.Core.Native;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    /// <summary>
    /// The ViewModel for the PropFormView form. Follows MVVM pattern
    /// Calls Presenter functions
    /// Updates View
    /// </summary>
    public class HCM2010AWSCLaneViewModel : PropFormViewModel
    {
        #region properties
        // only want to call Presenter functions
        private new HCM2010AWSCLanePresenter Presenter => (HCM2010AWSCLanePresenter)_presenter;
        /// <summary>
        /// Hides the base EventHandler with one typed to the lane handler. The cast yields null
        /// while the base field is unset, and throws InvalidCastException if it holds a handler of
        /// another type.
        /// </summary>
        public new HCM2010AWSCLaneEventHandler EventHandler => (HCM2010AWSCLaneEventHandler)_eventHandler;
        #endregion

        #region constructor
        /// <summary>
        /// Order matters here: the Presenter getter casts _presenter, so the presenter must be
        /// assigned before the handler is built. Swapping the two lines would hand the handler a
        /// null presenter.
        /// </summary>
        public HCM2010AWSCLaneViewModel()
        {
            _presenter = new HCM2010AWSCLanePresenter(this);
            _eventHandler = new HCM2010AWSCLaneEventHandler(Presenter);
        }
        #endregion

        #region Properties

        #region HCMInPtrAWSC
        /// <summary>
        /// This is a plain get/set, unlike the ref return in the node view models. A read gets what
        /// the presenter's getter returns, and a write goes through the presenter's setter.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtrAWSC
        {
            get => Presenter.HCMInPtrAWSC;
            set => Presenter.HCMInPtrAWSC = value;
        }
        #endregion
        #region IntersectionLaneId
        /// <summary>
        /// The view model only forwards the id. It does not itself refresh any of the other
        /// properties when the lane changes.
        /// </summary>
        public int IntersectionLaneId
        {
            get => Presenter.IntersectionLaneId;
            set => Presenter.IntersectionLaneId = value;
        }
        #endregion

        #region ApproachLanePercLeft
        /// <summary>
        /// The three approach-lane percentages are exchanged as strings, so any parsing or
        /// formatting belongs to the presenter. The view model applies no range or sum check to
        /// left, through and right.
        /// </summary>
        public string ApproachLanePercLeft
        {
            get => Presenter.ApproachLanePercLeft;
            set => Presenter.ApproachLanePercLeft = value;
        }
        #endregion

        #region ApproachLanePercThru
        public string ApproachLanePercThru
        {
            get => Presenter.ApproachLanePercThru;
            set => Presenter.ApproachLanePercThru = value;
        }
        #endregion

        #region ApproachLanePercRight
        public string ApproachLanePercRight
        {
            get => Presenter.ApproachLanePercRight;
            set => Presenter.ApproachLanePercRight = value;
        }
        #endregion

        #region SignControl
        public string SignControl
        {
            get => Presenter.SignControl;
            set => Presenter.SignControl = value;
        }
        #endregion

        #region VolumeLane
        /// <summary>
        /// The total lane volume and its left, through and right parts are forwarded unchanged.
        /// Nothing here keeps VolumeLane equal to the sum of the other three.
        /// </summary>
        public int VolumeLane
        {
            get => Presenter.VolumeLane;
            set => Presenter.VolumeLane = value;
        }
        #endregion
        #region VolumeLaneLeft
        public int VolumeLaneLeft
        {
            get => Presenter.VolumeLaneLeft;
            set => Presenter.VolumeLaneLeft = value;
        }
        #endregion
        #region VolumeLaneThru
        public int VolumeLaneThru
        {
            get => Presenter.VolumeLaneThru;
            set => Presenter.VolumeLaneThru = value;
        }
        #endregion
        #region VolumeLaneRight
        public int VolumeLaneRight
        {
            get => Presenter.VolumeLaneRight;
            set => Presenter.VolumeLaneRight = value;
        }
        #endregion

        #region LaneFlowRate
        /// <summary>
        /// LaneFlowRate is the one double on this form, so the binding receives it as a number
        /// rather than as preformatted text.
        /// </summary>
        public double LaneFlowRate
        {
            get => Presenter.LaneFlowRate;
            set => Presenter.LaneFlowRate = value;
        }
        #endregion

        #region GeoGroup
        public string GeoGroup
        {
            get => Presenter.GeoGroup;
            set => Presenter.GeoGroup = value;
        }
        #endregion

        #region DegUtilizationX
        /// <summary>
        /// The result fields from DegUtilizationX down to HCM95thPercQue are all strings and all
        /// keep setters. The view can therefore write them back like inputs, and what such a write
        /// does is decided by the presenter.
        /// </summary>
        public string DegUtilizationX
        {
            get => Presenter.DegUtilizationX;
            set => Presenter.DegUtilizationX = value;
        }
        #endregion

        #region DepartureHW
        public string DepartureHW
        {
            get => Presenter.DepartureHW;
            set => Presenter.DepartureHW = value;
        }
        #endregion

        #region Convergance
        public string Convergance
        {
            get => Presenter.Convergance;
            set => Presenter.Convergance = value;
        }
        #endregion

        #region Capacity
        public string Capacity
        {
            get => Presenter.Capacity;
            set => Presenter.Capacity = value;
        }
        #endregion

        #region ServiceTime
        public string ServiceTime
        {
            get => Presenter.ServiceTime;
            set => Presenter.ServiceTime = value;
        }
        #endregion

        #region HCMLaneVCRatio
        public string HCMLaneVCRatio
        {
            get => Presenter.HCMLaneVCRatio;
            set => Presenter.HCMLaneVCRatio = value;
        }
        #endregion

        #region HCMControlDelay
        public string HCMControlDelay
        {
            get => Presenter.HCMControlDelay;
            set => Presenter.HCMControlDelay = value;
        }
        #endregion

        #region HCMLaneLOS
        public string HCMLaneLOS
        {
            get => Presenter.HCMLaneLOS;
            set => Presenter.HCMLaneLOS = value;
        }
        #endregion

        #region HCM95thPercQue
        public string HCM95thPercQue
        {
            get => Presenter.HCM95thPercQue;
            set => Presenter.HCM95thPercQue = value;
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Overrides the base hook by handing the whole refresh to the presenter. This view model
        /// declares no combo collections of its own.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }

        #endregion
    }
}
