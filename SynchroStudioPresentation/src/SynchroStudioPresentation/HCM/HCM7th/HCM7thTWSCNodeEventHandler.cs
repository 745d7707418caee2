/*
 * Event handler for the two-way-stop node form; its only own predicate, DisableIfNoControlDelay,
 * returns false in every case.
 */
using SynchroStudioCore.Common.Constants;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thTWSCNodeEventHandler : NodeEventHandler
	{
		private HCM7thTWSCNodePresenter Presenter => (HCM7thTWSCNodePresenter)_presenter;

		public HCM7thTWSCNodeEventHandler(HCM7thTWSCNodePresenter presenter) : base(presenter)
		{
		}

		public bool DisableIfNoControlDelay()
		{
			return false;
		}
	}
}
