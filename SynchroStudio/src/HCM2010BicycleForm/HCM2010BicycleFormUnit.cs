/*
 * A property-form view model that shows and edits one approach's bicycle-lane record, the entry at
 * ApproachId in HCM2010Bicycle.mBicycleLanes. Every getter first checks that a bicycle model is
 * attached; without one it returns 0, false, an empty string or a new default overridable.
 * Editable setters write only when CheckAllowedForLightStatus passes, but they raise change
 * notification either way. Setters with empty bodies drop whatever is assigned.
 * HCM2010BicycleFormUnit only holds row index constants.
 */
namespace HCM2010BicycleForm
{
	public class HCM2010BicycleViewModel : SynchroStudio.Synchro.PropFormViewModel
	{
		#region UI fields

		public HCM2010Bicycle.HCM2010_SIM_Bicycle HCM2010Bicycle { get; set; }

		/// <summary>
		/// Looks up the node in the global network manager's node table by Node.mNodeId. The as
		/// cast gives null when that node is not a TSignalized, and that null blocks
		/// CrossStreetWidth writes.
		/// </summary>
		public SignalUnit.TSignalized SignalizedNode
		{
			get
			{
				return NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[Node.mNodeId] as SignalUnit.TSignalized;
			}
		}

		public int BicycleFlowRate
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleFlowRate;
				}

				return 0;
			}

			set
			{
				if (HCM2010Bicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleFlowRate = value;
					}
					// Notification is outside the permission check, so a rejected edit still makes
					// bound controls re-read the getter and show the unchanged stored value.
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// The setter body is empty, so an assigned value is dropped and the getter keeps returning
		/// the stored field. The same holds for every other property with an empty setter.
		/// </summary>
		public int VehTotalFlowRate
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mVehTotalFlowRate;
				}

				return 0;
			}

			set
			{

			}
		}

		public int BicycleEffGreenTime
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleEffGreenTime;
				}

				return 0;
			}

			set
			{

			}
		}

		public GrapHelpUnit.SIM_Overridable CrossStreetWidth
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mCrossStreetWidth;
				}

				// A fresh default instance is returned on each call, not a shared one.
				return new GrapHelpUnit.SIM_Overridable();
			}

			set
			{
				// The incoming value's data is never stored here; a signalized node is needed to
				// recompute the width.
				if (HCM2010Bicycle != null && SignalizedNode != null)
				{
					// Only a non-positive mDataAndFlag starts a recompute. For example, a flag of
					// 0 or -1 replaces the stored width with GetCrossStreetWidth converted by
					// IntToOverridable, while 12 leaves it unchanged but still notifies.
					if (CheckAllowedForLightStatus() && value.mDataAndFlag <= 0)
					{
						var crossStreetWidth = HCM2010Bicycle.GetCrossStreetWidth(SignalizedNode, ApproachId);
						HCM2010Bicycle.mBicycleLanes[ApproachId].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(crossStreetWidth);
					}
					NotifyPropertyChanged();
				}
			}
		}

		public int ThroughLanesNumber
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mThroughLanesNumber;
				}

				return 0;
			}

			set
			{

			}
		}

		public int ThroughLaneWidth
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mThroughLaneWidth;
				}

				return 0;
			}

			set
			{

			}
		}

		public int BicycleLaneWidth
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth;
				}

				return 0;
			}

			set
			{
				if (HCM2010Bicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLaneWidth = value;
					}
					NotifyPropertyChanged();
				}
			}
		}

		public int PavedShoulderWidth
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth;
				}

				return 0;
			}

			set
			{
				if (HCM2010Bicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM2010Bicycle.mBicycleLanes[ApproachId].mPavedShoulderWidth = value;
					}
					NotifyPropertyChanged();
				}
			}
		}

		public bool CurbIsPresent
		{
			get
			{
				// Unlike the numeric getters, this tests for null first and returns false early.
				// The stored flag is read only when a model exists.
				if (HCM2010Bicycle == null)
				{
					return false;
				}

				return HCM2010Bicycle.mBicycleLanes[ApproachId].mCurbIsPresent;
			}

			set
			{
				if (HCM2010Bicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM2010Bicycle.mBicycleLanes[ApproachId].mCurbIsPresent = value;
					}
					NotifyPropertyChanged();
				}
			}
		}

		public bool OnStreetParking
		{
			get
			{
				if (HCM2010Bicycle == null)
				{
					return false;
				}

				return HCM2010Bicycle.mBicycleLanes[ApproachId].mOnStreetParking;
			}

			set
			{
				if (HCM2010Bicycle != null)
				{
					if (CheckAllowedForLightStatus())
					{
						HCM2010Bicycle.mBicycleLanes[ApproachId].mOnStreetParking = value;
					}
					NotifyPropertyChanged();
				}
			}
		}

		public int BicycleLaneCapacity
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLaneCapacity;
				}

				return 0;
			}
			set
			{

			}
		}

		public float BicycleDelay
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleDelay;
				}

				return 0;
			}

			set
			{

			}
		}

		public string BicycleCompliance
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleCompliance;
				}

				return string.Empty;
			}

			set
			{

			}
		}

		public string BicycleLOS
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLOS;
				}

				return string.Empty;
			}

			set
			{

			}
		}

		public float BicycleLOSScore
		{
			get
			{
				if (HCM2010Bicycle != null)
				{
					return HCM2010Bicycle.mBicycleLanes[ApproachId].mBicycleLOSScore;
				}

				return 0;
			}

			set
			{

			}
		}
		#endregion

		#region HCM2010 bicycle

		/// <summary>
		/// Inverts NetworkUnitUnit.NotAllowedForLightStatus. Every setter that writes uses this as
		/// its only permission gate.
		/// </summary>
		public bool CheckAllowedForLightStatus()
		{
			return !SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightStatus();
		}

		#endregion

		/// <summary>
		/// This view model refreshes no combo values.
		/// </summary>
		public override void UpdateAllDynamicComboValues()
		{
		}
	}

	public class HCM2010BicycleFormUnit
	{
		/// <summary>
		/// No constant names index 4, so the numbering skips from cross-street width at 3 to
		/// through-lane width at 5.
		/// </summary>
		public const int RowCrossStreetWidthIndex = 3;
		public const int RowThroughLaneWidthIndex = 5;
		public const int RowBicycleLaneWidthIndex = 6;
		public const int RowPavedShoulderWidthIndex = 7;
	}
}
