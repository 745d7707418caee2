// The HCM 7th edition's copy of HCM6thAWSCMovementEventHandler, on the 7th edition's AWSC support and engine
// (SynchroStudio's HCM7thAWSCViewModel/HCM7thAWSCLaneViewModel use it).
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thAWSCMovementEventHandler : PropFormEventHandler
    {
        #region ** properties

        /// <summary>
        /// The cast expects _presenter to be the presenter given to the constructor; any other
        /// presenter type makes this throw InvalidCastException.
        /// </summary>
        private HCM7thAWSCMovementPresenter Presenter { get { return (HCM7thAWSCMovementPresenter)this._presenter;  } }

        #endregion // properties

        #region ** constructor
        public HCM7thAWSCMovementEventHandler(HCM7thAWSCMovementPresenter presenter)
            : base(presenter)
        {
        }
        #endregion //constructor
    }
}
