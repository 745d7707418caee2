/*
 * Turns a TCIntersection model into the HCM6th_InStructPtrTWSC input structure for two-way stop
 * analysis, runs HCM6thTWSCSupportUnit.HCM_TwoWayStopControl on it, copies selected results back
 * onto the model's lane groups, and formats result values for display. InitializeIntersectionData
 * has to run first. It resets the whole structure through the Clear helpers, packs the approaches
 * and movements, and returns the lane count that CallTwoWayStopDLL needs before it will compute
 * anything. After a run, GetCorrespondingApproach and GetCorrespondingMovement map model
 * approaches and lane-group directions back onto result slots, using record names and the lane
 * groups present. The PrefixSymbols methods turn sentinel result values into display symbols.
 */
#region Imports
using System;
using System.Linq;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

#endregion // Imports
#pragma warning disable CS1591 // Disable until doc comments are added for all classes
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    #region Classes (1) 

    /// <summary>
    /// Every method is static, so the class keeps no state. All data travels through the ref input
    /// structure and the model objects passed in.
    /// </summary>
    public class HCM6th_TWSCSupport
    {
        #region Delegates and Events 

        /// <summary>
        /// Delegate signatures for dump and write routines. The whole input structure is passed by
        /// ref, while an approach, the intersection information or a movement is passed by value.
        /// </summary>
        private delegate void CallTwoWayStopDLL_DoDebugDump(ref HCM6th_InStructPtrTWSC aInput);

        private delegate void CallTwoWayStopDLL_DoDebugDumpApproach(HCM6thApproachInformationT aInput);

        private delegate void CallTwoWayStopDLL_DoDebugDumpIntersectionInformation(HCM6th_IntersectionInformationT aInput);

        private delegate void CallTwoWayStopDLL_DoDebugDumpMovement(HCM6th_MovementInformationT aInput);

        /// <summary>
        /// The file name and the create-new flag have defaults, so a matching target can be called
        /// with the text alone.
        /// </summary>
        private delegate void CallTwoWayStopDLL_DoWriteToFile(string aToBeWritten, string aFileName = "DataDumpHCM6thTWSC.txt", bool aCreateNewFile = false);

        #endregion // Delegates and Events

        #region Constructors (1) 

        /// <summary>
        /// Has nothing to do, since the class keeps no instance state.
        /// </summary>
        public HCM6th_TWSCSupport()
        {
        }

        #endregion // Constructors

        #region Methods (30) 

        // Public Methods (10) 

        public static int InitializeIntersectionData(
            TCIntersection currentNode,
            ref HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
            // Fills the input structure from the node and returns the sum of ApproachLanesNumber()
            // over the approaches it kept. The locals are working variables reused across the
            // approach and movement loops. CallTwoWayStopDLL only computes when this returned sum
            // is above zero.
            var currentApproachIndex = 0;
            var currentMovementIndex = 0;
            var totalLaneCount = 0;
            var coordination = new CoordinationHCM6th();
            var counterDirection = DirectionEnum.LN_NONE;
            TCLaneGroup currentLaneGroup;
            var tempString = string.Empty;
            var tempInt = 0;
            int approachLaneCount;

            // Returning here skips the reset as well, so a structure left over from an earlier
            // call keeps all of its old contents and 0 is returned.
            if (currentNode == null)
            {
                return totalLaneCount;
            }

            // A null reference gets a new structure, which ClearCurrentData then allocates and
            // zeroes like any reused one.
            if (hcmInPtrTWSC == null)
            {
                hcmInPtrTWSC = new HCM6th_InStructPtrTWSC();
            }

            // The reset must come before any writes. It allocates every fixed-size array that the
            // later code indexes, including the approach slots, record-name buffers and movement
            // slots. Without it those arrays would be null or would hold values from a previous
            // node.
            ClearCurrentData(ref hcmInPtrTWSC);

            hcmInPtrTWSC.Value.concernedIntersectionID = currentNode.mNodeId;

            hcmInPtrTWSC.Value.IntersectionInformation.nodeType = 3;
            hcmInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod =
                GetLengthOfAnalysisPeriod(currentNode);
            hcmInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis =
                currentNode.nodeScenario.mHCMUseUpstreamSignal;
            hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = GetVehicleLength(currentNode);
            hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = GetPedSpeed(currentNode);
            // This replaces the 0.0 that ClearCurrentData left. The approach delays below are
            // seeded with the same -1.0.
            hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection = -1.0;

            // In metric networks, vehicle length is divided by MULTIPLIER_METER_TO_10THMETERS and
            // then multiplied by METER_TO_FEET. Pedestrian speed gets only the METER_TO_FEET
            // factor. Median, lane width and right radius get the same two-step scaling further
            // down, rounded away from zero to whole numbers.
            if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
            {
                hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength =
                    hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength /
                    CommonConstants.MULTIPLIER_METER_TO_10THMETERS *
                    GrapHelpUnitUnit.METER_TO_FEET;
                hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed =
                    hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed *
                    GrapHelpUnitUnit.METER_TO_FEET;
            }

            // Walks every model approach slot from SIM_NORTH_APPROACH through SIM_INVALID_APPROACH
            // inclusive. currentApproachIndex counts only the approaches kept, so
            // approachesAtIntersection is packed without gaps, in model slot order.
            for (var approachIndex = (int)Approach.SIM_NORTH_APPROACH;
                approachIndex <= (int)Approach.SIM_INVALID_APPROACH;
                approachIndex++)
            {
                if (currentNode.mApproachs[approachIndex] == null)
                {
                    continue;
                }

                // The lane count depends on control type: free approaches count through lanes
                // only, while stop approaches sum their lane groups. An approach with a count of
                // zero is left out entirely. It gets no slot and adds nothing to totalLaneCount.
                approachLaneCount = GetNumberOfLanesOnCurrentApproach(currentNode.mApproachs[approachIndex]);

                if (approachLaneCount <= 0)
                {
                    continue;
                }

                // approachesAtIntersection has ten entries after the reset, so at most ten kept
                // approaches can be written here.
                hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                        currentApproachIndex].numberOfLanes = approachLaneCount;
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                            currentApproachIndex].controlDelay_approach =
                        -1.0;

                    // Copies the approach label, character by character as sbyte, into the
                    // five-byte recordName. The label table is indexed one below the model slot. A
                    // label longer than five characters makes Array.Copy throw.
                    // IsCurrentApproachCorresponding later matches approaches on the first two of
                    // these characters.
                    Array.Copy(
                        GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIndex - 1].ToCharArray().Select(x => (sbyte) x).ToArray(),
                        hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                            currentApproachIndex].recordName,
                        GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIndex - 1].Length);

                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].
                            median =
                        GrapHelpUnitUnit.OverridableToInt(
                            currentNode.mApproachs[approachIndex].FMedianWidth);

                    // The override flag and the value come from the same overridable field.
                    // DataIsOverridden supplies the flag and OverridableToInt supplies the number.
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex]
                            .flagDidUserOverrideNumberOfVehiclesInMedianStorage =
                        GrapHelpUnitUnit.DataIsOverridden(currentNode.mApproachs[approachIndex].approachScenario
                            .mHCM6thNumberOfVehiclesInMedianStorage);

                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].
                        numberOfVehiclesInMedianStorage =
                        GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[approachIndex].approachScenario
                            .mHCM6thNumberOfVehiclesInMedianStorage);

                    // The median is read back into tempInt first because the scaled result
                    // replaces the stored integer in place.
                    if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
                    {
                        tempInt =
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                                currentApproachIndex].median;
                        hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                                currentApproachIndex].median =
                            (int) Math.Round(
                                tempInt /
                                CommonConstants.MULTIPLIER_METER_TO_10THMETERS *
                                GrapHelpUnitUnit.METER_TO_FEET, 0, MidpointRounding.AwayFromZero);
                    }

                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].
                        twoWayLeftTurnLane = currentNode.mApproachs[approachIndex].TWLTL;
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].
                        pedVolume = currentNode.mApproachs[approachIndex].approachScenario.mPedVolumeCrossingLeg;
                    // signControl carries the approach's unsignalized type as a byte.
                    // GetDataToBeDisplayedForCurrentLaneGroup later compares it with UNSIGNAL_FREE
                    // and UNSIGNAL_STOP to choose per-movement or per-lane results.
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].
                            signControl =
                        (byte) currentNode.mApproachs[approachIndex].approachScenario.mApproachUnsigType;
                    // A CoordinationHCM6th built on this approach entry fills in the
                    // upstream-signal fields. It receives currentApproachIndex, which is the
                    // packed position and not the model slot index.
                    coordination = new CoordinationHCM6th(
                        ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                            currentApproachIndex]);
                    coordination.PopulateUpstreamParametersForCurrentApproach(
                        ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                            currentApproachIndex], currentNode, currentApproachIndex);

                    // Movement slots restart at zero for each approach. Every lane-group direction
                    // from LN_U_TURN through LN_RIGHT_TURN_2 is tried, in enum order.
                    currentMovementIndex = 0;
                    counterDirection = DirectionEnum.LN_U_TURN;

                    while (counterDirection <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        // A direction is skipped in three cases: it has no lane group; it is a
                        // U-turn group with no lanes and no future volume; or it has no lanes, no
                        // future volume, and CurrentLaneGroupIsNotSharedByNeighbor returns false.
                        // So an empty group is still sent when a neighbouring group's shared code
                        // points at its side.
                        if (currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection] == null ||
                            ((currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]
                              .mLaneGroupDirection == DirectionEnum.LN_U_TURN)
                             && (currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]
                                .mLaneGroupLanesNumber <= 0)
                             && (SynTIAIntegrationDMUnit.GetFutureVolume(
                                     currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]) <=
                                 0)) ||
                            ((currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]
                                .mLaneGroupLanesNumber <= 0)
                             && (SynTIAIntegrationDMUnit.GetFutureVolume(
                                     currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]) <=
                                 0) &&
                             (CurrentLaneGroupIsNotSharedByNeighbor(currentNode, approachIndex, counterDirection) ==
                              false)))
                        {
                            // The direction must advance on the skip path too, because continue
                            // returns to the while test and would otherwise retest the same
                            // direction forever.
                            counterDirection++;
                            continue;
                        }

                        // Right-turn groups, LN_RIGHT_TURN and LN_RIGHT_TURN_2, get no movement
                        // slot when the approach's mRightChannelType is RT_CHANNELIZED_FREE. Every
                        // other group that passed the skip test takes the next slot.
                        if (((currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]
                                  .mLaneGroupDirection != DirectionEnum.LN_RIGHT_TURN) &&
                             (currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]
                                  .mLaneGroupDirection != DirectionEnum.LN_RIGHT_TURN_2)) ||
                            (currentNode.mApproachs[approachIndex].mRightChannelType !=
                             GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                        {

                            // A ref local into the array element, so each assignment below lands
                            // directly in the structure with no copy-back step.
                            ref HCM6th_MovementInformationT currentMovement =
                                ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[
                                currentApproachIndex].movementsAtIntersection[currentMovementIndex];

                            currentLaneGroup = currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection];

                            // The movement record name is the approach label followed by the
                            // direction text. The direction table is indexed one below the
                            // direction's byte value. Together they must fit the five-byte
                            // recordName buffer, or Array.Copy throws.
                            tempString = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIndex - 1] +
                                     GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte) counterDirection - 1];

                            Array.Copy(tempString.ToCharArray().Select(x => (sbyte) x).ToArray(),
                                currentMovement.recordName,
                                tempString.Length);

                            currentMovement.numberOfLanes = currentLaneGroup.mLaneGroupLanesNumber;

                            // Uses the same GetFutureVolume value that the skip test checked, so a
                            // kept group with zero lanes still has a positive volume unless a
                            // neighbour's sharing kept it.
                            currentMovement.volume =
                                SynTIAIntegrationDMUnit.GetFutureVolume(
                                    currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection]);

                            currentMovement.peds = currentLaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                            currentMovement.peakHourFactor = currentLaneGroup.laneGroupScenario.mPeakHourFactor;
                            currentMovement.growthFactor = currentLaneGroup.laneGroupScenario.growthFactor;
                            currentMovement.proportionOfHeavyVehicles =
                                currentLaneGroup.laneGroupScenario.mHeavyVehicles;
                            // The code is a bit pair: 0 means no share, 1 means the left share
                            // direction is shared, 2 means the right one is, and 3 means both. See
                            // GetSharedCode.
                            currentMovement.sharedCode =
                                GetSharedCode(currentNode, approachIndex, counterDirection);
                            currentMovement.width = currentLaneGroup.mLaneWidth;

                            if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
                            {
                                currentMovement.width = (int) Math.Round(
                                    currentMovement.width / CommonConstants.MULTIPLIER_METER_TO_10THMETERS *
                                    GrapHelpUnitUnit.METER_TO_FEET, 0, MidpointRounding.AwayFromZero);
                            }

                            // Storage length is filled only for left or right storage types, and
                            // only when that side has at least one storage lane. Otherwise storage
                            // keeps the 0.0 from the reset. The value is passed as stored, without
                            // the metric scaling applied to width and radius.
                            var currentStorageType =
                                currentNode.mApproachs[approachIndex].StorageType(
                                    currentLaneGroup.mLaneGroupDirection);

                            if ((currentStorageType == SIM_StorageType.STORAGE_LEFT) ||
                                (currentStorageType == SIM_StorageType.STORAGE_RIGHT))
                            {
                                SIM_LeftRightTypeEnum currentStorageSide;

                                if (currentStorageType == SIM_StorageType.STORAGE_LEFT)
                                {
                                    currentStorageSide = SIM_LeftRightTypeEnum.SIM_LEFT;
                                }
                                else
                                {
                                    currentStorageSide = SIM_LeftRightTypeEnum.SIM_RIGHT;
                                }

                                if ((currentNode.mApproachs[approachIndex]
                                    .mFStorageLanes[(byte) currentStorageSide]) >= 1)
                                {
                                    currentMovement.storage =
                                        Convert.ToDouble(
                                            currentNode.mApproachs[approachIndex].mStorageLength[
                                                (byte) currentStorageSide]);
                                }
                            }

                            currentMovement.grade = currentNode.mApproachs[approachIndex].mGrade;
                            currentMovement.rightChannelized =
                                currentNode.mApproachs[approachIndex].mRightChannelType;
                            currentMovement.rightRadius =
                                currentNode.mApproachs[approachIndex].RightRadius;

                            if (((TCNetwork) currentNode.mNodeNet).mIsMetric)
                            {
                                currentMovement.rightRadius = (int)Math.Round(
                                    currentMovement.rightRadius /
                                    CommonConstants.MULTIPLIER_METER_TO_10THMETERS *
                                    GrapHelpUnitUnit.METER_TO_FEET, 0, MidpointRounding.AwayFromZero);
                            }

                            // This is the shared percentage, or 0.0 when the group has no lanes or
                            // is not shared with the main group. See GetTrafficInSharedLane.
                            currentMovement.trafficInSharedLane =
                                GetTrafficInSharedLane(currentNode, approachIndex, counterDirection);
                            currentMovement.destinationNode = currentLaneGroup.mDestinationNodeId;

                            // If the user overrode the blockage ratio, the stored whole-number
                            // percentage is divided by 100, so 26 becomes 0.26. Otherwise -1.0 is
                            // sent. UpdatePlatoonBlockageTimeValue checks for that value when it
                            // writes results back.
                            currentMovement.hasPropTimeBlockedBeenOverWritten =
                                currentLaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue;
                            if (currentMovement.hasPropTimeBlockedBeenOverWritten)
                            {
                                currentMovement.proportionTimeBlockedByPlatoon =
                                    GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario
                                        .mHCM6thBlockageTimeOrPlatoonRatio) / 100.00;
                            }
                            else
                            {
                                currentMovement.proportionTimeBlockedByPlatoon = -1.0;
                            }

                            currentMovement.isAllConflictingVolumeInPlatoon = false;

                            // The destination label is indexed by mDestinationApproachId minus one
                            // and must fit the five-byte destinationApproachRecordName.
                            tempString =
                                GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentLaneGroup.mDestinationApproachId - 1];
                            Array.Copy(tempString.ToCharArray().Select(x => (sbyte) x).ToArray(),
                                currentMovement.destinationApproachRecordName,
                                tempString.Length);

                            // Each headway has a flag and a value. The value is sent only when its
                            // flag is set; otherwise the field keeps the 0.0 from
                            // ClearCurrentMovementData. UpdateHeadway later copies all four
                            // computed values back whatever the flags say.
                            currentMovement.didUserChangeCriticalHeadway =
                                currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway;
                            if (currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway)
                            {
                                currentMovement._criticalHeadway =
                                    currentLaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadway;
                            }

                            currentMovement.didUserChangeCriticalHeadwayStage1 =
                                currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1;
                            if (currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1)
                            {
                                currentMovement._criticalHeadway_stage1 =
                                    currentLaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1;
                            }

                            currentMovement.didUserChangeCriticalHeadwayStage2 =
                                currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2;
                            if (currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2)
                            {
                                currentMovement._criticalHeadway_stage2 =
                                    currentLaneGroup.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2;
                            }

                            currentMovement.didUserChangeFollowUpHeadway =
                                currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway;
                            if (currentLaneGroup.laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway)
                            {
                                currentMovement._followUpHeadway =
                                    currentLaneGroup.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway;
                            }

                            // Only movements actually written advance the slot index. Each
                            // approach has eight movement slots, so a ninth kept group would index
                            // past the array.
                            currentMovementIndex++;
                        }

                        counterDirection++;
                    }

                    // The count of written slots tells the computation how many of the eight
                    // movement entries to read.
                    hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].
                        numberOfMovements = currentMovementIndex;

                    currentApproachIndex++;

                    // This adds the model's own ApproachLanesNumber() rather than the
                    // approachLaneCount used above. CallTwoWayStopDLL only checks whether the
                    // total is positive.
                    totalLaneCount += currentNode.mApproachs[approachIndex].ApproachLanesNumber();
            }

            // Only the packed count is stored. Slots beyond it stay as the reset left them.
            hcmInPtrTWSC.Value.IntersectionInformation.numberOfApproaches = currentApproachIndex;
            return totalLaneCount;
        }

        /// <summary>
        /// Runs the two-way stop computation on a structure already filled by
        /// InitializeIntersectionData and returns its status. -1 means nothing ran, because
        /// totalLaneCount was zero or negative.
        /// </summary>
        public static int CallTwoWayStopDLL(
            TCIntersection currentNode,
            ref HCM6th_InStructPtrTWSC hcmInPtrTWSC,
            int totalLaneCount)
        {
            var completionStatus = -1;

            if (totalLaneCount > 0)
            {
                // This HCM6thTWSCSupportUnit pass runs on the structure before the main
                // computation, so the computation sees whatever it changes.
                HCM6thTWSCSupportUnit.doCheckForMajorApproachZeroVolumeAndIncreaseByOne(ref hcmInPtrTWSC);

                completionStatus =
                    HCM6thTWSCSupportUnit.HCM_TwoWayStopControl(ref hcmInPtrTWSC.Value);
                // Results are written back to the model's lane groups only for statuses 0 and 2.
                // Any other status is still returned to the caller, but the model is left
                // unchanged. The blockage and headway write-backs are independent of each other.
                if ((completionStatus == 0) || (completionStatus == 2))
                {
                    UpdatePlatoonBlockageTimeValue(currentNode, ref hcmInPtrTWSC);
                    UpdateHeadway(currentNode, ref hcmInPtrTWSC);
                }
            }

            return completionStatus;
        }

        /// <summary>
        /// Finds which of the four result approaches belongs to a model slot by comparing the first
        /// two characters of that slot's label with each recordName. The order checked is
        /// majorApproach1, majorApproach2, minorApproach1, minorApproach2, and the first match
        /// wins. The index is the model slot, not the packed position in approachesAtIntersection.
        /// </summary>
        public static HCM6thApproachInformationT GetCorrespondingApproach(
            int currentApproachIndex,
            HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
            var correspondingApproach = new HCM6thApproachInformationT();

            correspondingApproach = default(HCM6thApproachInformationT);
            // With no match, the caller gets this zeroed approach with a fresh five-byte
            // recordName, so every movement read from it is zero-valued.
            correspondingApproach.recordName = new sbyte[5];

            if (IsCurrentApproachCorresponding(
                currentApproachIndex,
                hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1))
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (IsCurrentApproachCorresponding(
                currentApproachIndex,
                hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2))
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            else if (IsCurrentApproachCorresponding(
                currentApproachIndex,
                hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1))
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (IsCurrentApproachCorresponding(
                currentApproachIndex,
                hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2))
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }

            return correspondingApproach;
        }

        /// <summary>
        /// dataType selects the value: 0 is delay shown to one decimal, 1 is level of service, and
        /// 2 is volume-to-capacity ratio shown to three decimals. Free approaches report per
        /// movement, stop approaches per lane.
        /// </summary>
        public static string GetDataToBeDisplayedForCurrentLaneGroup(
            HCM6thApproachInformationT currentApproach,
            int currentLaneNumber,
            DirectionEnum currentDirection,
            int dataType,
            TCNode currentNode,
            int currentApproachId)
        {
            // Stays N/A when signControl is neither UNSIGNAL_FREE nor UNSIGNAL_STOP, or when
            // dataType is not 0, 1 or 2.
            var dataToBeDisplayed = "N/A";

            // On a free approach, the lane group's direction is classified as left, through or
            // right by HCM6thTWSCSupportUnit. The matching movement result is then shown, and
            // currentLaneNumber is ignored.
            if (currentApproach.signControl == (int) SIM_UnsigAproachType.UNSIGNAL_FREE)
            {
                if (HCM6thTWSCSupportUnit.IsCurrentLaneGroupLeftMovement(
                    currentDirection,
                    currentNode,
                    currentApproachId))
                {
                    if (dataType == 0)
                    {
                        dataToBeDisplayed =
                            HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                                currentApproach.movementLeft.delay_Movement,
                                1);
                    }
                    else if (dataType == 1)
                    {
                        dataToBeDisplayed = currentApproach.movementLeft.LOS_Movement.ToString();
                    }
                    else if (dataType == 2)
                    {
                        dataToBeDisplayed =
                            HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                                currentApproach.movementLeft.volumeToCapacityRatio,
                                3);
                    }
                }
                else if (HCM6thTWSCSupportUnit.IsCurrentLaneGroupThruMovement(
                    currentDirection,
                    currentNode,
                    currentApproachId))
                {
                    if (dataType == 0)
                    {
                        dataToBeDisplayed =
                            HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                                currentApproach.movementThru.delay_Movement,
                                1);
                    }
                    else if (dataType == 1)
                    {
                        dataToBeDisplayed = Convert.ToString(currentApproach.movementThru.LOS_Movement);
                    }
                    else if (dataType == 2)
                    {
                        dataToBeDisplayed =
                            HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                                currentApproach.movementThru.volumeToCapacityRatio,
                                3);
                    }
                }
                else if (HCM6thTWSCSupportUnit.IsCurrentLaneGroupRightMovement(
                    currentDirection,
                    currentNode,
                    currentApproachId))
                {
                    if (dataType == 0)
                    {
                        dataToBeDisplayed =
                            HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                                currentApproach.movementRight.delay_Movement,
                                1);
                    }
                    else if (dataType == 1)
                    {
                        dataToBeDisplayed = Convert.ToString(currentApproach.movementRight.LOS_Movement);
                    }
                    else if (dataType == 2)
                    {
                        dataToBeDisplayed =
                            HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                                currentApproach.movementRight.volumeToCapacityRatio,
                                3);
                    }
                }
                else
                {
                    // A free-approach group that fits none of the three movement classes shows an
                    // empty string rather than N/A.
                    dataToBeDisplayed = string.Empty;
                }
            }
            else if (currentApproach.signControl == (int) SIM_UnsigAproachType.UNSIGNAL_STOP)
            {
                // On a stop approach, results are per lane, indexed by currentLaneNumber. The lane
                // arrays hold ten entries, so the index must be between 0 and 9.
                if (dataType == 0)
                {
                    dataToBeDisplayed =
                        HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                            currentApproach.delayMinorApproach_Lane[currentLaneNumber],
                            1);
                }
                else if (dataType == 1)
                {
                    // The lane level of service is stored as an sbyte and is cast to char for
                    // display.
                    dataToBeDisplayed = Convert.ToString((char) currentApproach.levelOfService_lane[currentLaneNumber]);
                }
                else if (dataType == 2)
                {
                    dataToBeDisplayed =
                        HCM6thTWSCSupportUnit.GetCurrentValueToDisplay(
                            currentApproach.volumeToCapacityRatio[currentLaneNumber],
                            3);
                }
            }

            return dataToBeDisplayed;
        }

        /// <summary>
        /// Returns an empty string when the node passes every check. Otherwise it returns the
        /// message of the first check that fails. The approach counts are taken before the TCUnsig
        /// test, so the node's approaches are read even for a signalized node.
        /// </summary>
        public static string IsCurrentIntersectionTwoWayStop(TCIntersection currentNode)
        {
            var tempNumberOfApproachesThatAreFree = 0;
            var tempNumberOfApproachesThatAreStop = 0;
            var stateDetail = string.Empty;

            for (var approachIndex = (int) Approach.SIM_NORTH_APPROACH;
                approachIndex <= (int) Approach.SIM_INVALID_APPROACH;
                approachIndex++)
            {
                if (currentNode.mApproachs[approachIndex] != null)
                {
                    // Approaches whose unsignalized type is neither stop nor free are counted in
                    // neither total.
                    if (currentNode.mApproachs[approachIndex].approachScenario.mApproachUnsigType ==
                        SIM_UnsigAproachType.UNSIGNAL_STOP)
                    {
                        tempNumberOfApproachesThatAreStop++;
                    }

                    if (currentNode.mApproachs[approachIndex].approachScenario.mApproachUnsigType ==
                        SIM_UnsigAproachType.UNSIGNAL_FREE)
                    {
                        tempNumberOfApproachesThatAreFree++;
                    }
                }
            }

            if (!(currentNode is TCUnsig))
            {
                stateDetail = "Intersection is not unsignalized.";
                return stateDetail;
            }

            if (tempNumberOfApproachesThatAreFree + tempNumberOfApproachesThatAreStop > 4 ||
                tempNumberOfApproachesThatAreFree + tempNumberOfApproachesThatAreStop < 1)
            {
                stateDetail =
                    "HCM 6th research does not support more than 4 approaches at the intersection.";
                return stateDetail;
            }

            // One or two free approaches and one or two stop approaches are required. For example,
            // two free plus one stop passes, while three free plus one stop, or four stop
            // approaches, fails here.
            if (tempNumberOfApproachesThatAreFree == 0 || tempNumberOfApproachesThatAreStop == 0 ||
                tempNumberOfApproachesThatAreFree > 2 || tempNumberOfApproachesThatAreStop > 2)
            {
                stateDetail = "HCM 6th research does not support the number of Free / Stop approaches.";
                return stateDetail;
            }

            // Uses GetNumberOfLanesOnCurrentApproach, which for stop approaches sums all lane
            // groups from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2, not only through lanes.
            if (doesMinorApproachHaveMoreThanThreeLanes(currentNode))
            {
                stateDetail = "HCM 6th research does not support more than three lanes on the minor street approach.";
                return stateDetail;
            }

            if (doesMajorApproachHaveMoreThanThreeThruLanes(currentNode))
            {
                stateDetail =
                    "HCM research does not support more than three through lanes on major street approach.";
                return stateDetail;
            }

            if (areTwoMinorApproachesOnTheSameSideOfMajorApproaches(currentNode))
            {
                stateDetail =
                    "HCM research does not support the intersection geometry. Minor approaches are expected on either side of major street.";
                return stateDetail;
            }

            return stateDetail;
        }


        /// <summary>
        /// bAnyNotesApplicable is set to true here and never cleared. A caller can pass one flag
        /// through many cells and check afterwards whether any footnoted symbol appeared.
        /// </summary>
        public static string PrefixSymbols_Capacity(
            ref bool bAnyNotesApplicable,
            double cap = 0.00,
            double vol = 0.00,
            bool isAllConflictingVolumeInPlatoon = false)
        {
            var tempString = string.Empty;

            // -2.0 is the volume-exceeds-capacity result code, which sets the notes flag.
            if (cap == -2.0)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if ((cap == -1.0) ||
                     (cap == 0.0))
            {
                // A capacity of -1.0 or 0.0 shows a dash and leaves the notes flag alone.
                return CommonConstants.SYMBOL_DASH;
            }
            else if (cap < 0.00)
            {
                bAnyNotesApplicable = true;
                // Any other negative capacity shows the computation-undefined symbol.
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            else
            {
                if (cap < vol)
                {
                    tempString = CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " ";
                    bAnyNotesApplicable = true;
                }

                // The platoon check runs second and assigns rather than appends. When both
                // conditions hold, only the platoon symbol precedes the value.
                if (isAllConflictingVolumeInPlatoon)
                {
                    tempString = CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + " ";
                    bAnyNotesApplicable = true;
                }

                // Capacity is appended with plain ToString and no rounding, unlike the other
                // PrefixSymbols methods.
                tempString += cap.ToString();
                return tempString;
            }
        }


        /// <summary>
        /// Uses the same -2.0, -1.0 and other-negative codes as the capacity formatter.
        /// Non-negative ratios are rounded away from zero, so 1.23456 with three decimals gives
        /// 1.235.
        /// </summary>
        public static string PrefixSymbols_VCRatio(
            ref bool bAnyNotesApplicable,
            double value_HCMLaneVCRatio = 0.00,
            int decimalPos = 3)
        {
            if (value_HCMLaneVCRatio == -2.0)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if (value_HCMLaneVCRatio == -1.0)
            {
                return CommonConstants.SYMBOL_DASH;
            }
            else if (value_HCMLaneVCRatio < 0.00)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            else
            {
                return Math.Round(
                    value_HCMLaneVCRatio, decimalPos, MidpointRounding.AwayFromZero).ToString();
            }
        }


        /// <summary>
        /// Negative codes are handled as for the ratio. A delay above 300 gains a prefix symbol but
        /// does not set the notes flag. For example, 312.46 with one decimal gives that symbol, a
        /// space, and 312.5.
        /// </summary>
        public static string PrefixSymbols_Delay(ref bool bAnyNotesApplicable, double delay = 0.00, int decimalPos = 1)
        {
            var tempString = string.Empty;

            if (delay == -2.0)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if (delay == -1.0)
            {
                return CommonConstants.SYMBOL_DASH;
            }
            else if (delay < 0.00)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            else
            {
                if (delay > 300.0)
                {
                    tempString = CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + " ";
                }

                tempString += Math.Round(delay, decimalPos, MidpointRounding.AwayFromZero).ToString();
                return tempString;
            }
        }

        /// <summary>
        /// A level of service of N becomes the computation-undefined symbol and sets the flag. Any
        /// other text, including the empty default, is returned unchanged.
        /// </summary>
        public static string PrefixSymbols_LOS(ref bool bAnyNotesApplicable, string LOS = "")
        {
            if (LOS == "N")
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }

            return LOS;
        }

        /// <summary>
        /// Unlike the other formatters, negative values other than -2.0 and -1.0 give an empty
        /// string and leave the notes flag unset.
        /// </summary>
        public static string PrefixSymbols_QueueLength(
            ref bool bAnyNotesApplicable,
            double value_HCM95thPercQue = 0.00,
            int decimalPos = 1)
        {
            if (value_HCM95thPercQue == -2.0)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if (value_HCM95thPercQue == -1.0)
            {
                return CommonConstants.SYMBOL_DASH;
            }
            else if (value_HCM95thPercQue < 0.00)
            {
                return string.Empty;
            }
            else
            {
                return Math.Round(
                    value_HCM95thPercQue, decimalPos, MidpointRounding.AwayFromZero).ToString();
            }
        }

        // Private Methods (20) 

        private static HCM6th_MovementInformationT GetCorrespondingMovement(
            HCM6thApproachInformationT correspondingApproach,
            TCApproach currentApproach,
            DirectionEnum currentDirectionEnum)
        {
            // Maps a model lane-group direction to one of the approach's four result movements.
            // The choice depends on which lane groups exist. If a LN_LEFT_TURN_2 group exists,
            // LN_LEFT_TURN reads movementThru. If both left groups exist, LN_THRU reads
            // movementRight, and if both right groups exist it reads movementLeft. If a
            // LN_RIGHT_TURN_2 group exists, LN_RIGHT_TURN reads movementThru.
            var correspondingMovement = new HCM6th_MovementInformationT();
            correspondingMovement = default(HCM6th_MovementInformationT);
            // Five flags, one per direction from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2 at indexes 0 to
            // 4, filled by BuildDirectionTable.
            bool[] interimTable = new bool[] {false, false, false, false, false};

            // U-turns map straight to movementU, before the table is built.
            if (currentDirectionEnum == DirectionEnum.LN_U_TURN)
            {
                correspondingMovement = correspondingApproach.movementU;
                return correspondingMovement;
            }

            BuildDirectionTable(ref interimTable, currentApproach);

            if (currentDirectionEnum == DirectionEnum.LN_LEFT_TURN_2)
            {
                correspondingMovement = correspondingApproach.movementLeft;
                return correspondingMovement;
            }

            if (currentDirectionEnum == DirectionEnum.LN_LEFT_TURN)
            {
                if (interimTable[0] == true)
                {
                    correspondingMovement = correspondingApproach.movementThru;
                }
                else
                {
                    correspondingMovement = correspondingApproach.movementLeft;
                }

                return correspondingMovement;
            }

            if (currentDirectionEnum == DirectionEnum.LN_THRU)
            {
                // If both left-side groups and both right-side groups exist, the left-side test
                // comes first, so LN_THRU reads movementRight.
                if ((interimTable[0] == true) && (interimTable[1] == true))
                {
                    correspondingMovement = correspondingApproach.movementRight;
                }
                else if ((interimTable[3] == true) && (interimTable[4] == true))
                {
                    correspondingMovement = correspondingApproach.movementLeft;
                }
                else
                {
                    correspondingMovement = correspondingApproach.movementThru;
                }

                return correspondingMovement;
            }

            if (currentDirectionEnum == DirectionEnum.LN_RIGHT_TURN)
            {
                if (interimTable[4] == true)
                {
                    correspondingMovement = correspondingApproach.movementThru;
                }
                else
                {
                    correspondingMovement = correspondingApproach.movementRight;
                }

                return correspondingMovement;
            }

            if (currentDirectionEnum == DirectionEnum.LN_RIGHT_TURN_2)
            {
                correspondingMovement = correspondingApproach.movementRight;
                return correspondingMovement;
            }

            // Directions outside the handled set get the zeroed default movement.
            return correspondingMovement;
        }

        /// <summary>
        /// Copies each computed platoon-blockage proportion back to the lane group as an overridden
        /// whole-number percentage. InitializeIntersectionData divides that percentage by 100 on
        /// the next run.
        /// </summary>
        private static void UpdatePlatoonBlockageTimeValue(
            TCIntersection currentNode,
            ref HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
            HCM6thApproachInformationT correspondingApproach = new HCM6thApproachInformationT();
            HCM6th_MovementInformationT correspondingMovement = new HCM6th_MovementInformationT();
            var counterDirection = DirectionEnum.LN_NONE;

            if (currentNode == null)
            {
                return;
            }

            for (var approachIndex = (int) Approach.SIM_NORTH_APPROACH;
                approachIndex <= (int) Approach.SIM_INVALID_APPROACH;
                approachIndex++)
            {
                if (currentNode.mApproachs[approachIndex] != null)
                {
                    // Looks the approach up by model slot index. If no result approach matches,
                    // the zeroed default is used, and its 0.0 proportion is written as 0.
                    correspondingApproach = GetCorrespondingApproach(approachIndex, hcmInPtrTWSC);

                    counterDirection = DirectionEnum.LN_U_TURN;

                    while (counterDirection <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        // Every lane group that exists gets a value. This includes groups that
                        // InitializeIntersectionData skipped, which take whichever slot
                        // GetCorrespondingMovement selects.
                        if (currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection] != null)
                        {
                            correspondingMovement = GetCorrespondingMovement(
                                correspondingApproach,
                                currentNode.mApproachs[approachIndex],
                                counterDirection);

                            // A proportion still at the -1.0 sent for non-overridden inputs is
                            // stored as an override of -1.
                            if (correspondingMovement.proportionTimeBlockedByPlatoon == -1.0)
                            {
                                currentNode
                                        .mApproachs[approachIndex].lngrps[(byte) counterDirection]
                                        .laneGroupScenario.
                                        mHCM6thBlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(-1);
                            }
                            else
                            {
                                // The proportion is scaled to a percentage and rounded away from
                                // zero, so 0.256 is stored as 26.
                                currentNode
                                        .mApproachs[approachIndex].lngrps[(byte) counterDirection]
                                        .laneGroupScenario.
                                        mHCM6thBlockageTimeOrPlatoonRatio =
                                    GrapHelpUnitUnit.OverrideData(
                                        (int) Math.Round(
                                            correspondingMovement
                                                .proportionTimeBlockedByPlatoon *
                                            100.00,
                                            0, MidpointRounding.AwayFromZero));
                            }
                        }

                        counterDirection++;
                    }
                }
            }
        }

        /// <summary>
        /// The network is cast straight to TSNetwork. A null node or null network gives 0.0. The
        /// minute value is divided by CONVERT_MINUTE_TO_HOUR.
        /// </summary>
        private static double GetLengthOfAnalysisPeriod(TCNode inputNode)
        {
            var durationOfAnalysisPeriod = 0.0;
            TSNetwork currentNetwork = null;

            if (inputNode != null)
            {
                currentNetwork = (TSNetwork) inputNode.mNodeNet;

                if (currentNetwork != null)
                {
                    durationOfAnalysisPeriod =
                        currentNetwork.networkScenario.mAnalysisPeriodMins /
                        CommonConstants.CONVERT_MINUTE_TO_HOUR;
                }
            }

            return durationOfAnalysisPeriod;
        }

        /// <summary>
        /// Same lookup pattern as GetLengthOfAnalysisPeriod. The length is returned in network
        /// units, and metric scaling is left to the caller.
        /// </summary>
        private static double GetVehicleLength(TCNode inputNode)
        {
            var vehicleLength = 0.0;
            TSNetwork currentNetwork = null;

            if (inputNode != null)
            {
                currentNetwork = (TSNetwork) inputNode.mNodeNet;

                if (currentNetwork != null)
                {
                    vehicleLength = currentNetwork.mVehLength;
                }
            }

            return vehicleLength;
        }

        /// <summary>
        /// Returns the network's pedestrian speed, or 0.0 without a node or network. Metric scaling
        /// is again left to the caller.
        /// </summary>
        private static double GetPedSpeed(TCNode inputNode)
        {
            var pedSpeed = 0.0;
            TSNetwork currentNetwork = null;

            if (inputNode != null)
            {
                currentNetwork = (TSNetwork) inputNode.mNodeNet;

                if (currentNetwork != null)
                {
                    pedSpeed = currentNetwork.networkScenario.mPedSpeed;
                }
            }

            return pedSpeed;
        }

        /// <summary>
        /// Returns true when a neighbour's sharing points toward this group. That is the case when
        /// the nearest existing group on the lower-direction side has a shared code of 2 or 3, or
        /// the nearest on the higher-direction side has 1 or 3. Otherwise it returns false.
        /// </summary>
        private static bool CurrentLaneGroupIsNotSharedByNeighbor(
            TCNode currentNode,
            int i,
            DirectionEnum currentLaneGroupDir)
        {
            var leftNeighborDir = DirectionEnum.LN_NONE;
            var rightNeighborDir = DirectionEnum.LN_NONE;

            leftNeighborDir = GetLeftNeighborDirection(currentNode.mApproachs[i], currentLaneGroupDir);
            // NOT_DEFINED means there is no neighbour on that side, so that side's test is
            // skipped.
            if ((byte) leftNeighborDir != (byte) CommonConstants.NOT_DEFINED)
            {
                var sharedCode = GetSharedCode(currentNode, i, leftNeighborDir);
                if ((sharedCode == 2) ||
                    (sharedCode == 3))
                {
                    return true;
                }
            }

            rightNeighborDir = GetRightNeighborDirection(currentNode.mApproachs[i], currentLaneGroupDir);
            if ((byte) rightNeighborDir != (byte) CommonConstants.NOT_DEFINED)
            {
                var sharedCode = GetSharedCode(currentNode, i, rightNeighborDir);
                if ((sharedCode == 1) ||
                    (sharedCode == 3))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a two-bit code from the approach's share directions for this group. It adds 1
        /// when the left share direction's lane group exists and mIsSharedBySettings is set, and
        /// adds 2 for the right. Both set gives 1 + 2 = 3. A missing approach or lane group gives
        /// 0.
        /// </summary>
        private static int GetSharedCode(
            TCNode aCurrentNode,
            int aCurrentApproachIndex,
            DirectionEnum aCurrentDirection)
        {
            var tempShareResult = 0;
            var leftDir = DirectionEnum.LN_NONE;
            var rightDir = DirectionEnum.LN_NONE;

            if (aCurrentNode.mApproachs[aCurrentApproachIndex] == null ||
                aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) aCurrentDirection] == null)
            {
                return tempShareResult;
            }

            // GetShareDirections takes the right direction before the left one, the reverse of the
            // local declaration order.
            aCurrentNode.mApproachs[aCurrentApproachIndex].GetShareDirections(
                aCurrentDirection, ref rightDir, ref leftDir);
            if ((leftDir != DirectionEnum.LN_NONE) &&
                (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) leftDir] != null) &&
                (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) leftDir].mIsSharedBySettings))
            {
                tempShareResult = 1;
            }

            if ((rightDir != DirectionEnum.LN_NONE) &&
                (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) rightDir] != null) &&
                (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(int) rightDir].mIsSharedBySettings))
            {
                tempShareResult = tempShareResult + 2;
            }

            return tempShareResult;
        }

        /// <summary>
        /// Returns the overridable FPercShared as a double, but only when the group has lanes and
        /// LaneGroupIsSharedWithMain holds for the direction. Otherwise it returns 0.0.
        /// </summary>
        private static double GetTrafficInSharedLane(
            TCNode currentNode,
            int i,
            DirectionEnum j)
        {
            double percShared = 0.0;

            if ((currentNode.mApproachs[i].lngrps[(byte) j].mLaneGroupLanesNumber > 0) &&
                currentNode.mApproachs[i].LaneGroupIsSharedWithMain(
                    j))
            {
                percShared = GrapHelpUnitUnit.OverridableToInt(
                    currentNode.mApproachs[i].lngrps[(byte) j].laneGroupScenario
                        .FPercShared);
                return percShared;
            }

            return percShared;
        }

        /// <summary>
        /// Walks from LN_RIGHT_TURN_2 down to LN_LEFT_TURN_2 and returns the first existing lane
        /// group below the given direction. For example, with groups at LN_LEFT_TURN and LN_THRU, a
        /// LN_THRU input returns LN_LEFT_TURN.
        /// </summary>
        private static DirectionEnum GetLeftNeighborDirection(
            TCApproach currentApproach,
            DirectionEnum currentLaneGroupDirection)
        {
            var leftNeighborGroupDirection = DirectionEnum.LN_NONE;
            var counterDirection = DirectionEnum.LN_NONE;
            var passedDirection = false;

            // Returned when no such group exists. That covers the lowest existing direction and
            // any direction outside the walked range, such as LN_U_TURN.
            leftNeighborGroupDirection =
                (DirectionEnum) (byte) CommonConstants.NOT_DEFINED;

            for (counterDirection = DirectionEnum.LN_RIGHT_TURN_2;
                counterDirection >= DirectionEnum.LN_LEFT_TURN_2;
                counterDirection--)
            {
                // This test comes before the match test, so the given direction itself is never
                // returned.
                if ((passedDirection == true) && (currentApproach.lngrps[(int) counterDirection] != null))
                {
                    leftNeighborGroupDirection = counterDirection;
                    return leftNeighborGroupDirection;
                }

                if (counterDirection == currentLaneGroupDirection)
                {
                    passedDirection = true;
                }
            }

            return leftNeighborGroupDirection;
        }

        /// <summary>
        /// The mirror of GetLeftNeighborDirection. It walks upward and returns the first existing
        /// lane group above the given direction, or NOT_DEFINED.
        /// </summary>
        private static DirectionEnum GetRightNeighborDirection(
            TCApproach currentApproach,
            DirectionEnum currentLaneGroupDirection)
        {
            var rightNeighborGroupDirection = DirectionEnum.LN_NONE;
            var counterDirection = DirectionEnum.LN_NONE;
            var passedDirection = false;

            rightNeighborGroupDirection =
                (DirectionEnum) (byte) CommonConstants.NOT_DEFINED;

            for (counterDirection = DirectionEnum.LN_LEFT_TURN_2;
                counterDirection <= DirectionEnum.LN_RIGHT_TURN_2;
                counterDirection++)
            {
                if ((passedDirection == true) && (currentApproach.lngrps[(int) counterDirection] != null))
                {
                    rightNeighborGroupDirection = counterDirection;
                    return rightNeighborGroupDirection;
                }

                if (counterDirection == currentLaneGroupDirection)
                {
                    passedDirection = true;
                }
            }

            return rightNeighborGroupDirection;
        }

        /// <summary>
        /// Resets the table and then marks each direction that has a lane group. LN_LEFT_TURN_2
        /// through LN_RIGHT_TURN_2 map to indexes 0 to 4. The reset lets one array be reused across
        /// approaches.
        /// </summary>
        private static void BuildDirectionTable(
            ref Boolean[] interimTable,
            TCApproach currentApproach)
        {
            var counterDirection = DirectionEnum.LN_NONE;

            for (var directionIndex = 0; directionIndex <= 4; directionIndex++)
            {
                interimTable[directionIndex] = false;
            }

            for (counterDirection = DirectionEnum.LN_LEFT_TURN_2;
                counterDirection <= DirectionEnum.LN_RIGHT_TURN_2;
                counterDirection++)
            {
                if (currentApproach.lngrps[(int) counterDirection] != null)
                {
                    if (counterDirection == DirectionEnum.LN_LEFT_TURN_2)
                    {
                        interimTable[0] = true;
                    }
                    else if (counterDirection == DirectionEnum.LN_LEFT_TURN)
                    {
                        interimTable[1] = true;
                    }
                    else if (counterDirection == DirectionEnum.LN_THRU)
                    {
                        interimTable[2] = true;
                    }
                    else if (counterDirection == DirectionEnum.LN_RIGHT_TURN)
                    {
                        interimTable[3] = true;
                    }
                    else if (counterDirection == DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        interimTable[4] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Compares only the first two characters of the slot's label with the result approach's
        /// recordName. Each sbyte is compared numerically with its char.
        /// </summary>
        private static bool IsCurrentApproachCorresponding(
            int currentApproachIndex,
            HCM6thApproachInformationT potentialCorrespondingApproach)
        {
            var currentApproachRecordName =
                GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentApproachIndex - 1];
            var tempArray = new char[2];
            // CopyTo requires the label to have at least two characters.
            currentApproachRecordName.CopyTo(0, tempArray, 0, 2);

            for (var characterIndex = 0; characterIndex <= 1; characterIndex++)
            {
                if (potentialCorrespondingApproach.recordName[characterIndex] != tempArray[characterIndex])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Allocates and zeroes every buffer that InitializeIntersectionData and the computation
        /// use. That is a 100-byte error message, ten approach slots, and the four major and minor
        /// result approaches.
        /// </summary>
        private static void ClearCurrentData(ref HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
            hcmInPtrTWSC.Value.concernedIntersectionID = 0;
            hcmInPtrTWSC.Value.isIntersectionCompliant = 0;
            hcmInPtrTWSC.Value.errorMessage = new sbyte[100];

            for (var messageIndex = 0; messageIndex <= 99; messageIndex++)
            {
                hcmInPtrTWSC.Value.errorMessage[messageIndex] = 0;
            }

            hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection = 0.0;
            hcmInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = 0.0;
            hcmInPtrTWSC.Value.IntersectionInformation.nodeType = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.numberOfApproaches = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = 0.0;
            hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = 0.0;
            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection =
                new HCM6thApproachInformationT[10];

            for (var approachIndex = 0;
                approachIndex <= 9;
                approachIndex++)
            {
                ClearCurrentApproachData(
                    ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[approachIndex]);
            }

            // The four result approaches are cleared as well, so GetCorrespondingApproach always
            // finds allocated recordName buffers, even when the computation fills none of them.
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1);
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2);
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1);
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2);
        }

        /// <summary>
        /// Sets up one approach: five-byte record name, ten-entry per-lane result arrays, three
        /// 30-entry lane tables, eight movement slots and four result movements.
        /// </summary>
        private static void ClearCurrentApproachData(ref HCM6thApproachInformationT currentApproach)
        {
            currentApproach.recordName = new sbyte[5];
            currentApproach.actualCapacity_Lane = new double[10];
            currentApproach.delayMinorApproach_Lane = new double[10];
            currentApproach.levelOfService_lane = new sbyte[10];
            currentApproach.queueLength_Lane = new double[10];
            currentApproach.volumeToCapacityRatio = new double[10];

            for (int laneIndex = 0; laneIndex < 10; laneIndex++)
            {
                currentApproach.actualCapacity_Lane[laneIndex] = 0.0;
                currentApproach.delayMinorApproach_Lane[laneIndex] = 0.0;
                currentApproach.levelOfService_lane[laneIndex] = 0;
                currentApproach.queueLength_Lane[laneIndex] = 0.0;
                currentApproach.volumeToCapacityRatio[laneIndex] = 0.0;
            }

            currentApproach.controlDelay_approach = 0.0;
            currentApproach.cycleLengthOfUpstreamSignal = 0.0;
            currentApproach.doesUpstreamRefPhasePointToNode = false;
            currentApproach.isDownstreamSignalPresent = false;
            currentApproach.isUpstreamSignalPresent = false;
            currentApproach.lengthOfUpstreamSignalSegment = 0.0;
            currentApproach.levelOfService_approach = '\0';
            currentApproach.median = 0;
            currentApproach.numberOfLanes = 0;
            currentApproach.numberOfMovements = 0;
            currentApproach.numberOfVehiclesInPlatoon = 0;
            currentApproach.offsetCoordinatedUpstreamPhase = 0;
            currentApproach.pedVolume = 0;
            currentApproach.signControl = 0;
            currentApproach.speedOfUpstreamSignalSegment = 0.0;
            currentApproach.twoWayLeftTurnLane = 0;
            currentApproach.numberOfVehiclesInMedianStorage = 0;

            // The lane tables hold ten lanes of three entries each, addressed as lane times 3 plus
            // entry, so lane 4, entry 2 is index 14.
            currentApproach.table_MovementsPresentInLane =
                new bool[30];
            currentApproach.table_PrimaryMovementInLane =
                new bool[30];
            currentApproach.table_ProportionMovementInLane =
                new double[30];

            for (var laneCounter = 0; laneCounter < 10; laneCounter++)
            {
                for (int proportionIndex = 0;
                    proportionIndex < 3;
                    proportionIndex++)
                {
                    currentApproach.table_MovementsPresentInLane[
                        laneCounter * 3 +
                        proportionIndex] = false;
                    currentApproach.table_PrimaryMovementInLane[
                        laneCounter * 3 +
                        proportionIndex] = false;
                    currentApproach.table_ProportionMovementInLane[
                        laneCounter * 3 +
                        proportionIndex] = 0.0;
                }
            }

            // Eight movement slots, which caps how many movements InitializeIntersectionData may
            // write per approach.
            currentApproach.movementsAtIntersection =
                new HCM6th_MovementInformationT[8];

            for (var movementIndex = 0;
                movementIndex <= 7;
                movementIndex++)
            {
                ClearCurrentMovementData(ref currentApproach.movementsAtIntersection[movementIndex]);
            }

            // The U, left, through and right result movements that GetCorrespondingMovement reads
            // are cleared too.
            ClearCurrentMovementData(ref currentApproach.movementU);
            ClearCurrentMovementData(ref currentApproach.movementLeft);
            ClearCurrentMovementData(ref currentApproach.movementThru);
            ClearCurrentMovementData(ref currentApproach.movementRight);
        }

        /// <summary>
        /// Zeroes every input and output field of a movement and gives it fresh five-byte name
        /// buffers. A reused structure therefore carries nothing from a previous node.
        /// </summary>
        private static void ClearCurrentMovementData(ref HCM6th_MovementInformationT currentMovement)
        {
            currentMovement.recordName = new sbyte[5];
            currentMovement.destinationApproachRecordName = new sbyte[5];

            for (var characterIndex = 0; characterIndex <= 4; characterIndex++)
            {
                currentMovement.recordName[characterIndex] = 0;
                currentMovement.destinationApproachRecordName[characterIndex] = 0;
            }

            currentMovement.hasPropTimeBlockedBeenOverWritten = false;
            currentMovement.isAllConflictingVolumeInPlatoon = false;
            currentMovement.LOS_Movement = '\0';
            currentMovement.numberOfLanes = 0;
            currentMovement.volume = 0;
            currentMovement.peds = 0;
            currentMovement.peakHourFactor = 0.0;
            currentMovement.growthFactor = 0.0;
            currentMovement.proportionOfHeavyVehicles = 0.0;
            currentMovement.sharedCode = 0;
            currentMovement.width = 0;
            currentMovement.storage = 0.0;
            currentMovement.grade = 0;
            currentMovement.rightChannelized = 0;
            currentMovement.rightRadius = 0;
            currentMovement.trafficInSharedLane = 0.0;
            currentMovement.destinationNode = 0;
            currentMovement._flowRate = 0.0;
            currentMovement._conflictingFlowRate = 0.0;
            currentMovement._conflictingFlowRate_stage1 = 0.0;
            currentMovement._conflictingFlowRate_stage2 = 0.0;
            currentMovement._criticalHeadway = 0.0;
            currentMovement._criticalHeadway_stage1 = 0.0;
            currentMovement._criticalHeadway_stage2 = 0.0;
            currentMovement._followUpHeadway = 0.0;
            currentMovement._potentialCapacity = 0.0;
            currentMovement._potentialCapacity_stage1 = 0.0;
            currentMovement._potentialCapacity_stage2 = 0.0;
            currentMovement.proportionTimeBlockedByPlatoon = 0.0;
            currentMovement.proportionTimeBlockedByPlatoon_stage1 = 0.0;
            currentMovement.proportionTimeBlockedByPlatoon_stage2 = 0.0;
            currentMovement._movementCapacity = 0.0;
            currentMovement._movementCapacity_stage1 = 0.0;
            currentMovement._movementcapacity_stage2 = 0.0;
            currentMovement._movementCapacity_TwoStage = 0.0;
            currentMovement.delay_Movement = 0.0;
            currentMovement.QueueLength_Movement = 0.0;
            currentMovement.volumeToCapacityRatio = 0.0;
        }

        /// <summary>
        /// True as soon as any stop-controlled approach has more than three lanes, counted by
        /// GetNumberOfLanesOnCurrentApproach. For example, two left lanes plus one through plus one
        /// right gives four, which is true.
        /// </summary>
        private static bool doesMinorApproachHaveMoreThanThreeLanes(TCIntersection currentNode)
        {
            for (var approachIndex = (int) Approach.SIM_NORTH_APPROACH;
                approachIndex <= (int) Approach.SIM_INVALID_APPROACH;
                approachIndex++)
            {
                if ((currentNode.mApproachs[approachIndex] != null) &&
                    (currentNode.mApproachs[approachIndex].approachScenario.mApproachUnsigType ==
                     SIM_UnsigAproachType.UNSIGNAL_STOP) &&
                    (GetNumberOfLanesOnCurrentApproach(currentNode.mApproachs[approachIndex]) >
                     3))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool doesMajorApproachHaveMoreThanThreeThruLanes(TCIntersection currentNode)
        {
            for (var approachIndex = (int) Approach.SIM_NORTH_APPROACH;
                approachIndex <= (int) Approach.SIM_INVALID_APPROACH;
                approachIndex++)
            {
                if (currentNode.mApproachs[approachIndex] != null)
                {
                    if (currentNode.mApproachs[approachIndex].approachScenario.mApproachUnsigType ==
                        SIM_UnsigAproachType.UNSIGNAL_STOP)
                    {
                        continue;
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
        /// Free approaches count only the LN_THRU group's lanes, so through 2 plus left 1 gives 2.
        /// Other approaches sum every group from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2, so left 1,
        /// through 1 and right 1 gives 3, and U-turn lanes are left out. A null approach gives 0.
        /// </summary>
        private static int GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach)
        {
            var numberOfLanes = 0;
            var counterDirection = DirectionEnum.LN_NONE;

            if (currentApproach == null)
            {
                return numberOfLanes;
            }

            if (currentApproach.approachScenario.mApproachUnsigType ==
                SIM_UnsigAproachType.UNSIGNAL_FREE)
            {
                if (currentApproach.lngrps[(int) DirectionEnum.LN_THRU] != null)
                {
                    numberOfLanes = currentApproach.lngrps[(int) DirectionEnum.LN_THRU].mLaneGroupLanesNumber;
                }
                else
                {
                    numberOfLanes = 0;
                }
            }
            else
            {
                for (counterDirection = DirectionEnum.LN_LEFT_TURN_2;
                    counterDirection <= DirectionEnum.LN_RIGHT_TURN_2;
                    counterDirection++)
                {
                    if (currentApproach.lngrps[(int) counterDirection] != null)
                    {
                        numberOfLanes += currentApproach.lngrps[(int) counterDirection].mLaneGroupLanesNumber;
                    }
                }
            }

            return numberOfLanes;
        }

        /// <summary>
        /// Copies the four computed headways back to every existing lane group, whether or not the
        /// user had changed them. The user-changed flags are left alone, so
        /// InitializeIntersectionData sends these values again only where a flag is set.
        /// </summary>
        private static void UpdateHeadway(
            TCIntersection currentNode,
            ref HCM6th_InStructPtrTWSC hcmInPtrTWSC)
        {
            var correspondingApproach = new HCM6thApproachInformationT();
            var correspondingMovement = new HCM6th_MovementInformationT();
            var counterDirection = DirectionEnum.LN_NONE;

            if (currentNode == null)
            {
                return;
            }

            for (var approachIndex = (int) Approach.SIM_NORTH_APPROACH;
                approachIndex <= (int) Approach.SIM_INVALID_APPROACH;
                approachIndex++)
            {
                if (currentNode.mApproachs[approachIndex] != null)
                {
                    // Looks the approach up by model slot index. A group with no matching result
                    // approach receives 0.0 for all four headways from the zeroed default.
                    correspondingApproach = GetCorrespondingApproach(approachIndex, hcmInPtrTWSC);

                    counterDirection = DirectionEnum.LN_U_TURN;

                    while (counterDirection <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        if (currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection] != null)
                        {
                            correspondingMovement = GetCorrespondingMovement(
                                correspondingApproach,
                                currentNode.mApproachs[approachIndex],
                                counterDirection);

                            var tempLG = currentNode.mApproachs[approachIndex].lngrps[(byte) counterDirection];
                            tempLG.laneGroupScenario.mHCM6thTWSC_CriticalHeadway =
                                correspondingMovement._criticalHeadway;
                            tempLG.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage1 =
                                correspondingMovement._criticalHeadway_stage1;
                            tempLG.laneGroupScenario.mHCM6thTWSC_CriticalHeadwayStage2 =
                                correspondingMovement._criticalHeadway_stage2;
                            tempLG.laneGroupScenario.mHCM6thTWSC_FollowUpHeadway =
                                correspondingMovement._followUpHeadway;
                        }

                        counterDirection++;
                    }
                }
            }
        }

        #endregion // Methods
    }

    #endregion // Classes
}
#pragma warning restore CS1591 // Restore warning
