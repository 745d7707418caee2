/*
 * Node event handler for the TWSC pedestrian node form that only binds its presenter to
 * NodeEventHandler through a typed cast.
 */
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;



namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thTWSCPedNodeEventHandler : NodeEventHandler
	{
		private HCM6thTWSCPedNodePresenter Presenter { get { return (HCM6thTWSCPedNodePresenter)_presenter; } }
		public HCM6thTWSCPedNodeEventHandler(HCM6thTWSCPedNodePresenter presenter) : base(presenter) {}
	}

}
