/*
 * Event handler for the pedestrian node form that adds only a typed Presenter accessor to the base
 * node handler.
 */
namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thTWSCPedNodeEventHandler : NodeEventHandler
	{
		private HCM7thTWSCPedNodePresenter Presenter => (HCM7thTWSCPedNodePresenter)_presenter;

		public HCM7thTWSCPedNodeEventHandler(HCM7thTWSCPedNodePresenter presenter) : base(presenter)
		{
		}
	}
}
