/*
 * Shows one approach's pedestrian crossing inputs and results from the two-way-stop analysis on a
 * property form, with IntersectionLaneId choosing which row a property serves. A value of 1 is the
 * approach row, with median, crosswalk marking, beacon, K factor, delay and LOS. Below 1 is the
 * main crosswalk, and above 1 is the additional crosswalk, which shows values only when a median
 * is present. Getters return an empty string, 0 or false outside their row; setters write through
 * Approach methods only when CheckAllowedForLightStatus allows it, then notify. Result fields come
 * from approachScenario and are refreshed by UpdateHCMCalcs.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using System;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thTWSCPedPresenter : PropFormPresenter
	{
		public HCM7th_InStructPtrTWSC HCMInPtrTWSC = new HCM7th_InStructPtrTWSC();

		public HCM7thTWSCPedPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
		{
		}

		/// <summary>
		/// Row selector: 1 is the approach row, 0 or any negative value is the main crosswalk, and
		/// 2 or more is the additional crosswalk, for example 0 for main and 2 for additional.
		/// </summary>
		public int IntersectionLaneId { get; set; }

		/// <summary>
		/// Shows Yes or No only on row 1; the setter ignores input, so the median flag cannot be
		/// changed here.
		/// </summary>
		public string ApprMedianPresent
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					if (Approach.approachScenario.bHCM7thTWSCMedianPresent == false)
					{
						return CommonConstants.STRING_NO;
					}
					else
					{
						return CommonConstants.STRING_YES;
					}
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{

			}
		}

		/// <summary>
		/// The getter answers only on row 1, but the setter checks only the approach and the light
		/// status, not the row.
		/// </summary>
		public bool CWMarked
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CW_MARKED);
				}
				else
				{
					return false;
				}
			}
			set
			{
				if (Approach != null && CheckAllowedForLightStatus())
				{
					Approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CW_MARKED, value);
					NotifyPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// Same row and setter checks as CWMarked, applied to the beacon approach flag.
		/// </summary>
		public bool CWRRFBeacon
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CW_RRFB);
				}
				else
				{
					return false;
				}
			}
			set
			{
				if (Approach != null && CheckAllowedForLightStatus())
				{
					Approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CW_RRFB, value);
					NotifyPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// True when KFactor differs from the default constant, and also on any row other than 1 or
		/// with no approach, because the default test is then skipped.
		/// </summary>
		public bool KFactor_Flag
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1 && KFactor == CommonConstants.HCM7th_DEFAULT_KFACTOR)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			set
			{
				// The assigned value is ignored: any assignment resets KFactor to the default, but
				// only when the flag currently reads true, so a value already at the default is
				// not rewritten.
				if (Approach != null && IntersectionLaneId == 1 && CheckAllowedForLightStatus() && (KFactor_Flag == true))
				{
					KFactor = CommonConstants.HCM7th_DEFAULT_KFACTOR;
					NotifyPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// Reads 0 off row 1; writes go through Approach and need row 1 and the light status to be
		/// allowed.
		/// </summary>
		public float KFactor
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Approach.GetHCM7thTWSCKFactor();
				}
				else
				{
					return 0;
				}
			}
			set
			{
				if (Approach != null && IntersectionLaneId == 1 && CheckAllowedForLightStatus())
				{
					Approach.SetHCM7thTWSCKFactor(value);
					NotifyPropertyChanged("");
				}
			}
		}

		/* crosswalk length flag: true if the crosswalk length differs from its default value;
         * setting it resets the length to the default
         */
		public bool CrosswalkLength_Flag
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					// The getter also writes the user-changed flag: it compares the current length
					// (argument false) with the length from argument true and stores whether they
					// differ before returning that flag.
					if (IntersectionLaneId < 1) // main
					{
						if (CWLength == Approach.GetHCM7thTWSCMainCrossWalkLength(true))
						{
							Approach.approachScenario.bHCM7thTWSCMainCrossWalkLengthUserChanged = false;
						}
						else
						{
							Approach.approachScenario.bHCM7thTWSCMainCrossWalkLengthUserChanged = true;
						}
						return Approach.approachScenario.bHCM7thTWSCMainCrossWalkLengthUserChanged;
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true)) // additional
					{
						if (CWLength == Approach.GetHCM7thTWSCAdditionalCrossWalkLength(true))
						{
							Approach.approachScenario.bHCM7thTWSCAdditionalCrossWalkLengthUserChanged = false;
						}
						else
						{
							Approach.approachScenario.bHCM7thTWSCAdditionalCrossWalkLengthUserChanged = true;
						}
						return Approach.approachScenario.bHCM7thTWSCAdditionalCrossWalkLengthUserChanged;
					}
				}
				return false;
			}
			set
			{
				// The assigned value is ignored; the reset, a call with 0 and true, happens only
				// when the flag currently reads true, and that check first refreshes the stored
				// user-changed flag.
				if (CheckAllowedForLightStatus() && (CrosswalkLength_Flag == true))
				{
					if (Approach != null)
					{
						if (IntersectionLaneId != 1)
						{
							if (IntersectionLaneId < 1) // main
							{
								Approach.SetHCM7thTWSCMainCrossWalkLength(0, true);
								NotifyPropertyChanged("");
							}
							else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
							{
								Approach.SetHCM7thTWSCAdditionalCrossWalkLength(0, true);
								NotifyPropertyChanged("");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Main rows read the main crosswalk length; additional rows need a median; every other
		/// case, including row 1, reads 0.
		/// </summary>
		public int CWLength
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Approach.GetHCM7thTWSCMainCrossWalkLength(false);
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Approach.GetHCM7thTWSCAdditionalCrossWalkLength(false);
					}
				}
				return 0;
			}
			set
			{
				if (Approach != null && IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (IntersectionLaneId < 1) // main
					{
						// The int value is cast to short, so a value outside the short range does
						// not survive intact; in an unchecked context 40000 becomes -25536.
						Approach.SetHCM7thTWSCMainCrossWalkLength((short)value, false);
						NotifyPropertyChanged("");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						Approach.SetHCM7thTWSCAdditionalCrossWalkLength((short)value, false);
						NotifyPropertyChanged("");
					}
				}
			}
		}

		/// <summary>
		/// Lane and volume counts are shown as text and are read-only, because their setters do
		/// nothing.
		/// </summary>
		public string CWLanes
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Approach.approachScenario.iHCM7thTWSCMainCrosswalkThroughLanesCrossed.ToString();
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Approach.approachScenario.iHCM7thTWSCAdditionalCrosswalkThroughLanesCrossed.ToString();
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string CWVehVol
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Approach.approachScenario.iHCM7thTWSCMainCrosswalkVehicularVolumeCrossed.ToString();
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Approach.approachScenario.iHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed.ToString();
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Yield rate, platooning and pedestrian volume follow the same main/additional split for
		/// reads and writes, and each write notifies only when a branch matched.
		/// </summary>
		public short CWYieldRate
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Approach.approachScenario.iHCM7thTWSCMainYieldRate;
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Approach.approachScenario.iHCM7thTWSCAdditionalYieldRate;
					}
				}
				return 0;
			}
			set
			{
				if (Approach != null && IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (IntersectionLaneId < 1) // main
					{
						Approach.SetHCM7thTWSCMainYieldRate(value);
						NotifyPropertyChanged("");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						Approach.SetHCM7thTWSCAdditionalYieldRate(value);
						NotifyPropertyChanged("");
					}
				}
			}
		}

		public bool CWPedPlatooning
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						if (Approach.approachScenario.bHCM7thTWSCMainPedestrianPlatooning == true)
						{
							return true;
						}
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						if (Approach.approachScenario.bHCM7thTWSCAdditionalPedestrianPlatooning == true)
						{
							return true;
						}
					}
				}
				return false;
			}
			set
			{
				if (Approach != null && IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (IntersectionLaneId < 1) // main
					{
						Approach.SetHCM7thTWSCMainPedestrianPlatooning(value);
						NotifyPropertyChanged("");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						Approach.SetHCM7thTWSCAdditionalPedestrianPlatooning(value);
						NotifyPropertyChanged("");
					}
				}
			}
		}

		public short CWPedVol
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Approach.approachScenario.iHCM7thTWSCMainPedestrianVolume;
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Approach.approachScenario.iHCM7thTWSCAdditionalPedestrianVolume;
					}
				}
				return 0;
			}
			set
			{
				if (Approach != null && IntersectionLaneId != 1 && CheckAllowedForLightStatus())
				{
					if (IntersectionLaneId < 1) // main
					{
						Approach.SetHCM7thTWSCMainPedestrianVolume(value);
						NotifyPropertyChanged("");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						Approach.SetHCM7thTWSCAdditionalPedestrianVolume(value);
						NotifyPropertyChanged("");
					}
				}
			}
		}

		/// <summary>
		/// Rounds half away from zero to two places, then formats with two decimals, so 3.125 shows
		/// as "3.13" and 3 shows as "3.00"; main rows read the main field and additional rows need
		/// a median.
		/// </summary>
		public string CWGroupCritHdwy
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Math.Round((Approach.approachScenario.fHCM7thTWSCMainGroupCriticalHeadway), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Math.Round((Approach.approachScenario.fHCM7thTWSCAdditionalGroupCriticalHeadway), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Critical headway, blocked-lane probability, gap delay, delayed-crossing probability and
		/// average delay all use this same two-decimal display and row split, and all are
		/// read-only.
		/// </summary>
		public string CWCritHdwy
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCMainCriticalHeadway), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCAdditionalCriticalHeadway), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string CWProbBlockedLane
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCMainProbBlockedLane), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCAdditionalProbBlockedLane), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string CWDelayForAdqGap
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCMainDelayForAdqGap), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCAdditionalDelayForAdqGap), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string CWProbDelayedCrossing
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCMainProbDelayedCrossing), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCAdditionalProbDelayedCrossing), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string CWAvgPedDelay
		{
			get
			{
				if (Approach != null && IntersectionLaneId != 1)
				{
					if (IntersectionLaneId < 1)
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCMainAvgPedDelay), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
					else if ((IntersectionLaneId > 1) && (Approach.approachScenario.bHCM7thTWSCMedianPresent == true))
					{
						return Math.Round((Approach.approachScenario.iHCM7thTWSCAdditionalAvgPedDelay), 2, MidpointRounding.AwayFromZero).ToString("F2");
					}
				}
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Approach-level results appear only on row 1; on any other row they are an empty string.
		/// </summary>
		public string ApprTotalDelay
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Math.Round((Approach.approachScenario.dHCM7thTWSCPedApproachDelay), 2, MidpointRounding.AwayFromZero).ToString("F2");
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string ApprLOS
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Approach.approachScenario.strHCM7thTWSCPedApproachLOS;
				}
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Rounds to three places instead of two, so 0.0625 shows as "0.063".
		/// </summary>
		public string AvgProbDissPeds
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Math.Round((Approach.approachScenario.fHCM7thTWSCAvgPropDissPeds), 3, MidpointRounding.AwayFromZero).ToString("F3");
				}
				return string.Empty;
			}
			set
			{

			}
		}

		public string PedCrossingLOS
		{
			get
			{
				if (Approach != null && IntersectionLaneId == 1)
				{
					return Approach.approachScenario.strHCM7thTWSCPedCrossingLOS;
				}
				return string.Empty;
			}
			set
			{

			}
		}

		/// <summary>
		/// Every guarded setter calls this, so edits are refused whenever NetworkUnitUnit reports
		/// the light status as not allowed.
		/// </summary>
		public bool CheckAllowedForLightStatus()
		{
			return !NetworkUnitUnit.NotAllowedForLightStatus();
		}

		public override void UpdateAllDynamicComboValues()
		{
			// no comboboxes here
		}

		/// <summary>
		/// Runs the pedestrian analysis on the node, which refreshes the approachScenario fields
		/// that the result getters read; it does nothing without a node.
		/// </summary>
		public void UpdateHCMCalcs()
		{
			if (Node != null)
			{
				Node.PerformHCM7th_TWSC_PedestrianAnalysis();
			}
		}

	}
}
