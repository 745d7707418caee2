/*
 * Presenter for one row of the TWSC pedestrian grid on an approach, with the row chosen by
 * IntersectionLaneId. Row 1 shows approach-level values: median present, total pedestrian delay
 * and LOS. Rows below 1 map to the approach's main crosswalk fields. Rows above 1 map to the
 * additional crosswalk fields, but only when a median is present. In every other case a property
 * gives its default (0, false or an empty string) and its setter does nothing. Each setter that
 * stores anything first checks CheckAllowedForLightStatus and raises a property-changed
 * notification after writing.
 */
using System;

using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;



namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thTWSCPedPresenter : PropFormPresenter
	{

		public HCM6th_InStructPtrTWSC HCMInPtrTWSC = new HCM6th_InStructPtrTWSC();

		public HCM6thTWSCPedPresenter(IInvokeNotifyPropertyChanged parent) : base(parent) {}

		/// <summary>
		/// Set by the caller before binding. Every property below picks the approach level, the
		/// main crosswalk or the additional crosswalk from this value.
		/// </summary>
		public int IntersectionLaneId { get; set; }

		/// <summary>
		/// Gives the yes or no constant only for row 1 and an empty string for crosswalk rows.
		/// Writes are discarded.
		/// </summary>
		public string ApprMedianPresent
		{
			get
			{
				if ((this.Approach != null) && (this.IntersectionLaneId == 1))
				{
					if (!this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return CommonConstants.STRING_NO;
					}
					return CommonConstants.STRING_YES;
				}
				else
				{
					return string.Empty;
				}
			}

			set {}
		}

		/// <summary>
		/// The getter has a side effect. It compares CWLength, read with false, to the length
		/// returned with true, and stores whether the two differ in the approach's UserChanged
		/// flag. For example, if the false call returns 40 and the true call returns 36, the flag
		/// becomes true.
		/// </summary>
		public bool CrosswalkLength_Flag
		{
			get 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						if (this.CWLength == this.Approach.GetHCM6thTWSCMainCrossWalkLength(true))
						{
							this.Approach.approachScenario.bHCM6thTWSCMainCrossWalkLengthUserChanged = false;
						}
						else
						{
							this.Approach.approachScenario.bHCM6thTWSCMainCrossWalkLengthUserChanged = true;
						}
						return Approach.approachScenario.bHCM6thTWSCMainCrossWalkLengthUserChanged;
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						if (this.CWLength == this.Approach.GetHCM6thTWSCAdditionalCrossWalkLength(true))
						{
							this.Approach.approachScenario.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged = false;
						}
						else
						{
							this.Approach.approachScenario.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged = true;
						}
						return Approach.approachScenario.bHCM6thTWSCAdditionalCrossWalkLengthUserChanged;
					}
				}
				return false;
			}
			// The assigned value is ignored. If the flag currently reads true, the length is reset
			// by passing 0 with true to the setter. If the flag reads false, nothing changes.
			set 
			{
				if (this.CheckAllowedForLightStatus() && this.CrosswalkLength_Flag && this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						this.Approach.SetHCM6thTWSCMainCrossWalkLength(0, true);
						this.NotifyPropertyChanged("");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						this.Approach.SetHCM6thTWSCAdditionalCrossWalkLength(0, true);
						this.NotifyPropertyChanged("");
					}
				}
			}
		}

		public int CWLength
		{
			get 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return this.Approach.GetHCM6thTWSCMainCrossWalkLength(false);
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Approach.GetHCM6thTWSCAdditionalCrossWalkLength(false);
					}
				}
				return 0;
			}
			// The value is narrowed to short before it is stored. Row 1, and rows above 1 without
			// a median, ignore the write.
			set 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (this.IntersectionLaneId < 1)
					{
						this.Approach.SetHCM6thTWSCMainCrossWalkLength((short)value, false);
						this.NotifyPropertyChanged("");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						this.Approach.SetHCM6thTWSCAdditionalCrossWalkLength((short)value, false);
						this.NotifyPropertyChanged("");
					}
				}
			}
		}

		/// <summary>
		/// Read-only counts turned into strings. An empty string leaves the cell blank for row 1
		/// and for additional rows without a median.
		/// </summary>
		public string CWLanes
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return this.Approach.approachScenario.iHCM6thTWSCMainCrosswalkThroughLanesCrossed.ToString();
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return this.Approach.approachScenario.iHCM6thTWSCAdditionalCrosswalkThroughLanesCrossed.ToString();
					}
				}
				return string.Empty;
			}

			set {}
		}

		public string CWVehVol
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return this.Approach.approachScenario.iHCM6thTWSCMainCrosswalkVehicularVolumeCrossed.ToString();
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return this.Approach.approachScenario.iHCM6thTWSCAdditionalCrosswalkVehicularVolumeCrossed.ToString();
					}
				}
				return string.Empty;
			}

			set {}
		}
		
		public short CWYieldRate
		{
			get 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return this.Approach.approachScenario.iHCM6thTWSCMainYieldRate;
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return this.Approach.approachScenario.iHCM6thTWSCAdditionalYieldRate;
					}
				}
				return 0;
			}
			set 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (this.IntersectionLaneId < 1)
					{
						this.Approach.SetHCM6thTWSCMainYieldRate(value);
						this.NotifyPropertyChanged("");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						this.Approach.SetHCM6thTWSCAdditionalYieldRate(value);
						this.NotifyPropertyChanged("");
					}
				}
			}
		}


		/// <summary>
		/// Returns true only when the chosen crosswalk's platooning flag is set. Row 1 always gives
		/// false.
		/// </summary>
		public bool CWPedPlatooning
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						if (this.Approach.approachScenario.bHCM6thTWSCMainPedestrianPlatooning)
						{
							return true;
						}
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						if (this.Approach.approachScenario.bHCM6thTWSCAdditionalPedestrianPlatooning)
						{
							return true;
						}
					}
				}
				return false;
			}
			set 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (this.IntersectionLaneId < 1)
					{
						this.Approach.SetHCM6thTWSCMainPedestrianPlatooning(value);
						this.NotifyPropertyChanged("");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						this.Approach.SetHCM6thTWSCAdditionalPedestrianPlatooning(value);
						this.NotifyPropertyChanged("");
					}
				}
			}
		}

		public short CWPedVol
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return this.Approach.approachScenario.iHCM6thTWSCMainPedestrianVolume;
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return this.Approach.approachScenario.iHCM6thTWSCAdditionalPedestrianVolume;
					}
				}
				return 0;
			}
			set
			{
				if (this.Approach != null && this.IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (this.IntersectionLaneId < 1)
					{
						this.Approach.SetHCM6thTWSCMainPedestrianVolume(value);
						this.NotifyPropertyChanged("");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						this.Approach.SetHCM6thTWSCAdditionalPedestrianVolume(value);
						this.NotifyPropertyChanged("");
					}
				}
			}
		}

		public string CWGroupCritHdwy
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						// Rounds to two places with midpoint values going away from zero, then
						// formats with exactly two decimals. For example, 0.125 becomes "0.13" and
						// 5.5 becomes "5.50". The same pattern is used by every result field
						// below.
						return Math.Round(this.Approach.approachScenario.fHCM6thTWSCMainGroupCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Math.Round(this.Approach.approachScenario.fHCM6thTWSCAdditionalGroupCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}

			set {}
		}

		public string CWCritHdwy
		{
			get 
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCMainCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCAdditionalCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}

			set {}
		}

		public string CWProbBlockedLane
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCMainProbBlockedLane, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCAdditionalProbBlockedLane, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}

			set {}
		}

		public string CWDelayForAdqGap
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCMainDelayForAdqGap, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCAdditionalDelayForAdqGap, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}

			set {}
		}

		public string CWProbDelayedCrossing
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCMainProbDelayedCrossing, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCAdditionalProbDelayedCrossing, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}

			set {}
		}

		public string CWAvgPedDelay
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId != 1)
				{
					if (this.IntersectionLaneId < 1)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCMainAvgPedDelay, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if (this.IntersectionLaneId > 1 && this.Approach.approachScenario.bHCM6thTWSCMedianPresent)
					{
						return Math.Round(this.Approach.approachScenario.iHCM6thTWSCAdditionalAvgPedDelay, 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}

			set {}
		}

		/// <summary>
		/// Approach-level delay, filled in only for row 1. Crosswalk rows return an empty string.
		/// </summary>
		public string ApprTotalDelay
		{
			get 
			{
				if (this.Approach != null && this.IntersectionLaneId == 1)
				{
					return Math.Round(this.Approach.approachScenario.dHCM6thTWSCPedApproachDelay, 2, MidpointRounding.AwayFromZero).ToString("F2");
				}
				return string.Empty;
			}
			set {}
		}

		/// <summary>
		/// Returns the stored LOS text unchanged for row 1 and an empty string for other rows.
		/// </summary>
		public string ApprLOS
		{
			get
			{
				if (this.Approach != null && this.IntersectionLaneId == 1)
				{
					return this.Approach.approachScenario.strHCM6thTWSCPedApproachLOS;
				}
				return string.Empty;
			}

			set { }
		}

		/// <summary>
		/// Inverts NetworkUnitUnit.NotAllowedForLightStatus. Every setter above that writes to the
		/// approach requires this to be true.
		/// </summary>
		public bool CheckAllowedForLightStatus()
		{
			return !NetworkUnitUnit.NotAllowedForLightStatus();
		}

		/// <summary>
		/// Overrides the base with an empty body, so no combo values are refreshed for this form.
		/// </summary>
		public override void UpdateAllDynamicComboValues()
		{

		}

		/// <summary>
		/// Leaves the pedestrian analysis to the node. The results it stores in the approach
		/// scenario are what the crosswalk and approach getters above read back.
		/// </summary>
		public void UpdateHCMCalcs()
		{
			if (this.Node != null)
			{
				this.Node.PerformHCM6th_TWSC_PedestrianAnalysis();
			}
		}

	}


}
