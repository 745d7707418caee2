/*
 * Shows node-level roundabout results from an HCM6th_Roundabout model: the maximum v/c ratio to
 * two decimals, the delay to one decimal, and the LOS string. Setters ignore input.
 * CreateHCM6thRoundaboutStruct must run before the getters, which dereference the model directly.
 * UpdateHCMCalcs points the model at the current node with SetRoundaboutNode and then runs
 * CalculateLegs.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thRoundaboutNodePresenter : NodePresenter
	{
		public HCM6th_Roundabout HCM6thRoundabout;

		public HCM6thRoundaboutNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
		{
		}

		public void CreateHCM6thRoundaboutStruct(CoreNetwork network)
		{
			HCM6thRoundabout = new HCM6th_Roundabout(network);
		}

		public override string MaxVC
		{
			get
			{
				return Math.Round(Convert.ToDouble(HCM6thRoundabout.mMaxVolumeToCapacityRatio),
						2, MidpointRounding.AwayFromZero).ToString("F2");
			}
			set
			{
			}
		}

		public override string IntDelay
		{
			get
			{
				return Math.Round(Convert.ToDouble(HCM6thRoundabout.mRoundaboutDelay),
						1, MidpointRounding.AwayFromZero).ToString("F1");
			}
			set
			{
			}
		}

		public override string IntLOS
		{
			get { return HCM6thRoundabout.mRoundaboutLOS; }
			set
			{
			}
		}

		public void UpdateHCMCalcs()
		{
			if (Node != null && HCM6thRoundabout != null)
			{
				HCM6thRoundabout.SetRoundaboutNode(Network, NodeId);
				HCM6thRoundabout.CalculateLegs();
			}
		}
	}
}
