/*
 * Event handler for the all-way-stop node presenter, built on NodeEventHandler; its private
 * Presenter property casts the base class's _presenter back to the HCM6thAWSCNodePresenter that
 * the constructor passes to the base.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public partial class HCM6thAWSCNodeEventHandler : NodeEventHandler
    {
        #region ** properties

        private HCM6thAWSCNodePresenter Presenter { get { return (HCM6thAWSCNodePresenter)this._presenter;  } }

        #endregion // properties

        #region ** constructor
        public HCM6thAWSCNodeEventHandler(HCM6thAWSCNodePresenter presenter) : base(presenter)        
        {
        }
        #endregion //constructor
    }
}
