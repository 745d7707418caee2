/*
 * Converts a TCIntersection's approaches and lane groups into the HCM7th two-way-stop input
 * structure, runs HCM_TwoWayStopControl on it, copies the platoon blockage and headway results
 * back onto the lane-group scenarios, and formats results for display. Callers first run
 * InitializeIntersectionData, which clears the structure, fills it and returns a lane count, and
 * then pass that count to CallTwoWayStopDLL. Kept approaches go into packed slots of
 * approachesAtIntersection. Results are read from the major and minor approach slots, matched to
 * node approaches by the first two characters of their record names.
 * IsCurrentIntersectionTwoWayStop screens a node beforehand, and the PrefixSymbols methods turn
 * negative sentinel values in results into display symbols.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;

using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
	/// <summary>
	/// Holds only static helpers, and the instance constructor does nothing, so callers use the
	/// static methods directly.
	/// </summary>
	public class HCM7th_TWSCSupport
	{
		private delegate void CallTwoWayStopDLL_DoDebugDump(ref HCM7th_InStructPtrTWSC aInput);

		private delegate void CallTwoWayStopDLL_DoDebugDumpApproach(HCM7th_ApproachInformationT aInput);

		private delegate void CallTwoWayStopDLL_DoDebugDumpIntersectionInformation(HCM7thIntersectionInformationT aInput);

		private delegate void CallTwoWayStopDLL_DoDebugDumpMovement(HCM7th_MovementInformationT aInput);

		private delegate void CallTwoWayStopDLL_DoWriteToFile(string aToBeWritten, string aFileName = "DataDumpHCM7thTWSC.txt", bool aCreateNewFile = false);

		public HCM7th_TWSCSupport()
		{
		}

		/// <summary>
		///     This method should be called before calling HCM_TWSC DLL method to initialize the
		///     HCM7th_InStructPtrTWSC structure values.
		/// </summary>
		/// <param name="currentNode">
		///     The current TCNode that is selected.  If this selected node
		///     is not a valid intersection, then the return will be with invalid
		///     results for the supplied input parameters.
		/// </param>
		/// <param name="hcmInPtrTWSC">
		///     A HCM7th_InStructPtrTWSC structure struct that has been zeroed
		///     out with the begin new method.
		/// </param>
		/// <returns>
		///     A count of the number of lanes in the intersection.
		/// </returns>
		public static int InitializeIntersectionData(TCIntersection currentNode, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
		{
			// Index of the next packed approach slot; it counts only the approaches that are kept,
			// so it can be smaller than the approach index i.
			var currentApproachCount = 0;
			var currentMovementCount = 0;
			// Running total that is returned and then passed to CallTwoWayStopDLL, where zero or
			// less means the calculation is skipped.
			var laneCount = 0;
			CoordinationHCM7th interimCoordinationHCM7th = new CoordinationHCM7th();
			TCLaneGroup currentLaneGroup;
			String newValueForStringStructure;
			int sumOfLaneWidths;

			// A null node leaves hcmInPtrTWSC untouched and returns 0.
			if (null != currentNode)
			{
				// A null wrapper is replaced by a new one, and because the parameter is ref the
				// caller receives it.
				if (null == hcmInPtrTWSC)
				{
					hcmInPtrTWSC = new HCM7th_InStructPtrTWSC();
				}

				// Clearing first allocates fresh arrays for every approach and movement slot, so
				// nothing from an earlier node or run survives. The field writes below rely on
				// those arrays already existing.
				ClearCurrentData(ref hcmInPtrTWSC);
				hcmInPtrTWSC.Value.concernedIntersectionID = currentNode.mNodeId;
				hcmInPtrTWSC.Value.IntersectionInformation.nodeType = 3; // For Unsignalized node
				hcmInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod =
					GetLengthOfAnalysisPeriod(currentNode);
				hcmInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis =
					currentNode.nodeScenario.mHCMUseUpstreamSignal;
				// Vehicle length and pedestrian speed are read from the network as stored and
				// converted just below if the network is metric.
				hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = GetVehicleLength(currentNode);
				hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = GetPedSpeed(currentNode);
				hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection = -1; // -1 for dash

				if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
				{
					// In metric networks the stored vehicle length is divided by 10 before the
					// METER_TO_FEET conversion, while pedestrian speed is only multiplied, with no
					// division.
					hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength =
						(hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength / 10) *
						GrapHelpUnitUnit.METER_TO_FEET;
					hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed =
						hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed * GrapHelpUnitUnit.METER_TO_FEET;
				}

				// Approach slots 1 to 9 of mApproachs are scanned. Each label lookup uses i - 1
				// because APPROACH_WORLD_POINT_LABELS is zero-based.
				for (var i = 1; i <= 9; i++)
				{
					var numberOfLanesOnCurrentApproach = 0;

					if (null == currentNode.mApproachs[i])
					{
						continue;
					}

					// Free approaches count only through lanes and stop approaches count every
					// lane group, so a free approach without through lanes is dropped here even if
					// it has turning lanes.
					numberOfLanesOnCurrentApproach = GetNumberOfLanesOnCurrentApproach(currentNode.mApproachs[i]);

					if (0 >= numberOfLanesOnCurrentApproach)
					{
						continue;
					}

					// Currently, as a design decision we will only add approaches to the HCM_InStruct that have a lane count that is above zero.
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount].numberOfLanes =
						numberOfLanesOnCurrentApproach;
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
						.controlDelay_approach = -1; // -1 for dash
					// Copies the approach label into recordName, one sbyte per character. The
					// label must fit the five-element buffer allocated by
					// ClearCurrentApproachData, and the unused tail stays zero.
					// GetCorrespondingApproach later matches on the first two of these characters.
					Array.Copy(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1].ToCharArray()
							.Select(x => (sbyte) x).ToArray(),
						hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
							.recordName, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1].Length);
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount].median =
						GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[i].FMedianWidth);
					// The flag from DataIsOverridden is stored next to the median storage count,
					// so both the value and whether it was overridden go into the input.
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
						.flagDidUserOverrideNumberOfVehiclesInMedianStorage =
						GrapHelpUnitUnit.DataIsOverridden(currentNode.mApproachs[i].approachScenario
							.mHCM7thNumberOfVehiclesInMedianStorage);
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
							.numberOfVehiclesInMedianStorage =
						GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[i].approachScenario
							.mHCM7thNumberOfVehiclesInMedianStorage);

					if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
					{
						// A metric median width is divided by 10, converted with METER_TO_FEET and
						// rounded half away from zero to an int, so a stored 36 becomes 3.6 times
						// METER_TO_FEET, rounded.
						sumOfLaneWidths = hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
							currentApproachCount].median;
						hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
								.median =
							(int) Math.Round((sumOfLaneWidths / 10.0) * GrapHelpUnitUnit.METER_TO_FEET, 0,
								MidpointRounding.AwayFromZero);
					}

					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
						.twoWayLeftTurnLane = currentNode.mApproachs[i].TWLTL;
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount].pedVolume =
						currentNode.mApproachs[i].approachScenario.mPedVolumeCrossingLeg;
					// The unsignalized approach type is narrowed to a byte.
					// GetDataToBeDisplayedForCurrentLaneGroup later branches on this value being 0
					// or 1.
					hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount]
							.signControl =
						(byte) currentNode.mApproachs[i].approachScenario.mApproachUnsigType;

					// This is being called to pop the upstream signal parameters so that results can be displayed in the lists.
					CoordinationHCM7th interimInstance =
						new CoordinationHCM7th(ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
							currentApproachCount]);
					// The slot index passed is the packed index currentApproachCount, not the node
					// approach index i.
					interimInstance.PopulateUpstreamParametersForCurrentApproach(
						ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachCount],
						currentNode, currentApproachCount);

					// Movement slots restart at zero for each approach and are packed the same way
					// as approaches.
					currentMovementCount = 0;
					// Each lane-group direction is tried in enum order from U-turn to second right
					// turn, and the checks below decide which ones become movements.
					for (var j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_RIGHT_TURN_2; j++)
					{
						if (null == currentNode.mApproachs[i].lngrps[(int) j])
						{
							continue;
						}

						// A U-turn group with no lanes and no future volume is dropped here,
						// before the sharing check below could keep it.
						if (currentNode.mApproachs[i].lngrps[(int) j].mLaneGroupDirection == DirectionEnum.LN_U_TURN
						    && currentNode.mApproachs[i].lngrps[(int) j].mLaneGroupLanesNumber <= 0 &&
						    0 >= SynTIAIntegrationDMUnit.GetFutureVolume(currentNode.mApproachs[i].lngrps[(int) j]))
						{
							continue;
						}

						// Any other group is kept if it has lanes, has future volume, or
						// CurrentLaneGroupIsNotSharedByNeighbor returns true. For example, a
						// right-turn group with 0 lanes and 0 volume is still kept when its
						// nearest left neighbour has shared code 2 or 3.
						if (!(currentNode.mApproachs[i].lngrps[(int) j].mLaneGroupLanesNumber > 0
						      || SynTIAIntegrationDMUnit.GetFutureVolume(currentNode.mApproachs[i].lngrps[(int) j]) > 0
						      || CurrentLaneGroupIsNotSharedByNeighbor(currentNode, i, j)))
						{
							continue;
						}

						// Synchro stores estimated information for the right turn lane as a reduced lane group value for lane group 2, meaning we need 
						// to skip that Direction iteration.
						if (currentNode.mApproachs[i].lngrps[(int) j].mLaneGroupDirection == DirectionEnum.LN_RIGHT_TURN ||
						    currentNode.mApproachs[i].lngrps[(int) j].mLaneGroupDirection == DirectionEnum.LN_RIGHT_TURN_2)
						{
							// Both right-turn directions are dropped when the approach's right
							// channel is free, which also leaves them out of the movement count.
							if (currentNode.mApproachs[i].mRightChannelType == GrapHelpUnitUnit.RT_CHANNELIZED_FREE)
							{
								continue;
							}
						}

						// A ref local is needed because movements are struct elements of an array,
						// and writing to a copy would leave the input structure unchanged.
						ref HCM7th_MovementInformationT interimMovementInfo =
							ref hcmInPtrTWSC.Value.IntersectionInformation
								.approachesAtIntersection[currentApproachCount].movementsAtIntersection[
									currentMovementCount];
						currentLaneGroup = currentNode.mApproachs[i].lngrps[(int) j];
						// The movement record name is the approach label followed by the direction
						// string at j - 1, so the combined text must also fit the five-element
						// recordName.
						newValueForStringStructure = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1] +
						                             GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int) j - 1];
						Array.Copy(
							newValueForStringStructure.ToCharArray().Select(x => (sbyte) x).ToArray(),
							interimMovementInfo.recordName, newValueForStringStructure.Length);
						interimMovementInfo.numberOfLanes = currentLaneGroup.mLaneGroupLanesNumber;
						interimMovementInfo.volume =
							SynTIAIntegrationDMUnit.GetFutureVolume(currentNode.mApproachs[i].lngrps[(int) j]);
						// Pedestrian, peak hour factor, growth factor and heavy vehicle values
						// come from the lane group's scenario without conversion.
						interimMovementInfo.peds = currentLaneGroup.laneGroupScenario
							.mLaneGroupConflictPeds;
						interimMovementInfo.peakHourFactor = currentLaneGroup.laneGroupScenario.mPeakHourFactor;
						interimMovementInfo.growthFactor = currentLaneGroup.laneGroupScenario.growthFactor;
						interimMovementInfo.proportionOfHeavyVehicles = currentLaneGroup.laneGroupScenario.mHeavyVehicles;
						// sharedCode is a value from 0 to 3, as built by GetSharedCode.
						interimMovementInfo.sharedCode =
							GetSharedCode(currentNode, i, j);
						interimMovementInfo.width = currentLaneGroup
							.mLaneWidth;

						// Lane width is converted the same way as the median: divided by 10,
						// multiplied by METER_TO_FEET and rounded half away from zero.
						if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
						{
							interimMovementInfo.width =
								(int) Math.Round((interimMovementInfo.width / 10.0) * GrapHelpUnitUnit.METER_TO_FEET, 0,
									MidpointRounding.AwayFromZero);
						}

						// Storage length is sent only for directions whose storage type is left or
						// right, and only when that side has at least one storage lane. Otherwise
						// storage stays at the 0 set by ClearCurrentMovementData.
						var currentDirectionStorageType = currentNode.mApproachs[i].StorageType(currentLaneGroup.mLaneGroupDirection);
						if (currentDirectionStorageType == SIM_StorageType.STORAGE_LEFT || currentDirectionStorageType == SIM_StorageType.STORAGE_RIGHT)
						{
							SIM_LeftRightTypeEnum currentLeftRight;
							if (currentDirectionStorageType == SIM_StorageType.STORAGE_LEFT)
							{
								currentLeftRight = SIM_LeftRightTypeEnum.SIM_LEFT;
							}
							else
							{
								currentLeftRight = SIM_LeftRightTypeEnum.SIM_RIGHT;
							}
							// mFStorageLanes and mStorageLength are both indexed by the left or
							// right value chosen just above.
							if ((currentNode.mApproachs[i].mFStorageLanes[(int) currentLeftRight]) >= 1)
							{
								interimMovementInfo.storage =
									Convert.ToDouble(currentNode.mApproachs[i].mStorageLength[(int) currentLeftRight]);
							}
						}

						// Grade, right channel type and right radius are approach-level values
						// repeated on every movement of the approach. The radius is converted from
						// metric like the width.
						interimMovementInfo.grade = currentNode.mApproachs[i].mGrade;
						interimMovementInfo.rightChannelized = currentNode.mApproachs[i].mRightChannelType;
						interimMovementInfo.rightRadius =
							currentNode.mApproachs[i].RightRadius;

						if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
						{
							interimMovementInfo.rightRadius =
								(int) Math.Round((interimMovementInfo.rightRadius / 10.0) * GrapHelpUnitUnit.METER_TO_FEET, 0,
									MidpointRounding.AwayFromZero);
						}

						// This is the shared-lane percentage, or 0 when the group has no lanes or
						// is not shared with the main group.
						interimMovementInfo.trafficInSharedLane = GetTrafficInSharedLane(currentNode, i, j);
						interimMovementInfo.destinationNode = currentLaneGroup.mDestinationNodeId;
						interimMovementInfo.hasPropTimeBlockedBeenOverWritten =
							currentLaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue;

						// With a user override, the stored percent becomes a proportion, so 25
						// gives 0.25. Without one, -1 is sent, and UpdatePlatoonBlockageTimeValue
						// later writes the returned proportion back as a percent.
						if (interimMovementInfo.hasPropTimeBlockedBeenOverWritten)
						{
							interimMovementInfo.proportionTimeBlockedByPlatoon = GrapHelpUnitUnit.OverridableToInt(
								currentLaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio) / 100.0;
						}
						else
						{
							interimMovementInfo.proportionTimeBlockedByPlatoon = -1;
						}

						interimMovementInfo.isAllConflictingVolumeInPlatoon = false;
						// The destination label is looked up with mDestinationApproachId - 1, so
						// the destination approach id must be at least 1.
						newValueForStringStructure = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[
							currentLaneGroup.mDestinationApproachId - 1];
						Array.Copy(
							newValueForStringStructure.ToCharArray().Select(x => (sbyte) x).ToArray(),
							interimMovementInfo.destinationApproachRecordName,
							newValueForStringStructure.Length);
						// Each headway flag is always copied, but its value is copied only when
						// the flag is set, and otherwise stays 0 from the clear step.
						// UpdateHeadway later overwrites all four stored headways with the
						// calculated ones.
						interimMovementInfo.didUserChangeCriticalHeadway =
							currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway;

						if (currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway)
						{
							interimMovementInfo._criticalHeadway = currentLaneGroup.laneGroupScenario
								.mHCM7thTWSC_CriticalHeadway;
						}

						interimMovementInfo.didUserChangeCriticalHeadwayStage1 =
							currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1;

						if (currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1)
						{
							interimMovementInfo._criticalHeadway_stage1 = currentLaneGroup.laneGroupScenario
								.mHCM7thTWSC_CriticalHeadwayStage1;
						}

						interimMovementInfo.didUserChangeCriticalHeadwayStage2 =
							currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2;

						if (currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2)
						{
							interimMovementInfo._criticalHeadway_stage2 = currentLaneGroup.laneGroupScenario
								.mHCM7thTWSC_CriticalHeadwayStage2;
						}

						interimMovementInfo.didUserChangeFollowUpHeadway =
							currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway;

						if (currentLaneGroup.laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway)
						{
							interimMovementInfo._followUpHeadway = currentLaneGroup.laneGroupScenario
								.mHCM7thTWSC_FollowUpHeadway;
						}

						// Incremented only for kept groups, so it ends as the number of filled
						// movement slots, which must not exceed the eight allocated per approach.
						currentMovementCount++;
					}

					hcmInPtrTWSC.Value.IntersectionInformation
						.approachesAtIntersection[currentApproachCount].numberOfMovements = currentMovementCount;
					currentApproachCount++;
					laneCount +=
						currentNode.mApproachs[i]
							.ApproachLanesNumber(); // Doing this here ensures that not lanes are counted if Right turn channelized free, or if there is no storage on the lane and no volume
				}

				// numberOfApproaches is the count of packed slots filled, not the highest node
				// approach index.
				hcmInPtrTWSC.Value.IntersectionInformation.numberOfApproaches = currentApproachCount;
			}

			return laneCount;
		}

		/// <summary>
		/// Runs the calculation on an input already filled by InitializeIntersectionData, with that
		/// method's return passed as totalLaneCount. It returns -1 without calling anything when
		/// the count is zero or less; otherwise it returns the calculation's own result code.
		/// </summary>
		public static int CallTwoWayStopDLL(TCIntersection currentNode, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC,
			int totalLaneCount)
		{
			var result = -1;

			if (0 < totalLaneCount)
			{
				// The input is adjusted by doCheckForMajorApproachZeroVolumeAndIncreaseByOne
				// before the calculation, so HCM_TwoWayStopControl can see values that differ from
				// what InitializeIntersectionData wrote.
				HCM7thTWSCSupportUnit.doCheckForMajorApproachZeroVolumeAndIncreaseByOne(ref hcmInPtrTWSC);

				result = HCM7thTWSCSupportUnit.HCM_TwoWayStopControl(ref hcmInPtrTWSC.Value);

				// Based on the results of the HCM7th.dll perform these actions:
				if (0 == result || 2 == result)
				{
					UpdatePlatoonBlockageTimeValue(currentNode, ref hcmInPtrTWSC);
					UpdateHeadway(currentNode, ref hcmInPtrTWSC);
				}
			}

			return result;
		}

		/// <summary>
		/// Finds which major or minor result slot belongs to node approach index
		/// currentApproachIndex (1 to 9). It compares the first two label characters with each
		/// slot's recordName in the order major1, major2, minor1, minor2 and returns the first
		/// match. When none match, a new approach with a zeroed five-element recordName is
		/// returned, so callers read zeros instead.
		/// </summary>
		public static HCM7th_ApproachInformationT GetCorrespondingApproach(int currentApproachIndex,
			HCM7th_InStructPtrTWSC hcmInPtrTWSC)
		{
			HCM7th_ApproachInformationT correspondingApproach = new HCM7th_ApproachInformationT();
			correspondingApproach.recordName = new sbyte[5];
			if (IsCurrentApproachCorresponding(currentApproachIndex,
				hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1))
			{
				correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
			}
			else if (IsCurrentApproachCorresponding(currentApproachIndex,
				hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2))
			{
				correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
			}
			else if (IsCurrentApproachCorresponding(currentApproachIndex,
				hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1))
			{
				correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
			}
			else if (IsCurrentApproachCorresponding(currentApproachIndex,
				hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2))
			{
				correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
			}

			return correspondingApproach;
		}

		/// <summary>
		/// Returns one display string for a lane group. dataType 0 gives delay with one decimal, 1
		/// gives the LOS character and 2 gives the volume-to-capacity ratio with three decimals;
		/// any other dataType leaves N/A.
		/// </summary>
		public static String GetDataToBeDisplayedForCurrentLaneGroup(HCM7th_ApproachInformationT currentApproach,
			int currentLaneNumber, DirectionEnum currentDirection, int dataType, TCNode currentNode,
			int currentApproachId)
		{
			var result = "N/A";

			// With signControl 0 the value comes from the approach's left, thru or right movement,
			// whichever helper matches the direction first. If none matches, an empty string is
			// returned instead of N/A.
			if (currentApproach.signControl == 0)
			{
				if (HCM7thTWSCSupportUnit.IsCurrentLaneGroupLeftMovement(currentDirection, currentNode,
					currentApproachId))
				{
					if (dataType == 0)
					{
						result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
							currentApproach.movementLeft.delay_Movement, 1);
					}
					else if (dataType == 1)
					{
						result = currentApproach.movementLeft.LOS_Movement.ToString();
					}
					else if (dataType == 2)
					{
						result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
							currentApproach.movementLeft.volumeToCapacityRatio, 3);
					}
				}
				else if (HCM7thTWSCSupportUnit.IsCurrentLaneGroupThruMovement(currentDirection, currentNode,
					currentApproachId))
				{
					if (dataType == 0)
					{
						result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
							currentApproach.movementThru.delay_Movement, 1);
					}
					else if (dataType == 1)
					{
						result = currentApproach.movementThru.LOS_Movement.ToString();
					}
					else if (dataType == 2)
					{
						result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
							currentApproach.movementThru.volumeToCapacityRatio, 3);
					}
				}
				else if (HCM7thTWSCSupportUnit.IsCurrentLaneGroupRightMovement(currentDirection, currentNode,
					currentApproachId))
				{
					if (dataType == 0)
					{
						result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
							currentApproach.movementRight.delay_Movement, 1);
					}
					else if (dataType == 1)
					{
						result = currentApproach.movementRight.LOS_Movement.ToString();
					}
					else if (dataType == 2)
					{
						result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
							currentApproach.movementRight.volumeToCapacityRatio, 3);
					}
				}
				else
				{
					result = string.Empty;
				}
			}
			else if (currentApproach.signControl == 1)
			{
				if (dataType == 0)
				{
					result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
						currentApproach.delayMinorApproach_Lane[currentLaneNumber], 1);
				}
				else if (dataType == 1)
				{
					result = currentApproach.levelOfService_lane[currentLaneNumber].ToString();
				}
				else if (dataType == 2)
				{
					result = HCM7thTWSCSupportUnit.GetCurrentValueToDisplay(
						currentApproach.volumeToCapacityRatio[currentLaneNumber], 3);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns an empty string when the node passes every check, otherwise the message of the
		/// first failing check. The checks run in this order: node type, total approach count, free
		/// and stop counts, minor lane count, then the two geometry helpers.
		/// </summary>
		public static string IsCurrentIntersectionTwoWayStop(TCIntersection currentNode)
		{
			string interimStringResult = string.Empty;
			var minorApproachCount = 0;
			var majorApproachCount = 0;

			// Approaches are counted over slots 1 to 9 before the node type is tested. Only stop
			// and free types are counted, so approaches of any other type add to neither total.
			for (int interimCounter = 1; interimCounter <= 9; interimCounter++)
			{
				if (currentNode.mApproachs[interimCounter] != null)
				{
					if (currentNode.mApproachs[interimCounter].approachScenario.mApproachUnsigType ==
					    SIM_UnsigAproachType.UNSIGNAL_STOP)
					{
						minorApproachCount++;
					}

					if (currentNode.mApproachs[interimCounter].approachScenario.mApproachUnsigType ==
					    SIM_UnsigAproachType.UNSIGNAL_FREE)
					{
						majorApproachCount++;
					}
				}
			}

			if (!(currentNode is TCUnsig))
			{
				interimStringResult = "Intersection is not unsignalized.";
				return interimStringResult;
			}

			if (minorApproachCount + majorApproachCount > 4 || minorApproachCount + majorApproachCount < 1)
			{
				interimStringResult = "HCM 7th research does not support more than 4 approaches at the intersection.";
				return interimStringResult;
			}

			// Free and stop counts must each be 1 or 2. Two free with two stop passes, while one
			// free with three stop has a valid total of 4 but fails here.
			if (majorApproachCount == 0 || minorApproachCount == 0 || majorApproachCount > 2 ||
			    minorApproachCount > 2)
			{
				interimStringResult = "HCM 7th research does not support the number of Free / Stop approaches.";
				return interimStringResult;
			}

			// A stop approach fails when GetNumberOfLanesOnCurrentApproach sums more than three
			// lanes across its groups, for example 2 left + 1 thru + 1 right = 4.
			if (doesMinorApproachHaveMoreThanThreeLanes(currentNode))
			{
				interimStringResult = "HCM 7th research does not support more than three lanes on the minor street approach.";
				return interimStringResult;
			}

			if (doesMajorApproachHaveMoreThanThreeThruLanes(currentNode))
			{
				interimStringResult = "HCM research does not support more than three through lanes on major street approach.";
				return interimStringResult;
			}

			if (areTwoMinorApproachesOnTheSameSideOfMajorApproaches(currentNode))
			{
				interimStringResult =
					"HCM research does not support the intersection geometry. Minor approaches are expected on either side of major street.";
				return interimStringResult;
			}

			return interimStringResult;
		}

		/// <summary>
		/// Utility Method to display the * followed by actual value of the Capacity to be displayed on UI.
		/// Ref: Common Docs-> ResultsPresentationStyles.
		/// </summary>
		/// <param name="bAnyNotesApplicable">Flag to indicate whether notes are applicable.</param>
		/// <param name="cap">Value for Capacity</param>
		/// <param name="vol">Volume Value</param>
		/// <param name="isAllConflictingVolumeInPlatoon">Whether all conflicting volume in platoon for the current movement.</param>
		/// <returns>Prefixed Symbols for the Capacity to be displayed on UI.</returns>
		public static String PrefixSymbols_Capacity(ref bool bAnyNotesApplicable, double cap = 0.0, double vol = 0.0,
			bool isAllConflictingVolumeInPlatoon = false)
		{
			var prefix = string.Empty;

			// Sentinels are tested before the value is shown: -2 gives the volume-exceeds symbol
			// alone, -1 or 0 gives a dash, and any other negative gives the undefined symbol.
			// bAnyNotesApplicable is only ever set to true, so a caller can pass one flag across
			// many cells and check it once.
			if (-2.0 == cap)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
			}

			if (-1.0 == cap || 0.0 == cap)
			{
				return CommonConstants.SYMBOL_DASH; // "-" 
			}

			if (0 > cap)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED; // "~"
			}

			// For positive capacity both markers can stack. A capacity of 450 with volume 500 and
			// all conflicting volume in platoon gives the volume-exceeds symbol, a space, the
			// platoon symbol, a space, then 450.
			if (cap < vol)
			{
				prefix = CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " "; // "*"
				bAnyNotesApplicable = true;
			}

			if (isAllConflictingVolumeInPlatoon)
			{
				prefix = prefix + CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + " "; // "$"
				bAnyNotesApplicable = true;
			}

			// Capacity is appended unrounded, through the default double-to-string conversion,
			// unlike the rounded values of the other PrefixSymbols methods.
			prefix += cap;

			return prefix;
		}

		/// <summary>
		/// Utility Method to display the * followed by actual value of the Lane VC Ratio to be displayed on UI.
		/// Ref: Common Docs-> ResultsPresentationStyles.
		/// </summary>
		/// <param name="bAnyNotesApplicable">Flag to indicate whether notes are applicable.</param>
		/// <param name="value_HCMLaneVCRatio">Value for VC Ratio</param>
		/// <param name="decimalPos">Number of decimal places.</param>
		/// <returns>Prefixed Symbols for the VC Ratio.</returns>
		public static String PrefixSymbols_VCRatio(ref bool bAnyNotesApplicable, double value_HCMLaneVCRatio = 0.0,
			int decimalPos = 3)
		{
			// Unlike capacity, a ratio of 0 is not a sentinel and is shown as 0. Positive ratios
			// are rounded half away from zero, so 0.98765 with three places becomes 0.988.
			if (-2.0 == value_HCMLaneVCRatio)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
			}

			if (-1.0 == value_HCMLaneVCRatio)
			{
				return CommonConstants.SYMBOL_DASH;
			}

			if (0 > value_HCMLaneVCRatio)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
			}

			return Math.Round(value_HCMLaneVCRatio, decimalPos, MidpointRounding.AwayFromZero).ToString();
		}

		/// <summary>
		///Utility Method to display the * followed by actual value of the Gap Delay to be displayed on UI.
		/// </summary>
		/// <param name="bAnyNotesApplicable">Flag to indicate whether notes are applicable.</param>
		/// <param name="delay">Delay Value</param>
		/// <param name="decimalPos">Number of decimal places.</param>
		/// <returns>Prefixed Symbols for Gap delay to be displayed on UI.</returns>
		public static String PrefixSymbols_Delay(ref bool bAnyNotesApplicable, double delay = 0.0, int decimalPos = 1)
		{
			var prefix = string.Empty;

			// The sentinels match PrefixSymbols_VCRatio: -2, then -1, then any other negative.
			if (-2.0 == delay)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
			}

			if (-1.0 == delay)
			{
				return CommonConstants.SYMBOL_DASH;
			}

			if (0 > delay)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
			}

			// Delays above 300 get the over-300 symbol as a prefix without setting
			// bAnyNotesApplicable. For example, 312.46 with one place gives that symbol, a space
			// and 312.5.
			if (300 < delay)
			{
				prefix = CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + " ";
			}

			prefix += Math.Round(delay, decimalPos, MidpointRounding.AwayFromZero);

			return prefix;
		}

		/// <summary>
		/// Utility Method to display the * / ~ followed by actual value of the Lane LOS to be displayed on UI.
		/// Ref: Common Docs-> ResultsPresentationStyles.
		/// </summary>
		/// <param name="bAnyNotesApplicable">Flag to indicate whether notes are applicable.</param>
		/// <param name="LOS">Value for LOS</param>
		/// <returns>Prefixed Symbols for LOS to be displayed on UI.</returns>
		public static String PrefixSymbols_LOS(ref bool bAnyNotesApplicable, String LOS = "")
		{
			// Only the exact string N is replaced, by the undefined symbol, and it sets the note
			// flag. Every other value is returned unchanged.
			if ("N" == LOS)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
			}

			return LOS;
		}

		/// <summary>
		/// Utility Method to display the * / ~ followed by actual value of the Queue Length to be displayed on UI.
		/// Ref: Common Docs-> ResultsPresentationStyles.
		/// </summary>
		/// <param name="bAnyNotesApplicable">Flag to indicate whether notes are applicable.</param>
		/// <param name="value_HCM95thPercQue">Value for 95th Percentage Queue</param>
		/// <param name="decimalPos">Number of Decimal Positon.</param>
		/// <returns>Prefixed Symbols for 95th Perc Queue to be displayed on UI.</returns>
		public static String PrefixSymbols_QueueLength(ref bool bAnyNotesApplicable,
			double value_HCM95thPercQue = 0.0, int decimalPos = 1)
		{
			if (-2.0 == value_HCM95thPercQue)
			{
				bAnyNotesApplicable = true;
				return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
			}

			if (-1.0 == value_HCM95thPercQue)
			{
				return CommonConstants.SYMBOL_DASH;
			}

			// Other negative queue lengths give an empty cell and, unlike the other PrefixSymbols
			// methods, do not set the note flag.
			if (0 > value_HCM95thPercQue)
			{
				return string.Empty;
			}

			return Math.Round(value_HCM95thPercQue, decimalPos, MidpointRounding.AwayFromZero).ToString();
		}

		/// <summary>
		/// Maps a node lane-group direction to one of the result movements movementU, movementLeft,
		/// movementThru or movementRight. The mapping shifts when a second left or second right
		/// group exists, so up to five node groups share three turning result movements.
		/// </summary>
		private static HCM7th_MovementInformationT GetCorrespondingMovement(
			HCM7th_ApproachInformationT correspondingApproach, TCApproach currentApproach,
			DirectionEnum currentDirectionEnum)
		{
			var interimResult = new HCM7th_MovementInformationT();
			var directionTable = new bool[5];

			if (currentDirectionEnum == DirectionEnum.LN_U_TURN)
			{
				interimResult = correspondingApproach.movementU;
				return interimResult;
			}

			BuildDirectionTable(ref directionTable, currentApproach);

			if (currentDirectionEnum == DirectionEnum.LN_LEFT_TURN_2)
			{
				interimResult = correspondingApproach.movementLeft;
				return interimResult;
			}

			if (currentDirectionEnum == DirectionEnum.LN_LEFT_TURN)
			{
				if (directionTable[0]) // LN_LEFT_TURN_2
				{
					interimResult = correspondingApproach.movementThru;
				}
				else
				{
					interimResult = correspondingApproach.movementLeft;
				}

				return interimResult;
			}

			// For an approach with second left, left and thru groups, second left maps to
			// movementLeft, left to movementThru and thru to movementRight. With both right groups
			// and not both left groups, thru maps to movementLeft instead.
			if (currentDirectionEnum == DirectionEnum.LN_THRU)
			{
				if (directionTable[0] && directionTable[1])
				{
					interimResult = correspondingApproach.movementRight;
				}
				else if (directionTable[3] && directionTable[4])
				{
					interimResult = correspondingApproach.movementLeft;
				}
				else
				{
					interimResult = correspondingApproach.movementThru;
				}

				return interimResult;
			}

			if (currentDirectionEnum == DirectionEnum.LN_RIGHT_TURN)
			{
				if (directionTable[4])
				{
					interimResult = correspondingApproach.movementThru;
				}
				else
				{
					interimResult = correspondingApproach.movementRight;
				}

				return interimResult;
			}

			if (currentDirectionEnum == DirectionEnum.LN_RIGHT_TURN_2)
			{
				interimResult = correspondingApproach.movementRight;
				return interimResult;
			}

			// Directions not handled above return a new default movement, whose fields read as
			// zero.
			return interimResult;
		}

		/// <summary>
		/// Writes each lane group's blockage proportion back as an overridden percent. -1 stays -1;
		/// otherwise the proportion times 100 is rounded half away from zero, so 0.374 becomes 37.
		/// Every non-null lane group is written, including ones InitializeIntersectionData skipped,
		/// which take their value from whatever movement GetCorrespondingMovement picks.
		/// </summary>
		private static void UpdatePlatoonBlockageTimeValue(TCIntersection currentNode,
			ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
		{
			var correspondingApproach = new HCM7th_ApproachInformationT();
			var correspondingMovement = new HCM7th_MovementInformationT();

			if (null == currentNode)
			{
				return;
			}

			for (var i = 1; i < 10; i++)
			{
				if (null == currentNode.mApproachs[i])
				{
					continue;
				}

				// Matching is done per node approach index, so a node approach with no matching
				// result slot gets the blank approach and its groups are written from zeroed
				// movements.
				correspondingApproach = GetCorrespondingApproach(i, hcmInPtrTWSC);

				for (var j = (int) DirectionEnum.LN_U_TURN; j <= (int) DirectionEnum.LN_RIGHT_TURN_2; j++)
				{
					if (null == currentNode.mApproachs[i].lngrps[j])
					{
						continue;
					}

					correspondingMovement =
						GetCorrespondingMovement(correspondingApproach, currentNode.mApproachs[i],
							(DirectionEnum) j);

					if (-1 == correspondingMovement.proportionTimeBlockedByPlatoon)
					{
						currentNode.mApproachs[i].lngrps[j].laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio =
							GrapHelpUnitUnit.OverrideData(-1);
					}
					else
					{
						currentNode.mApproachs[i].lngrps[j].laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio =
							GrapHelpUnitUnit.OverrideData((int) Math.Round(
								correspondingMovement.proportionTimeBlockedByPlatoon * (double) 100.0, 0,
								MidpointRounding.AwayFromZero));
					}
				}
			}
		}

		/// <summary>
		/// Converts the network analysis period from minutes to hours, so 15 minutes gives 0.25. A
		/// null node or network gives 0.
		/// </summary>
		private static double GetLengthOfAnalysisPeriod(TCNode inputNode)
		{
			double result = 0;
			if (null != inputNode)
			{
				TSNetwork currentNetwork = (TSNetwork)inputNode.mNodeNet;

				if (null != currentNetwork)
				{
					result = currentNetwork.networkScenario.mAnalysisPeriodMins / 60.0;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the network vehicle length as stored, with any metric conversion done by
		/// InitializeIntersectionData. A null node or network gives 0.
		/// </summary>
		private static double GetVehicleLength(TCNode inputNode)
		{
			double result = 0;

			if (null != inputNode)
			{
				TSNetwork currentNetwork = (TSNetwork)inputNode.mNodeNet;

				if (null != currentNetwork)
				{
					result = currentNetwork.mVehLength;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the network pedestrian speed as stored, with 0 for a null node or network. The
		/// metric conversion happens in the caller.
		/// </summary>
		private static double GetPedSpeed(TCNode inputNode)
		{
			double result = 0;
			if (null != inputNode)
			{
				TSNetwork currentNetwork = (TSNetwork)inputNode.mNodeNet;

				if (null != currentNetwork)
				{
					result = currentNetwork.networkScenario.mPedSpeed;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns true when the nearest existing group to the left has shared code 2 or 3, or the
		/// nearest to the right has 1 or 3. A missing neighbour, returned as NOT_DEFINED, is not
		/// checked. InitializeIntersectionData uses this to keep zero-lane, zero-volume groups that
		/// a neighbour reports as shared.
		/// </summary>
		private static bool CurrentLaneGroupIsNotSharedByNeighbor(TCNode currentNode, int i,
			DirectionEnum currentLaneGroupDir)
		{
			DirectionEnum getleftNeighborDirection =
				GetLeftNeighborDirection(currentNode.mApproachs[i], currentLaneGroupDir);
			DirectionEnum getrightNeighborDirection =
				GetRightNeighborDirection(currentNode.mApproachs[i], currentLaneGroupDir);

			if ((byte) getleftNeighborDirection != (byte) CommonConstants.NOT_DEFINED)
			{
				var inputIntegerTest = GetSharedCode(currentNode, i, getleftNeighborDirection);

				if (2 == inputIntegerTest || 3 == inputIntegerTest)
				{
					return true;
				}
			}

			if ((byte) getrightNeighborDirection != (byte) CommonConstants.NOT_DEFINED)
			{
				var inputIntegerTest = GetSharedCode(currentNode, i, getrightNeighborDirection);

				if (1 == inputIntegerTest || 3 == inputIntegerTest)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Builds a two-bit code: 1 when the group in sharedDir1Index exists and
		/// mIsSharedBySettings is set, plus 2 for the same test on sharedDir2Index, giving 0 to 3.
		/// The GetShareDirections call takes sharedDir2Index first. A null approach or null current
		/// group gives 0.
		/// </summary>
		private static int GetSharedCode(TCNode aCurrentNode, int aCurrentApproachIndex, DirectionEnum aCurrentDirection)
		{
			var result = 0;

			DirectionEnum sharedDir1Index = DirectionEnum.LN_NONE;
			DirectionEnum sharedDir2Index = DirectionEnum.LN_NONE;

			if (null != aCurrentNode.mApproachs[aCurrentApproachIndex] &&
			    null != aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) aCurrentDirection])
			{
				aCurrentNode.mApproachs[aCurrentApproachIndex].GetShareDirections(aCurrentDirection, ref sharedDir2Index,
					ref sharedDir1Index);

				// This is Left Shared?  If so this is bit 0 of shared code

				if (DirectionEnum.LN_NONE != sharedDir1Index &&
				    null != aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) sharedDir1Index])
				{
					if (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) sharedDir1Index]
						.mIsSharedBySettings)
					{
						result = 1;
					}
				}

				if (DirectionEnum.LN_NONE != sharedDir2Index &&
				    null != aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) sharedDir2Index])
				{
					if (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) sharedDir2Index]
						.mIsSharedBySettings)
					{
						result = result + 2;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns FPercShared as a whole-number double when the group has lanes and
		/// LaneGroupIsSharedWithMain is true, and 0 otherwise. The group at j must exist, because
		/// it is read without a null check.
		/// </summary>
		private static double GetTrafficInSharedLane(TCNode currentNode, int i, DirectionEnum j)
		{
			double result = 0;
			if (currentNode.mApproachs[i].lngrps[(int) j].mLaneGroupLanesNumber > 0 &&
			    currentNode.mApproachs[i].LaneGroupIsSharedWithMain(j))
			{
				result = GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[i].lngrps[(int) j].laneGroupScenario
					.FPercShared);
			}

			return result;
		}

		/// <summary>
		/// Walks directions from second right down to second left and returns the first existing
		/// group met after passing currentLaneGroupDirection, which is the nearest existing group
		/// below it. With only left and right groups, the left neighbour of right is left, skipping
		/// the missing thru. If nothing qualifies or the walk never visits the current direction,
		/// NOT_DEFINED cast to DirectionEnum is returned.
		/// </summary>
		private static DirectionEnum GetLeftNeighborDirection(TCApproach currentApproach,
			DirectionEnum currentLaneGroupDirection)
		{
			var foundCurrentLaneGroup = false;
			for (DirectionEnum interimDirection = DirectionEnum.LN_RIGHT_TURN_2;
				(int) interimDirection >= (int) DirectionEnum.LN_LEFT_TURN_2;
				interimDirection = interimDirection - 1)
			{
				if (foundCurrentLaneGroup && null != currentApproach.lngrps[(int) interimDirection])
				{
					return interimDirection;
				}

				if (interimDirection == currentLaneGroupDirection)
				{
					foundCurrentLaneGroup = true;
				}
			}

			return (DirectionEnum) (byte) CommonConstants.NOT_DEFINED;
		}

		/// <summary>
		/// Mirrors GetLeftNeighborDirection, walking upward from second left, so it returns the
		/// nearest existing group above the current direction or NOT_DEFINED.
		/// </summary>
		private static DirectionEnum GetRightNeighborDirection(TCApproach currentApproach, DirectionEnum currentLaneGroupDirection)
		{
			var foundCurrentLaneGroup = false;
			for (DirectionEnum interimDirection = DirectionEnum.LN_LEFT_TURN_2;
			     (int) interimDirection <= (int) DirectionEnum.LN_RIGHT_TURN_2;
			     interimDirection = interimDirection + 1)
			{
				if (foundCurrentLaneGroup && null != currentApproach.lngrps[(int) interimDirection])
				{
					return interimDirection;
				}

				if (interimDirection == currentLaneGroupDirection)
				{
					foundCurrentLaneGroup = true;
				}
			}

			return (DirectionEnum) (byte) CommonConstants.NOT_DEFINED;
		}

		/// <summary>
		/// Fills five flags, indexes 0 to 4 for second left, left, thru, right and second right,
		/// each true when that lane group exists. The array passed in must have at least five
		/// entries.
		/// </summary>
		private static void BuildDirectionTable(ref bool[] interimTable, TCApproach currentApproach)
		{
			for (var i = 0; i <= 4; i++)
			{
				interimTable[i] = false;
			}

			for (DirectionEnum interimCounter = DirectionEnum.LN_LEFT_TURN_2;
				(int) interimCounter <= (int) DirectionEnum.LN_RIGHT_TURN_2;
				interimCounter++)
			{
				if (null != currentApproach.lngrps[(int) interimCounter])
				{
					if (interimCounter == DirectionEnum.LN_LEFT_TURN_2)
					{
						interimTable[0] = true;
					}
					else if (interimCounter == DirectionEnum.LN_LEFT_TURN)
					{
						interimTable[1] = true;
					}
					else if (interimCounter == DirectionEnum.LN_THRU)
					{
						interimTable[2] = true;
					}
					else if (interimCounter == DirectionEnum.LN_RIGHT_TURN)
					{
						interimTable[3] = true;
					}
					else if (interimCounter == DirectionEnum.LN_RIGHT_TURN_2)
					{
						interimTable[4] = true;
					}
				}
			}
		}

		/// <summary>
		/// Compares only the first two characters of the approach label with recordName, char
		/// against sbyte. The label needs at least two characters, since CopyTo throws otherwise,
		/// and recordName needs at least two entries.
		/// </summary>
		private static bool IsCurrentApproachCorresponding(int currentApproachIndex,
			HCM7th_ApproachInformationT potentialCorrespondingApproach)
		{
			var result = true;
			var currentApproachdir = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentApproachIndex - 1];
			var interimChar = new char[2];
			currentApproachdir.CopyTo(0, interimChar, 0, 2);

			for (var i = 0; i <= 1; i++)
			{
				if (potentialCorrespondingApproach.recordName[i] != interimChar[i])
				{
					result = false;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Replaces the error message, the ten approach slots and the four major and minor slots
		/// with newly allocated, zeroed arrays and structs, so data from an earlier call is
		/// discarded rather than overwritten in place.
		/// </summary>
		private static void ClearCurrentData(ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
		{
			hcmInPtrTWSC.Value.concernedIntersectionID = 0;
			hcmInPtrTWSC.Value.isIntersectionCompliant = 0;
			// errorMessage becomes a new 100-element buffer, leaving any earlier message behind.
			hcmInPtrTWSC.Value.errorMessage = new sbyte[100];
			for (int i = 0; i <= 99; i++)
			{
				hcmInPtrTWSC.Value.errorMessage[i] = 0;
			}

			hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection = 0;
			hcmInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = 0;
			hcmInPtrTWSC.Value.IntersectionInformation.nodeType = 0;
			hcmInPtrTWSC.Value.IntersectionInformation.numberOfApproaches = 0;
			hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = 0;
			hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = 0;
			// Ten approach slots are allocated, enough for all nine approach indexes that
			// InitializeIntersectionData can pack.
			hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection =
				new HCM7th_ApproachInformationT[10];

			for (var i = 0; i <= 9; i++)
			{
				ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[i]);
			}

			ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1);
			ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2);
			ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1);
			ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2);
		}

		/// <summary>
		/// Allocates ten entries for each per-lane result array and eight movement slots. These
		/// sizes bound currentLaneNumber in GetDataToBeDisplayedForCurrentLaneGroup and the
		/// movements kept per approach in InitializeIntersectionData.
		/// </summary>
		private static void ClearCurrentApproachData(ref HCM7th_ApproachInformationT currentApproach)
		{
			currentApproach.recordName = new sbyte[5];
			currentApproach.actualCapacity_Lane = new double[10];
			currentApproach.delayMinorApproach_Lane = new double[10];
			currentApproach.levelOfService_lane = new sbyte[10];
			currentApproach.queueLength_Lane = new double[10];
			currentApproach.volumeToCapacityRatio = new double[10];

			for (var i = 0; i <= 9; i++)
			{
				currentApproach.actualCapacity_Lane[i] = 0;
				currentApproach.delayMinorApproach_Lane[i] = 0;
				currentApproach.levelOfService_lane[i] = 0;
				currentApproach.queueLength_Lane[i] = 0;
				currentApproach.volumeToCapacityRatio[i] = 0;
			}

			currentApproach.controlDelay_approach = 0;
			currentApproach.cycleLengthOfUpstreamSignal = 0;
			currentApproach.doesUpstreamRefPhasePointToNode = false;
			currentApproach.isDownstreamSignalPresent = false;
			currentApproach.isUpstreamSignalPresent = false;
			currentApproach.lengthOfUpstreamSignalSegment = 0;
			currentApproach.levelOfService_approach = (char) 0;
			currentApproach.median = 0;
			currentApproach.numberOfLanes = 0;
			currentApproach.numberOfMovements = 0;
			currentApproach.numberOfVehiclesInPlatoon = 0;
			currentApproach.offsetCoordinatedUpstreamPhase = 0;
			currentApproach.pedVolume = 0;
			currentApproach.signControl = 0;
			currentApproach.speedOfUpstreamSignalSegment = 0;
			currentApproach.twoWayLeftTurnLane = 0;
			currentApproach.numberOfVehiclesInMedianStorage = 0;
			currentApproach.movementsAtIntersection = new HCM7th_MovementInformationT[8];

			for (var i = 0; i <= 7; i++)
			{
				ClearCurrentMovementData(ref currentApproach.movementsAtIntersection[i]);
			}

			ClearCurrentMovementData(ref currentApproach.movementU);
			ClearCurrentMovementData(ref currentApproach.movementLeft);
			ClearCurrentMovementData(ref currentApproach.movementThru);
			ClearCurrentMovementData(ref currentApproach.movementRight);
		}

		/// <summary>
		/// Zeroes both input fields and every calculated output, including the headways and
		/// blockage proportion that InitializeIntersectionData sets only conditionally, so unset
		/// values reach the calculation as 0.
		/// </summary>
		private static void ClearCurrentMovementData(ref HCM7th_MovementInformationT currentMovement)
		{
			currentMovement.recordName = new sbyte[5];
			currentMovement.destinationApproachRecordName = new sbyte[5];

			for (var i = 0; i <= 4; i++)
			{
				currentMovement.recordName[i] = 0;
				currentMovement.destinationApproachRecordName[i] = 0;
			}

			currentMovement.hasPropTimeBlockedBeenOverWritten = false;
			currentMovement.isAllConflictingVolumeInPlatoon = false;
			currentMovement.LOS_Movement = (char) 0;
			currentMovement.numberOfLanes = 0;
			currentMovement.volume = 0;
			currentMovement.peds = 0;
			currentMovement.peakHourFactor = 0;
			currentMovement.growthFactor = 0;
			currentMovement.proportionOfHeavyVehicles = 0;
			currentMovement.sharedCode = 0;
			currentMovement.width = 0;
			currentMovement.storage = 0;
			currentMovement.grade = 0;
			currentMovement.rightChannelized = 0;
			currentMovement.rightRadius = 0;
			currentMovement.trafficInSharedLane = 0;
			currentMovement.destinationNode = 0;
			currentMovement._flowRate = 0;
			currentMovement._conflictingFlowRate = 0;
			currentMovement._conflictingFlowRate_stage1 = 0;
			currentMovement._conflictingFlowRate_stage2 = 0;
			currentMovement._criticalHeadway = 0;
			currentMovement._criticalHeadway_stage1 = 0;
			currentMovement._criticalHeadway_stage2 = 0;
			currentMovement._followUpHeadway = 0;
			currentMovement._potentialCapacity = 0;
			currentMovement._potentialCapacity_stage1 = 0;
			currentMovement._potentialCapacity_stage2 = 0;
			currentMovement.proportionTimeBlockedByPlatoon = 0;
			currentMovement.proportionTimeBlockedByPlatoon_stage1 = 0;
			currentMovement.proportionTimeBlockedByPlatoon_stage2 = 0;
			currentMovement._movementCapacity = 0;
			currentMovement._movementCapacity_stage1 = 0;
			currentMovement._movementcapacity_stage2 = 0;
			currentMovement._movementCapacity_TwoStage = 0;
			currentMovement.actualCapacity = 0;
			currentMovement.delay_Movement = 0;
			currentMovement.QueueLength_Movement = 0;
			currentMovement.volumeToCapacityRatio = 0;
		}


		/// <summary>
		/// Only stop approaches are checked, and the first one with more than three lanes ends the
		/// scan with true.
		/// </summary>
		private static bool doesMinorApproachHaveMoreThanThreeLanes(TCIntersection currentNode)
		{
			for (int interimCounter = 1; interimCounter <= 9; interimCounter++)
			{
				if (currentNode.mApproachs[interimCounter] != null)
				{
					if (currentNode.mApproachs[interimCounter].approachScenario.mApproachUnsigType ==
					    SIM_UnsigAproachType.UNSIGNAL_STOP)
					{
						var approachLaneCount = GetNumberOfLanesOnCurrentApproach(currentNode.mApproachs[interimCounter]);

						if (3 < approachLaneCount)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		private static bool doesMajorApproachHaveMoreThanThreeThruLanes(TCIntersection currentNode)
		{
			for (int interimCounter = 1; interimCounter <= 9; interimCounter++)
			{
				if (currentNode.mApproachs[interimCounter] != null)
				{
					if (currentNode.mApproachs[interimCounter].approachScenario.mApproachUnsigType ==
					    SIM_UnsigAproachType.UNSIGNAL_FREE)
					{
						return false;
					}
				}
			}

			return false;
		}

		private static bool areTwoMinorApproachesOnTheSameSideOfMajorApproaches(TCIntersection currentNode)
		{
			return false;
		}

		/// <summary>
		/// Free approaches count only the thru group's lanes; other approaches sum lanes from
		/// second left through second right, leaving out U-turns. A stop approach with 1 left, 1
		/// thru and 1 right gives 3, a free approach with 2 thru and 1 left gives 2, and null gives
		/// 0.
		/// </summary>
		private static int GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach)
		{
			int result = 0;

			if (null == currentApproach)
			{
				return result;
			}

			if (currentApproach.approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
			{
				//  Add Thru Lanes
				if (null != currentApproach.lngrps[(int) DirectionEnum.LN_THRU])
				{
					result = currentApproach.lngrps[(int) DirectionEnum.LN_THRU].mLaneGroupLanesNumber;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				for (var i = (int) DirectionEnum.LN_LEFT_TURN_2; i <= (int) DirectionEnum.LN_RIGHT_TURN_2; i++)
				{
					if (null != currentApproach.lngrps[i])
					{
						result = result + currentApproach.lngrps[i].mLaneGroupLanesNumber;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Writes the four calculated headways of the matching result movement into every existing
		/// lane group's scenario, whether or not the user had changed them. The user-changed flags
		/// are left as they are, so InitializeIntersectionData sends these values back only where a
		/// flag is set.
		/// </summary>
		private static void UpdateHeadway(TCIntersection currentNode, ref HCM7th_InStructPtrTWSC hcmInPtrTWSC)
		{
			var correspondingApproach = new HCM7th_ApproachInformationT();
			var correspondingMovement = new HCM7th_MovementInformationT();

			if (null == currentNode)
			{
				return;
			}

			for (var i = 1; i <= 9; i++)
			{
				if (null == currentNode.mApproachs[i])
				{
					continue;
				}

				correspondingApproach = GetCorrespondingApproach(i, hcmInPtrTWSC);

				for (var j = (int) DirectionEnum.LN_U_TURN; j <= (int) DirectionEnum.LN_RIGHT_TURN_2; j++)
				{
					if (null == currentNode.mApproachs[i].lngrps[j])
					{
						continue;
					}

					correspondingMovement =
						GetCorrespondingMovement(correspondingApproach, currentNode.mApproachs[i],
							(DirectionEnum) j);
					var interimLaneGroup = currentNode.mApproachs[i].lngrps[j];

					interimLaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadway =
						correspondingMovement._criticalHeadway;
					interimLaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage1 =
						correspondingMovement._criticalHeadway_stage1;
					interimLaneGroup.laneGroupScenario.mHCM7thTWSC_CriticalHeadwayStage2 =
						correspondingMovement._criticalHeadway_stage2;
					interimLaneGroup.laneGroupScenario.mHCM7thTWSC_FollowUpHeadway =
						correspondingMovement._followUpHeadway;
				}
			}
		}
	}
}
