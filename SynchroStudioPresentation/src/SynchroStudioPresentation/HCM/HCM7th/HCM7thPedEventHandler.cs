/*
 * Event handler for the pedestrian property form, exposing its presenter cast to
 * HCM7thPedPresenter.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thPedEventHandler : PropFormEventHandler
	{
		private HCM7thPedPresenter Presenter => (HCM7thPedPresenter)(object)_presenter;

		public HCM7thPedEventHandler(HCM7thPedPresenter presenter)
			: base(presenter)
		{
		}
	}
}
