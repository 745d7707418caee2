/*
 * Adds pedestrian walk speed and clearance time, stored on the node, to the TWSC node presenter.
 * Getters read the current Node and return 0 without one. Setters write the value to every
 * selected node, then raise a property-changed notification.
 */
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;



namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thTWSCPedNodePresenter : HCM6thTWSCNodePresenter
	{

		public HCM6thTWSCPedNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)	{}

		public float PedWalkingSpeed
		{
			get { return (this.Node != null) ? this.Node.GetHCM6thTWSCPedWalkSpeed() : 0; }
			set
			{
				// Nodes passed in as null are skipped instead of being written.
				this.DoForEachSelectedNode((node, timePlan) =>
				{
					if (node != null)
					{
						node.SetHCM6thTWSCPedWalkSpeed((float)value, true);
					}

				}, false);

				this.NotifyPropertyChanged("");
			}
		}

		public float PedClearanceTime
		{
			get { return (this.Node != null) ? this.Node.GetHCM6thTWSCPedClearanceTime() : 0; }
			set
			{
				this.DoForEachSelectedNode((node, timePlan) =>
				{
					if (node != null)
					{
						node.SetHCM6thTWSCPedClearanceTime(value, true);
					}

				}, false);

				this.NotifyPropertyChanged("");
			}
		}


	}


}
