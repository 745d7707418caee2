/*
 * Enables pedestrian form controls only on the row whose IntersectionLaneId is 1 and disables them
 * on every other row; with no presenter, both predicates return false.
 */
namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thTWSCPedEventHandler : PropFormEventHandler
	{
		private HCM7thTWSCPedPresenter Presenter => (HCM7thTWSCPedPresenter)_presenter;

		public HCM7thTWSCPedEventHandler(HCM7thTWSCPedPresenter presenter) : base(presenter)
		{
		}

		public bool EnableIfThruLaneId()
		{
			if (Presenter != null && Presenter.IntersectionLaneId == 1)
			{
				return true;
			}
			return false;
		}

		public bool DisableIfThruLaneId()
		{
			if (Presenter != null && Presenter.IntersectionLaneId != 1)
			{
				return true;
			}
			return false;
		}
	}
}
