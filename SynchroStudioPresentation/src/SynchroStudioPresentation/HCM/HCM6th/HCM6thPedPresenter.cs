/*
 * Presents one approach's pedestrian crosswalk and corner values from an HCM6th_SignalPed model
 * for a property form. The crosswalk properties index mCrosswalks by the inherited ApproachId.
 * When HCM6thPed is null, getters fall back to 0, an Overridable with mDataAndFlag 0, or an empty
 * string. Setters that write first pass CheckAllowedForLightStatus, store the value and call
 * NotifyPropertyChanged with an empty name. Results such as delay, score and LOS have empty
 * setters and are refilled by UpdateHCMCalcs through CalculateHCMPed.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thPedPresenter : PropFormPresenter
	{
		public HCM6thPedPresenter(IInvokeNotifyPropertyChanged parent)
			: base(parent)
		{
		}

		/// <summary>
		/// Must be assigned before the form is useful; while it is null every crosswalk getter
		/// returns its default and every setter leaves data alone.
		/// </summary>
		public HCM6th_SignalPed HCM6thPed { get; set; }

		/// <summary>
		/// Yields null when the current Node is not a SynSignal, because of the as cast.
		/// </summary>
		public SynSignal SignalNode
		{
			get
			{
				return Node as SynSignal;
			}
		}

		public Overridable CrosswalkLength
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkLength;
				}

				// Without a model, a new Overridable with mDataAndFlag 0 is returned, so the
				// caller gets an object rather than null.
				var retCrosswalkLength = new Overridable();
				retCrosswalkLength.mDataAndFlag = 0;
				return retCrosswalkLength;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					// Computed before the branch but only used for positive input.
					float lValue = GrapHelpUnitUnit.OverridableToInt(value);
					// The reset code writes the link's stop bar length into the node's approach
					// scenario and clears the user-changed flag; the getter above reads the
					// model's crosswalk instead.
					if (value.mDataAndFlag == SynConstants.SET_VALUE_TO_DEFAULT)
					{
						//reset to default
						Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet =
							Node.geometry.GetLink(ApproachId).GetStopBarLength();
						Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthChangedByUser = false;
						NotifyPropertyChanged("");
					}
					else
					{
						// Zero or negative values other than the reset code are ignored. A
						// positive value is written only when it differs from the stored width, so
						// re-entering the same number neither sets the user flag nor notifies.
						if (value.mDataAndFlag > 0)
						{
							if (Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet != lValue)
							{
								Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet = lValue;
								Node.mApproachs[ApproachId].approachScenario.mHCM6thCrosswalkWidthChangedByUser = true;
								NotifyPropertyChanged("");
							}
						}
					}
				}
			}
		}

		public int CrosswalkWidth
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkWidth;
				}

				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mCrosswalkWidth = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public Overridable CrossedLanes
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mCrossVehLanesNumber;
				}

				var retCrossedLanes = new Overridable();
				retCrossedLanes.mDataAndFlag = 0;
				return retCrossedLanes;
			}
			// The empty setter discards edits, so the form can only show this value.
			set
			{
			}
		}

		public int RTIslands
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mRTIslandsNumber;
				}

				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mRTIslandsNumber = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int ControlType
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkControlType;
				}

				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mCrosswalkControlType = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int Phase
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mCrosswalkPhase;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					// Writing 0 asks for a computed phase: CalculateCrosswalkPhase derives it from
					// the node as CoreSignal and this approach. Any other number is stored as
					// given.
					if (value == 0)
					{
						HCM6thPed.mCrosswalks[ApproachId].mCrosswalkPhase =
							HCM6thPed.CalculateCrosswalkPhase(Node as CoreSignal, ApproachId);
					}
					else
					{
						HCM6thPed.mCrosswalks[ApproachId].mCrosswalkPhase = value;
					}

					NotifyPropertyChanged("");
				}
			}
		}

		public int EffectiveWalk
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mEffectiveWalkTime;
				}
				return 0;
			}
			set
			{
			}
		}

		public int CrosswalkCirculationArea
		{
			get
			{
				if (HCM6thPed != null)
				{
					// Scaled by 10 and rounded half away from zero: an area of 12.25 becomes 122.5
					// and then 123.
					return (int)Math.Round(System.Convert.ToDouble(10 * HCM6thPed.mCrosswalks[ApproachId]
						.mPedCirculationArea),
						MidpointRounding.AwayFromZero);
				}

				return 0;
			}
			set
			{
			}
		}

		public string CrosswalkCirculationCode
		{
			get
			{
				if (HCM6thPed != null)
				{
					return Convert.ToString(HCM6thPed.mCrosswalks[ApproachId].mPedCirculationAreaCode);
				}

				return string.Empty;
			}
			set
			{
			}
		}

		public int PedestrianDelay
		{
			get
			{
				if (HCM6thPed != null)
				{
					// Same tenths scaling as the circulation area: a delay of 4.25 gives 42.5,
					// which rounds to 43.
					return (int)Math.Round(System.Convert.ToDouble(10 * HCM6thPed.mCrosswalks[ApproachId]
						.mPedestrianDelay),
						MidpointRounding.AwayFromZero);
				}
				return 0;
			}
			set
			{
			}
		}

		public string PedestrianComplianceCode
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mPedestrianComplianceCode;
				}

				return string.Empty;
			}
			set
			{
			}
		}

		public int PedestrianCrosswalkScore
		{
			get
			{
				if (HCM6thPed != null)
				{
					// Scaled by 100 rather than 10: a score of 2.125 gives 212.5, which rounds to
					// 213.
					return (int)Math.Round(System.Convert.ToDouble(100 * HCM6thPed.mCrosswalks[ApproachId]
						.mPedestrianCrosswalkScore),
						MidpointRounding.AwayFromZero);
				}
				return 0;
			}
			set
			{
			}
		}

		public string PedestrianCrosswalkLOS
		{
			get
			{
				if (HCM6thPed != null)
				{
					return Convert.ToString(HCM6thPed.mCrosswalks[ApproachId].mPedestrianCrosswalkLOS);
				}
				return string.Empty;
			}
			set
			{
			}
		}

		public int LeftCornerOutPedVolume
		{
			get
			{
				if (HCM6thPed != null)
				{
					// Waiting area index 0 is used for the left corner here;
					// RightCornerOutPedVolume uses index 1.
					return HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[0].mLeavingPedFlow = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int RightCornerSizeA
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					// Each change to size A, size B or radius rebuilds mCornerArea from
					// CalculateCrosswalkRightCornerArea. This overwrites whatever area was stored,
					// including one entered through RightCornerArea.
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeA = value;
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea =
						GrapHelpUnitUnit.IntToOverridable(
							HCM6thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
					NotifyPropertyChanged("");
				}
			}
		}

		public int RightCornerSizeB
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerSizeB = value;
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea =
						GrapHelpUnitUnit.IntToOverridable(
							HCM6thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
					NotifyPropertyChanged("");
				}
			}
		}

		public int RightCornerR
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerRadius = value;
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea =
						GrapHelpUnitUnit.IntToOverridable(
							HCM6thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
					NotifyPropertyChanged("");
				}
			}
		}

		public Overridable RightCornerArea
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea;
				}

				var retRightCornerArea = new Overridable();
				retRightCornerArea.mDataAndFlag = 0;
				return retRightCornerArea;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					// Zero or below restores the calculated area. A positive value is kept as an
					// override through OverrideData.
					if (value.mDataAndFlag <= 0)
					{
						HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea =
							GrapHelpUnitUnit.IntToOverridable(
								HCM6thPed.CalculateCrosswalkRightCornerArea(Node, ApproachId));
					}
					else
					{
						HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mCornerArea =
							GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
					}

					NotifyPropertyChanged("");
				}
			}
		}

		public int RightCornerOutPedVolume
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mWaitingAreas[1].mLeavingPedFlow = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int RightCornerSidewalkVolume
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value.mSidewalkPedFlow = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int WalkExitPermLTurnVehFlow
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermLTurnVehFlow = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int WalkExitPermRTurnVehFlow
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mWalkExitPermRTurnVehFlow = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int WalkEnterRTORVehFlow
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow;
				}
				return 0;
			}
			set
			{
				if (HCM6thPed != null && CheckAllowedForLightStatus())
				{
					HCM6thPed.mCrosswalks[ApproachId].mWalkEnterRTORVehFlow = value;
					NotifyPropertyChanged("");
				}
			}
		}

		public int RightCornerAreaPerPed
		{
			get
			{
				if (HCM6thPed != null)
				{
					// Metric networks round the per-pedestrian area directly, while others scale
					// it by 10 first. For example, 2.5 gives 3 in metric and 25 otherwise.
					if (Network.mIsMetric)
					{
						return (int)Math.Round(System.Convert.ToDouble(HCM6thPed.mCrosswalks[ApproachId]
							.mRightCorner.Value
							.mCornerCirculationAreaPerPed),
							MidpointRounding.AwayFromZero);
					}
					return (int)Math.Round(System.Convert.ToDouble(HCM6thPed.mCrosswalks[ApproachId]
						.mRightCorner.Value
						.mCornerCirculationAreaPerPed * 10),
						MidpointRounding.AwayFromZero);
				}
				return 0;
			}
			set
			{
			}
		}

		public string RightCornerQualityOfService
		{
			get
			{
				if (HCM6thPed != null)
				{
					return
						Convert.ToString(HCM6thPed.mCrosswalks[ApproachId].mRightCorner.Value
							.mCornerQualityOfService);
				}

				return string.Empty;
			}
			set
			{
			}
		}

		public Overridable Veh85thPercentileSpeed
		{
			get
			{
				if (HCM6thPed != null)
				{
					return HCM6thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed;
				}

				var retVeh85thPercentileSpeed = new Overridable();
				retVeh85thPercentileSpeed.mDataAndFlag = 0;
				return retVeh85thPercentileSpeed;
			}
			set
			{
				if (HCM6thPed != null)
				{
					if (CheckAllowedForLightStatus())
					{
						// Follows the same reset rule as RightCornerArea, except that the default
						// is the approach speed from the node's approach scenario.
						if (value.mDataAndFlag <= 0)
						{
							HCM6thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed =
								GrapHelpUnitUnit.IntToOverridable(
									Node.mApproachs[ApproachId].approachScenario.mApproachSpeed);
						}
						else
						{
							HCM6thPed.mCrosswalks[ApproachId].mVeh85thPercentileSpeed =
								GrapHelpUnitUnit.OverrideData(GrapHelpUnitUnit.OverridableToInt(value));
						}
					}

					// Runs whenever the model exists, even when the light-status check blocked the
					// write, so a refused edit still raises a change notification.
					NotifyPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// Every writing setter in this class gates on this result, which is the negation of
		/// NetworkUnitUnit.NotAllowedForLightStatus.
		/// </summary>
		public bool CheckAllowedForLightStatus()
		{
			var isForbidden = NetworkUnitUnit.NotAllowedForLightStatus();
			return !isForbidden;
		}

		/// <summary>
		/// This override leaves all combo values as they are.
		/// </summary>
		public override void UpdateAllDynamicComboValues()
		{
		}

		public void UpdateHCMCalcs()
		{
			// Runs only for a positive NodeId with a Node set, and only when the network's node
			// with that id is a CoreSignal. The calculation itself receives Node cast to
			// CoreSignal, not the looked-up instance.
			if (NodeId > 0 && Node != null)
			{
				var aCoreSignalNode = Network.NetNode(NodeId) as CoreSignal;
				if (aCoreSignalNode != null) HCM6thPed.CalculateHCMPed(Node as CoreSignal);
			}
		}
	}
}
