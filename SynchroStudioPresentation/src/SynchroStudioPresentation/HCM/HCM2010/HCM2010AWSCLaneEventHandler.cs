/*
 * Event handler for the HCM 2010 AWSC lane property form that only passes its presenter to
 * PropFormEventHandler and adds no handlers.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro;



namespace SynchroStudioPresentation.HCM.HCM2010
{
	public class HCM2010AWSCLaneEventHandler : PropFormEventHandler
	{
		/// <summary>
		/// Casts the base class's stored presenter back to the lane presenter type given to the
		/// constructor.
		/// </summary>
		private HCM2010AWSCLanePresenter Presenter { get { return (HCM2010AWSCLanePresenter)_presenter; } }
		public HCM2010AWSCLaneEventHandler(HCM2010AWSCLanePresenter presenter) : base(presenter) {}
	}
}
