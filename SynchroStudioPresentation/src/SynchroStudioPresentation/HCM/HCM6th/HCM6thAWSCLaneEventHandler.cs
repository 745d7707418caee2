/*
 * Event handler for the all-way-stop lane presenter; its private Presenter property casts the base
 * class's _presenter back to HCM6thAWSCLanePresenter, the type the constructor accepts and passes
 * to the base.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thAWSCLaneEventHandler : PropFormEventHandler
    {
        #region ** properties

        private HCM6thAWSCLanePresenter Presenter { get { return (HCM6thAWSCLanePresenter)this._presenter;  } }

        #endregion // properties

        #region ** constructor
        public HCM6thAWSCLaneEventHandler(HCM6thAWSCLanePresenter presenter)
            : base(presenter)
        {
        }
        #endregion //constructor
    }
}
