/*
 * Event handler for the all-way-stop movement presenter; its private Presenter property casts the
 * base class's _presenter back to HCM6thAWSCMovementPresenter, the type the constructor accepts
 * and passes to the base.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thAWSCMovementEventHandler : PropFormEventHandler
    {
        #region ** properties

        private HCM6thAWSCMovementPresenter Presenter { get { return (HCM6thAWSCMovementPresenter)this._presenter;  } }

        #endregion // properties

        #region ** constructor
        public HCM6thAWSCMovementEventHandler(HCM6thAWSCMovementPresenter presenter)
            : base(presenter)
        {
        }
        #endregion //constructor
    }
}
