/*
 * Event handler for the two-way-stop lane property form; its Presenter property casts the base
 * handler's presenter to HCM2010TWSCLanePresenter.
 */
namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010TWSCLaneEventHandler : PropFormEventHandler
    {
        #region Private Properties

        private HCM2010TWSCLanePresenter Presenter
        {
            get
            {
                return (HCM2010TWSCLanePresenter)_presenter;
            }
        }
        #endregion Private Properties

        #region Public Constructors

        public HCM2010TWSCLaneEventHandler(HCM2010TWSCLanePresenter presenter) : base(presenter)
        {
        }

        #endregion Public Constructors
    }
}
