/*
 * Ties the NodeEventHandler base to an HCM6thRoundaboutNodePresenter and exposes it through a
 * private typed Presenter property.
 */
namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thRoundaboutNodeEventHandler : NodeEventHandler
	{
		private HCM6thRoundaboutNodePresenter Presenter
		{
			get { return (HCM6thRoundaboutNodePresenter)_presenter; }
		}

		public HCM6thRoundaboutNodeEventHandler(HCM6thRoundaboutNodePresenter presenter) : base(presenter)
		{
		}
	}
}
