/*
 * Exposes one approach's bicycle-lane inputs and results from an HCM7th_Signal_Bicycle object as
 * properties for a property form. Every property indexes mBicycleLanes by ApproachId. When the
 * bicycle object is null, getters fall back to 0, false, an empty string or a default Overridable.
 * Editable setters write only if CheckAllowedForLightStatus passes, yet still raise a change
 * notification whenever the object exists. UpdateHCMCalcs reads bike parameters from the signal on
 * its first run, then recalculates on every call.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thBicyclePresenter : PropFormPresenter
	{
		/// <summary>
		/// Cleared by UpdateHCMCalcs after the first ReadBikeParameters call; setting it back to
		/// true makes the next update read the parameters again.
		/// </summary>
		public bool bFirstTime = true;

		public HCM7th_Signal_Bicycle HCM7thBicycle { get; set; }

		/// <summary>
		/// Null when Node is not a TSSignal; the CrossStreetWidth setter does nothing in that case.
		/// </summary>
		public TSSignal SignalNode => Node as TSSignal;

		public int BicycleFlowRate
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate : 0;
			}
			set
			{
				if (HCM7thBicycle != null)
				{
					// Under a disallowed light status the write is skipped, but the notification
					// below still fires whenever the bicycle object exists.
					if (CheckAllowedForLightStatus())
					{
						HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleFlowRate = value;
					}
					NotifyPropertyChanged("");
				}
			}
		}

		public int VehTotalFlowRate
		{
			get
			{
				// Computed or derived value; the setter is empty, so assignments from the form are
				// discarded.
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mVehTotalFlowRate : 0;
			}
			set
			{
			}
		}

		public int BicycleEffGreenTime
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleEffGreenTime : 0;
			}
			set
			{
			}
		}

		public Overridable CrossStreetWidth
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth : default(Overridable);
			}
			set
			{
				// Unlike the other setters, this one also requires the node to be a signal,
				// because the fallback width is derived from the signal.
				if (HCM7thBicycle != null && SignalNode != null)
				{
					if (CheckAllowedForLightStatus())
					{
						// A non-positive mDataAndFlag clears the override: the width is recomputed
						// by GetCrossStreetWidth for this signal and approach. A positive value is
						// stored as an override through OverrideIfChanged.
						if (value.mDataAndFlag <= 0)
						{
							HCM7thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth = GrapHelpUnitUnit.IntToOverridable(HCM7thBicycle.GetCrossStreetWidth(Node as TCSignal, ApproachId));
						}
						else
						{
							GrapHelpUnitUnit.OverrideIfChanged(ref HCM7thBicycle.mBicycleLanes[ApproachId].mCrossStreetWidth, GrapHelpUnitUnit.OverridableToInt(value));
						}
					}
					NotifyPropertyChanged("");
				}
			}
		}

		public int ThroughLanesNumber
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mThroughLanesNumber : 0;
			}
			set
			{
			}
		}

		public int ThroughLaneWidth
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mThroughLaneWidth : 0;
			}
			set
			{
			}
		}

		public int BicycleLaneWidth
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth : 0;
			}
			set
			{
				if (HCM7thBicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth = value;
					}
					NotifyPropertyChanged("");
				}
			}
		}

		public int StripedParkingWidth
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth : 0;
			}
			set
			{
				if (HCM7thBicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM7thBicycle.mBicycleLanes[ApproachId].mStripedParkingWidth = value;
					}
					NotifyPropertyChanged("");
				}
			}
		}

		public int PavedShoulderWidth
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth : 0;
			}
			set
			{
				if (HCM7thBicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM7thBicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth = value;
					}
					NotifyPropertyChanged("");
				}
			}
		}

		public bool CurbIsPresent
		{
			get
			{
				return HCM7thBicycle != null && HCM7thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent;
			}
			set
			{
				if (HCM7thBicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM7thBicycle.mBicycleLanes[ApproachId].mCurbIsPresent = value;
					}
					NotifyPropertyChanged("");
				}
			}
		}

		public bool OnStreetParking
		{
			get
			{
				return HCM7thBicycle != null && HCM7thBicycle.mBicycleLanes[ApproachId].mOnStreetParking;
			}
			set
			{
				if (HCM7thBicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM7thBicycle.mBicycleLanes[ApproachId].mOnStreetParking = value;
					}
					NotifyPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// From here on, every property is a read-only view of lane results, and each setter
		/// ignores its value.
		/// </summary>
		public int BicycleLaneCapacity
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLaneCapacity : 0;
			}
			set
			{
			}
		}

		public float BicycleDelay
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleDelay : 0f;
			}
			set
			{
			}
		}

		public string BicycleCompliance
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleCompliance : string.Empty;
			}
			set
			{
			}
		}

		public string BicycleLOS
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLOS : string.Empty;
			}
			set
			{
			}
		}

		public float BicycleLOSScore
		{
			get
			{
				return (HCM7thBicycle != null) ? HCM7thBicycle.mBicycleLanes[ApproachId].mBicycleLOSScore : 0f;
			}
			set
			{
			}
		}

		public HCM7thBicyclePresenter(IInvokeNotifyPropertyChanged parent)
			: base(parent)
		{
		}

		/// <summary>
		/// Every editable setter consults this check before it writes to the model.
		/// </summary>
		public bool CheckAllowedForLightStatus()
		{
			return !NetworkUnitUnit.NotAllowedForLightStatus();
		}

		public override void UpdateAllDynamicComboValues()
		{
		}

		public void UpdateHCMCalcs()
		{
			// Runs only for a single selected node (positive NodeId) that resolves to a TCSignal.
			// HCM7thBicycle must already be assigned, because it is not null-checked here.
			if (NodeId > 0 && Node != null && ((TCNetwork)(object)Network).NetNode(NodeId) is TCSignal)
			{
				if (bFirstTime)
				{
					// Loads the signal's bike parameters only on the first call, so edits made
					// through the setters afterwards are not overwritten on later recalculations.
					HCM7thBicycle.ReadBikeParameters(Node as TCSignal);
					bFirstTime = false;
				}
				HCM7thBicycle.CalculateHCMBicycle(Node as TCSignal);
			}
		}
	}
}
