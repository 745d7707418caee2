/*
 * Event handler for the two-way-stop lane form; it only exposes its base presenter cast to
 * HCM6thTWSCLanePresenter.
 */
namespace SynchroStudioPresentation.HCM.HCM6th
{ 
    public class HCM6thTWSCLaneEventHandler : PropFormEventHandler
    {
        private HCM6thTWSCLanePresenter Presenter => (HCM6thTWSCLanePresenter) _presenter;

        #region Public Methods
        public HCM6thTWSCLaneEventHandler(HCM6thTWSCLanePresenter presenter) : base(presenter)
        {
            
        }

        #endregion
    }
}
