/*
 * Enable and disable checks for the TWSC pedestrian property form. They test whether the
 * presenter's IntersectionLaneId is 1, the approach-level row.
 */
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;



namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thTWSCPedEventHandler : PropFormEventHandler
	{
		private HCM6thTWSCPedPresenter Presenter { get { return (HCM6thTWSCPedPresenter)_presenter; } }
		public HCM6thTWSCPedEventHandler(HCM6thTWSCPedPresenter presenter) : base(presenter) {}

		public bool EnableIfThruLaneId()
		{
			if (this.Presenter != null)
			{
				if (this.Presenter.IntersectionLaneId == 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false when the presenter is null, just like EnableIfThruLaneId, so the two
		/// checks are only opposites when a presenter is present.
		/// </summary>
		public bool DisableIfThruLaneId()
		{
			if (this.Presenter != null)
			{
				if (this.Presenter.IntersectionLaneId != 1)
				{
					return true;
				}
			}
			return false;
		}

	}

}
