/*
 * Event handler for the pedestrian node view, exposing its presenter cast to
 * HCM7thPedNodePresenter.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thPedNodeEventHandler : NodeEventHandler
	{
		private HCM7thPedNodePresenter Presenter => (HCM7thPedNodePresenter)(object)_presenter;

		public HCM7thPedNodeEventHandler(HCM7thPedNodePresenter presenter)
			: base(presenter)
		{
		}
	}
}
