/*
 * Adds pedestrian walking speed and clearance time to the two-way-stop node presenter. Both are
 * read from the current node and written to every selected node, each with a second argument of
 * true. Without a node, both read as 0.
 */
namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thTWSCPedNodePresenter : HCM7thTWSCNodePresenter
	{
		public HCM7thTWSCPedNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
		{
		}

		public float PedWalkingSpeed
		{
			get
			{
				if (Node != null)
				{
					return Node.GetHCM7thTWSCPedWalkSpeed();
				}
				else
				{
					return 0;
				}
			}
			set
			{
				DoForEachSelectedNode((node, timePlan) =>
				{
					if (node != null)
					{
						node.SetHCM7thTWSCPedWalkSpeed(value, true);
					}
				});
				NotifyPropertyChanged("");
			}
		}

		public float PedClearanceTime
		{
			get
			{
				if (Node != null)
				{
					return Node.GetHCM7thTWSCPedClearanceTime();
				}
				else
				{
					return 0;
				}
			}
			set
			{
				DoForEachSelectedNode((node, timePlan) =>
				{
					if (node != null)
					{
						node.SetHCM7thTWSCPedClearanceTime(value, true);
					}
				});
				NotifyPropertyChanged("");
			}
		}

	}
}
