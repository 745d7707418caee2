/*
 * Builds the HCM 2010 two-way-stop input record from an unsignalized intersection, runs the
 * two-way-stop engine on it, writes selected engine results back into the lane-group scenarios,
 * and formats result values for display. InitializeIntersectionData must run first. It clears the
 * shared input pointer, fills the intersection, approach and movement data, and returns a lane
 * total that CallTwoWayStopDLL uses as a gate before calling the engine. After a run, the engine's
 * major and minor approach records are matched to node approaches by the first two characters of
 * their record names. Each lane group's direction then picks one of that record's four movement
 * slots. IsCurrentIntersectionTwoWayStop checks eligibility, and the PrefixSymbols methods turn
 * sentinel result values into note symbols.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System;
using System.Linq;
using SynchroStudioCore.Synchro.DataModels.TIA;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{

    /// <summary>
    /// Holds no state of its own: every working member is static, and data moves only through the
    /// HCM2010_InStructPtrTWSC argument and the node model passed in.
    /// </summary>
    public class HCM2010_TWSCSupport
    {

        #region Delegates - Don't do it
        private delegate void CallTwoWayStopDLL_DoDebugDump(ref HCM2010_InStructPtrTWSC aInput);
        private delegate void CallTwoWayStopDLL_DoDebugDumpIntersectionInformation(HCM2010_IntersectionInformationT aInput);
        private delegate void CallTwoWayStopDLL_DoDebugDumpApproach(HCM2010_ApproachInformationT aInput);
        private delegate void CallTwoWayStopDLL_DoDebugDumpMovement(HCM2010_MovementInformationT aInput);
        private delegate void CallTwoWayStopDLL_DoWriteToFile(string aToBeWritten, string aFileName = "DataDumpHCM2010TWSC.txt", bool aCreateNewFile = false);
        #endregion



        public HCM2010_TWSCSupport()
        {
        }

        //Taken from input transfer: TranslateHCM2010TWSC()
        public static int InitializeIntersectionData(TCIntersection currentNode, ref HCM2010_InStructPtrTWSC hcmInPtrTWSC)
        {
            // currentApproachIndex is the packed slot in approachesAtIntersection and advances
            // only for approaches that have lanes, so it can differ from the approach id used to
            // read the node. currentMovementIndex works the same way within one approach.
            int currentApproachIndex     =  0 ;
            int currentMovementIndex     =  0 ;
            // Summed from ApproachLanesNumber over the packed approaches and returned.
            // CallTwoWayStopDLL skips the engine when it is zero. With a null node nothing is
            // filled, the pointer is left as given, and 0 comes back.
            int totalNumberOfLanesAtNode =  0 ;

            CoordinationHCM2010 myLocalSupportClass = new CoordinationHCM2010();

            DirectionEnum currentDirection = DirectionEnum.LN_NONE;
            TCLaneGroup   currentLaneGroup = null;

            string qualifiedName           = string.Empty;
            int    currentMedianWidth      =  0;
            int    currentApproachLaneCount;

            if (currentNode != null)
            {
                // A null pointer is replaced by a new one; because the parameter is by ref, the
                // caller receives the new object.
                if(hcmInPtrTWSC == null)
                {
                    //Don't know the intended use case of an incoming null TWSC pointer
                    //Solving for null reference exception
                    hcmInPtrTWSC = new HCM2010_InStructPtrTWSC();
                }

                // Clearing first allocates fresh zeroed arrays for names, lanes and movements. The
                // name copies below rely on the zeros after the copied characters, and fields that
                // are not set below, such as storage or headways the user did not change, stay 0.
                ClearCurrentData(ref hcmInPtrTWSC);

                //Intersection Information
                hcmInPtrTWSC.Value.concernedIntersectionID = currentNode.mNodeId;
                hcmInPtrTWSC.Value.IntersectionInformation.nodeType = (byte)(HCM2010_nodeType.NODE_TYPE_TWSC);
                // Analysis period in minutes divided by 60.0, so a 15-minute period gives 0.25.
                hcmInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = GetLengthOfAnalysisPeriod(currentNode);
                hcmInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = currentNode.nodeScenario.mHCMUseUpstreamSignal;
                hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = GetVehicleLength(currentNode);
                hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = GetPedSpeed(currentNode);
                // Intersection and approach control delays go in as VALUE_NOT_APPLICABLE, the same
                // sentinel the formatters below show as a dash.
                hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection = CommonConstants.VALUE_NOT_APPLICABLE;

                // In metric networks the vehicle length is divided by 10 and then scaled by
                // METER_TO_FEET with no rounding, while pedestrian speed is only scaled by
                // METER_TO_FEET.
                if (currentNode.mNodeNet.mIsMetric)
                {
                    hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = (hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength / 10) * GrapHelpUnitUnit.METER_TO_FEET;
                    hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed * GrapHelpUnitUnit.METER_TO_FEET;
                }

                // Approach ids run from EastApp to NWApp. The world-point label table is read at
                // id minus one throughout this class.
                for (int currentApproachId = (int)ApproachIndexEnum.EastApp;
                         currentApproachId <= (int)ApproachIndexEnum.NWApp;
                         ++currentApproachId)
                {
                    if (currentNode.mApproachs[currentApproachId] != null)
                    {
                        // For a free approach this counts only the through group's lanes; for
                        // other approaches it sums all lane groups. A free approach without
                        // through lanes is therefore left out of the record entirely.
                        currentApproachLaneCount = GetNumberOfLanesOnCurrentApproach(currentNode.mApproachs[currentApproachId]);

                        if (currentApproachLaneCount > 0)
                        {
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].numberOfLanes = currentApproachLaneCount;
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].controlDelay_approach = CommonConstants.VALUE_NOT_APPLICABLE;

                            // Each label character is narrowed to sbyte and copied into the
                            // five-byte recordName. The label must not be longer than that array,
                            // or Array.Copy throws. The trailing zero bytes come from the clearing
                            // step. The first two characters are what
                            // IsCurrentApproachCorresponding later compares.
                            Array.Copy(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentApproachId - 1].ToCharArray()
                                                                                                                .Select(x => (sbyte)x)
                                                                                                                .ToArray(),
                                       hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].recordName,
                                       GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentApproachId - 1].Length);

                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].median = GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[currentApproachId].FMedianWidth);
                            // The median storage count is sent as an int together with a flag that
                            // tells whether the user overrode it.
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].flagDidUserOverrideNumberOfVehiclesInMedianStorage = GrapHelpUnitUnit.DataIsOverridden(currentNode.mApproachs[currentApproachId].approachScenario.mHCM2010NumberOfVehiclesInMedianStorage);
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].numberOfVehiclesInMedianStorage = GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[currentApproachId].approachScenario.mHCM2010NumberOfVehiclesInMedianStorage);

                            if (currentNode.mNodeNet.mIsMetric)
                            {
                                currentMedianWidth = hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].median;
                                // Median example: a stored width of 36 becomes 3.6 times
                                // METER_TO_FEET, rounded to a whole number with midpoints away
                                // from zero.
                                hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].median = (int)Math.Round((((double)currentMedianWidth / 10) * GrapHelpUnitUnit.METER_TO_FEET), 0, MidpointRounding.AwayFromZero);
                            }

                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].twoWayLeftTurnLane = currentNode.mApproachs[currentApproachId].TWLTL;
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].pedVolume = currentNode.mApproachs[currentApproachId].approachScenario.mPedVolumeCrossingLeg;
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].signControl = (byte)currentNode.mApproachs[currentApproachId].approachScenario.mApproachUnsigType;

                            // The coordination helper receives this packed approach record by ref,
                            // together with the node and the packed slot index, not the approach
                            // id.
                            CoordinationHCM2010 PotentialTWSCCoordClass = new CoordinationHCM2010(ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex]);
                            PotentialTWSCCoordClass.PopulateUpstreamParametersForCurrentApproach(ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex],
                                                                                                 currentNode,
                                                                                                 currentApproachIndex);

                            // Movement slots restart at 0 for each approach. Only lane groups that
                            // pass the three filters below take a slot.
                            currentMovementIndex = 0;

                            // Walks every lane-group direction from U-turn to the second right
                            // turn; lngrps is indexed by the direction's byte value.
                            for (currentDirection = DirectionEnum.LN_U_TURN;
                                 (byte)currentDirection <= (byte)DirectionEnum.LN_RIGHT_TURN_2;
                                 currentDirection = (DirectionEnum)((byte)currentDirection + 1))
                            {
                                if (currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection] != null)
                                {
                                    // First filter: a U-turn group with no lanes and no future
                                    // volume is dropped; groups in any other direction pass.
                                    if ((currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection].mLaneGroupDirection != DirectionEnum.LN_U_TURN) ||
                                        (currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection].mLaneGroupLanesNumber > 0) ||
                                        (SynTIAIntegrationDMUnit.GetFutureVolume(currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection]) > 0))
                                    {
                                        // Second filter: a group with no lanes and no future
                                        // volume is kept only when
                                        // CurrentLaneGroupIsNotSharedByNeighbor finds an adjacent
                                        // group flagged as sharing toward it.
                                        if ((currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection].mLaneGroupLanesNumber > 0) ||
                                            (SynTIAIntegrationDMUnit.GetFutureVolume(currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection]) > 0) ||
                                            (CurrentLaneGroupIsNotSharedByNeighbor(currentNode, currentApproachId, currentDirection) == true))
                                        {
                                            // Third filter: right-turn and second-right-turn
                                            // groups are dropped when the approach's right channel
                                            // type is RT_CHANNELIZED_FREE; all other groups pass.
                                            if (((currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection].mLaneGroupDirection != DirectionEnum.LN_RIGHT_TURN) &&
                                                 (currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection].mLaneGroupDirection != DirectionEnum.LN_RIGHT_TURN_2)) ||
                                                (currentNode.mApproachs[currentApproachId].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                                            {
                                                //Movement Information
                                                ref HCM2010_MovementInformationT currentMovement = ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].movementsAtIntersection[currentMovementIndex];
                                                // currentMovement is a ref local to the array slot,
                                                // so every assignment below writes straight into the
                                                // input record rather than into a copy.
                                                currentLaneGroup = currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection];

                                                // The movement name is the approach label followed
                                                // by the direction string, which is read at the
                                                // direction's byte value minus one. The combined
                                                // length must fit in the five-byte recordName.
                                                qualifiedName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentApproachId - 1] + GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)currentDirection - 1];
                                                
                                                Array.Copy(qualifiedName.ToCharArray()
                                                                        .Select(x => (sbyte)x)
                                                                        .ToArray(),
                                                           
                                                           currentMovement.recordName,
                                                           qualifiedName.Length);

                                                currentMovement.numberOfLanes = currentLaneGroup.mLaneGroupLanesNumber;
                                                // The volume is the future volume, the same figure
                                                // the filters above tested.
                                                currentMovement.volume = SynTIAIntegrationDMUnit.GetFutureVolume(currentNode.mApproachs[currentApproachId].lngrps[(byte)currentDirection]);
                                                currentMovement.peds = currentLaneGroup.laneGroupScenario.mLaneGroupConflictPeds;
                                                currentMovement.peakHourFactor = currentLaneGroup.laneGroupScenario.mPeakHourFactor;
                                                currentMovement.growthFactor = currentLaneGroup.laneGroupScenario.growthFactor;

                                                currentMovement.proportionOfHeavyVehicles = currentLaneGroup.laneGroupScenario.mHeavyVehicles;

                                                // Share code as built by GetSharedCode: 0 none, 1
                                                // left-based share, 2 right-based share, 3 both.
                                                currentMovement.sharedCode = GetSharedCode(currentNode, currentApproachId, currentDirection);

                                                currentMovement.width = currentLaneGroup.mLaneWidth;

                                                if (currentNode.mNodeNet.mIsMetric)
                                                {
                                                    // Width example: a stored 120 becomes 12 times
                                                    // METER_TO_FEET, rounded to a whole number with
                                                    // midpoints away from zero.
                                                    currentMovement.width = (int)Math.Round(((double)(currentMovement.width) / 10) * GrapHelpUnitUnit.METER_TO_FEET, 0, MidpointRounding.AwayFromZero);
                                                }

                                                // Storage length is sent only when the approach
                                                // reports left or right storage for this group's
                                                // direction and at least one storage lane on that
                                                // side. Otherwise storage stays 0 from clearing.
                                                SIM_StorageType storageLengthToBeUsed = currentNode.mApproachs[currentApproachId].StorageType(currentLaneGroup.mLaneGroupDirection);

                                                if ((storageLengthToBeUsed == SIM_StorageType.STORAGE_LEFT) ||
                                                    (storageLengthToBeUsed == SIM_StorageType.STORAGE_RIGHT))
                                                {
                                                    SIM_LeftRightTypeEnum turnType;

                                                    if (storageLengthToBeUsed == SIM_StorageType.STORAGE_LEFT)
                                                    {
                                                        turnType = SIM_LeftRightTypeEnum.SIM_LEFT;
                                                    }
                                                    else
                                                    {
                                                        turnType = SIM_LeftRightTypeEnum.SIM_RIGHT;
                                                    }

                                                    if ((currentNode.mApproachs[currentApproachId].mFStorageLanes[(byte)turnType]) >= 1)
                                                    {
                                                        currentMovement.storage = Convert.ToDouble(currentNode.mApproachs[currentApproachId].mStorageLength[(byte)turnType]);
                                                    }
                                                }

                                                currentMovement.grade = currentNode.mApproachs[currentApproachId].mGrade;

                                                // The channel type is sent as stored.
                                                // Free-channelized right turns never get this far
                                                // because the third filter removed them.
                                                currentMovement.rightChannelized = currentNode.mApproachs[currentApproachId].mRightChannelType;

                                                currentMovement.rightRadius = currentNode.mApproachs[currentApproachId].RightRadius;

                                                if (currentNode.mNodeNet.mIsMetric)
                                                {
                                                    // Right radius uses the same divide-by-10, then
                                                    // METER_TO_FEET, then round-away-from-zero
                                                    // conversion as width.
                                                    currentMovement.rightRadius = (int)Math.Round(((double)(currentMovement.rightRadius) / 10) * GrapHelpUnitUnit.METER_TO_FEET, 0, MidpointRounding.AwayFromZero);
                                                }

                                                // This is the raw FPercShared value, such as 40, not
                                                // a fraction. That differs from the blockage ratio
                                                // below, which is divided by 100.
                                                currentMovement.trafficInSharedLane = GetTrafficInSharedLane(currentNode, currentApproachId, currentDirection);

                                                currentMovement.destinationNode = currentLaneGroup.mDestinationNodeId;

                                                //TWSC_BlockagetimeOverwrite
                                                currentMovement.hasPropTimeBlockedBeenOverWritten = currentLaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue;

                                                // An overridden blockage ratio is stored as a whole
                                                // percent and sent as a fraction, so 35 becomes
                                                // 0.35. Otherwise the VALUE_NOT_APPLICABLE sentinel
                                                // is sent. After a run,
                                                // UpdatePlatoonBlockageTimeValue writes the engine's
                                                // value back into the scenario.
                                                if(currentMovement.hasPropTimeBlockedBeenOverWritten == true)
                                                {
                                                    currentMovement.proportionTimeBlockedByPlatoon = (((double)GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio))/ 100);
                                                }
                                                else
                                                {
                                                    currentMovement.proportionTimeBlockedByPlatoon = CommonConstants.VALUE_NOT_APPLICABLE;
                                                }
                                                //  !TWSC_BlockagetimeOverwrite
                                                currentMovement.isAllConflictingVolumeInPlatoon = false;

                                                // The destination label comes from the lane group's
                                                // destination approach id, again read at id minus
                                                // one, and is copied into
                                                // destinationApproachRecordName with the same
                                                // five-byte limit.
                                                qualifiedName = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentLaneGroup.mDestinationApproachId - 1];

                                                Array.Copy(qualifiedName.ToCharArray()
                                                                        .Select(x => (sbyte)x)
                                                                        .ToArray(),

                                                           currentMovement.destinationApproachRecordName,
                                                           qualifiedName.Length);

                                                /// TWSC_HeadwayOverride:
                                                currentMovement.didUserChangeCriticalHeadway = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway;
                                                // Each of the four headways is copied only when its
                                                // own user flag is set; unflagged headways stay 0
                                                // from clearing. UpdateHeadway later overwrites all
                                                // four scenario values with the engine's figures, so
                                                // the stored values change even where a flag is off.
                                                if (currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway == true)
                                                {
                                                    currentMovement._criticalHeadway = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway;
                                                }

                                                currentMovement.didUserChangeCriticalHeadwayStage1 = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1;
                                                if (currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1 == true)
                                                {
                                                    currentMovement._criticalHeadway_stage1 = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1;
                                                }

                                                currentMovement.didUserChangeCriticalHeadwayStage2 = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2;
                                                if (currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2 == true)
                                                {
                                                    currentMovement._criticalHeadway_stage2 = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2;
                                                }

                                                currentMovement.didUserChangeFollowUpHeadway = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway;
                                                if (currentLaneGroup.laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway == true)
                                                {
                                                    currentMovement._followUpHeadway = currentLaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway;
                                                }

                                                /// TWSC_HeadwayOverride:
                                                currentMovementIndex++;
                                            }
                                        }
                                    }
                                }
                            }

                            // numberOfMovements counts only the slots filled above. The approach
                            // slot advances only here, which keeps approachesAtIntersection packed
                            // with no gaps.
                            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[currentApproachIndex].numberOfMovements = currentMovementIndex;
                            currentApproachIndex++;
                            // The returned total uses ApproachLanesNumber, a different count from
                            // the one that decided whether this approach was included.
                            totalNumberOfLanesAtNode = totalNumberOfLanesAtNode + currentNode.mApproachs[currentApproachId].ApproachLanesNumber();
                        }
                    }
                }

                // The number of packed approaches; slots past this count stay as cleared.
                hcmInPtrTWSC.Value.IntersectionInformation.numberOfApproaches = currentApproachIndex;
            }

            return totalNumberOfLanesAtNode;
        }

        public static int CallTwoWayStopDLL(TCIntersection currentNode, ref HCM2010_InStructPtrTWSC hcmInPtrTWSC, int totalLaneCount)
        {
            // Stays -1 when totalLaneCount is not positive, so the engine is not called for a node
            // whose lane total, usually the return of InitializeIntersectionData, is zero.
            int HCM2010TWSCReturnVal = -1;

            if (totalLaneCount > 0)
            {
                // The support unit's zero-volume check runs on the input before the engine call,
                // so the engine sees any changes it makes.
                HCM2010TWSCSupportUnit.doCheckForMajorApproachZeroVolumeAndIncreaseByOne(ref hcmInPtrTWSC);

                // The engine receives the Value record by ref, so its results land in the same
                // record that the write-back methods below read.
                HCM2010TWSCReturnVal = HCM2010TWSCSupportUnit.HCM_TwoWayStopControl(ref hcmInPtrTWSC.Value);

                // Write-back happens for success and for a calculation error. Any other return
                // code leaves the lane-group scenarios untouched and is passed back to the caller
                // unchanged.
                if (HCM2010TWSCReturnVal == (int)HCM2010_ModuleError.MODULE_RESULT_SUCCESS ||
                    HCM2010TWSCReturnVal == (int)HCM2010_ModuleError.MODULE_RESULT_CALCULATION_ERROR)
                {
                    //TWSC_BlockagetimeOverwrite: BlockageTimeOrPlatoonRatio
                    UpdatePlatoonBlockageTimeValue(currentNode, ref hcmInPtrTWSC);
                    //  !TWSC_BlockagetimeOverwrite

                    //TWSC_HeadwayOverride: CriticalHeadway:
                    UpdateHeadway(currentNode, ref hcmInPtrTWSC);
                    /// !TWSC_HeadwayOverride: CriticalHeadway
                }
            }

            return HCM2010TWSCReturnVal;
        }

        //Taken from frmTWSC: UpdateInterSectionData(ref HCM2010_outTWSC calcRes)
        public static HCM2010_ApproachInformationT GetCorrespondingApproach(int currentApproachIndex, HCM2010_InStructPtrTWSC hcmInPtrTWSC)
        {
            // Result when nothing matches: a new approach record whose recordName is five zero
            // bytes.
            HCM2010_ApproachInformationT correspondingApproach = new HCM2010_ApproachInformationT();
            correspondingApproach.recordName = new sbyte[5];

            // Candidates are tried in the order major 1, major 2, minor 1, minor 2, and the first
            // whose record name starts with this approach's two-character label wins.
            // InitializeIntersectionData only clears these four records, so what they hold here
            // comes from the calls made in CallTwoWayStopDLL. currentApproachIndex is an approach
            // id, since the label is read at it minus one.
            if (IsCurrentApproachCorresponding(currentApproachIndex, hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1) == true)
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
            }
            else if (IsCurrentApproachCorresponding(currentApproachIndex, hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2) == true)
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
            }
            else if (IsCurrentApproachCorresponding(currentApproachIndex, hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1) == true)
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
            }
            else if (IsCurrentApproachCorresponding(currentApproachIndex, hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2) == true)
            {
                correspondingApproach = hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
            }

            return correspondingApproach;

        }

        public static string GetDataToBeDisplayedForCurrentLaneGroup(HCM2010_ApproachInformationT currentApproach,
                                                                     int currentLaneNumber,
                                                                     DirectionEnum currentDirection,
                                                                     int dataType,
                                                                     TCNode currentNode,
                                                                     int currentApproachId)
        {
            // Stays N/A for a sign control that is neither free nor stop, and for a dataType that
            // is not Delay, LOS or V_c.
            string returnVal = "N/A";

            // Free approaches report per movement. The support unit classifies the direction as
            // left, through or right, and the matching movement record supplies delay to 1
            // decimal, LOS, or v/c to 3 decimals.
            if(currentApproach.signControl == (int)SIM_UnsigAproachType.UNSIGNAL_FREE)
            {
                if (HCM2010TWSCSupportUnit.IsCurrentLaneGroupLeftMovement(currentDirection, currentNode, currentApproachId) == true)
                {
                    if (dataType == (int)HCM2010_DataType.Delay)
                    {
                        returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.movementLeft.delay_Movement, 1);
                    }
                    else if (dataType == (int)HCM2010_DataType.LOS)
                    {
                        returnVal = Convert.ToString(currentApproach.movementLeft.LOS_Movement);
                    }
                    else if (dataType == (int)HCM2010_DataType.V_c)
                    {
                        returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.movementLeft.volumeToCapacityRatio, 3);
                    }
                }
                else if (HCM2010TWSCSupportUnit.IsCurrentLaneGroupThruMovement(currentDirection, currentNode, currentApproachId) == true)
                {
                    if (dataType == (int)HCM2010_DataType.Delay)
                    {
                        returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.movementThru.delay_Movement, 1);
                    }
                    else if (dataType == (int)HCM2010_DataType.LOS)
                    {
                        returnVal = Convert.ToString(currentApproach.movementThru.LOS_Movement);
                    }
                    else if (dataType == (int)HCM2010_DataType.V_c)
                    {
                        returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.movementThru.volumeToCapacityRatio, 3);
                    }
                }
                else if (HCM2010TWSCSupportUnit.IsCurrentLaneGroupRightMovement(currentDirection, currentNode, currentApproachId) == true)
                {
                    if (dataType == (int)HCM2010_DataType.Delay)
                    {
                        returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.movementRight.delay_Movement, 1);
                    }
                    else if (dataType == (int)HCM2010_DataType.LOS)
                    {
                        returnVal = Convert.ToString(currentApproach.movementRight.LOS_Movement);
                    }
                    else if (dataType == (int)HCM2010_DataType.V_c)
                    {
                        returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.movementRight.volumeToCapacityRatio, 3);
                    }
                }
                else
                {
                    // A free-approach direction that is not left, through or right shows an empty
                    // cell rather than N/A.
                    returnVal = string.Empty;
                }
            }
            else if (currentApproach.signControl == (int)SIM_UnsigAproachType.UNSIGNAL_STOP)
            {
                // Stop approaches report per lane. currentLaneNumber indexes the ten-element lane
                // arrays set up by ClearCurrentApproachData, so it must lie from 0 to 9.
                if (dataType == (int)HCM2010_DataType.Delay)
                {
                    returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.delayMinorApproach_Lane[currentLaneNumber], 1);
                }
                else if (dataType == (int)HCM2010_DataType.LOS)
                {
                    // levelOfService_lane holds sbyte codes; the char cast turns each code into
                    // the character shown.
                    returnVal = Convert.ToString((char)currentApproach.levelOfService_lane[currentLaneNumber]);
                }
                else if (dataType == (int)HCM2010_DataType.V_c)
                {
                    returnVal = HCM2010TWSCSupportUnit.GetCurrentValueToDisplay(currentApproach.volumeToCapacityRatio[currentLaneNumber], 3);
                }
            }

            return returnVal;
        }

        //Two-Way Stop
        public static string IsCurrentIntersectionTwoWayStop(TCIntersection currentNode)
        {
            // An empty string means the intersection qualifies; otherwise the message of the first
            // failed check is returned.
            string reasonForNotBeingTWSC = String.Empty;
            int approachCount = 0;
            int freeApproachesCount = 0;

            // Counts stop and free approaches among the non-null ones; approaches of any other
            // unsignalized type count as neither. The loop reads currentNode before the type
            // check, so a null node throws.
            for (int currentApproachId = (int)ApproachIndexEnum.EastApp;
                     currentApproachId <= (int)ApproachIndexEnum.NWApp;
                     ++currentApproachId)
            {
                if (currentNode.mApproachs[currentApproachId] != null)
                {
                    if (currentNode.mApproachs[currentApproachId].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP)
                    {
                        ++approachCount;
                    }

                    if ((byte)(currentNode.mApproachs[currentApproachId].approachScenario.mApproachUnsigType) == ((byte)SIM_UnsigAproachType.UNSIGNAL_FREE))
                    {
                        ++freeApproachesCount;
                    }
                }
            }


            // Checks run in a fixed order and stop at the first failure. For example, two stop and
            // two free approaches pass all the count checks, three stop and one free fail the
            // third check, and zero counted approaches fail the second.
            if ((currentNode is TCUnsig) == false)
            {
                reasonForNotBeingTWSC = "Intersection is not unsignalized.";
            }
            else if (((approachCount + freeApproachesCount) > 4) || ((approachCount + freeApproachesCount) < 1))
            {
                reasonForNotBeingTWSC = "HCM 2010 research does not support more than 4 approaches at the intersection.";
            }
            else if ((freeApproachesCount == 0) ||
                     (approachCount == 0) ||
                     (freeApproachesCount > 2) ||
                     (approachCount > 2))
            {
                reasonForNotBeingTWSC = "HCM 2010 research does not support the number of Free / Stop approaches.";
            }
            else if (doesMinorApproachHaveMoreThanThreeLanes(currentNode) == true)
            {
                reasonForNotBeingTWSC = "HCM 2010 research does not support more than three lanes on the minor-street approach.";
            }
            else if (doesMajorApproachHaveMoreThanThreeThruLanes(currentNode) == true)
            {
                reasonForNotBeingTWSC = "HCM research does not support more than three through lanes on major-street approach.";
            }
            else if (areTwoMinorApproachesOnTheSameSideOfMajorApproaches(currentNode) == true)
            {
                reasonForNotBeingTWSC = "HCM research does not support the intersection geometry. Minor approaches are expected on either side of major street.";
            }

            return reasonForNotBeingTWSC;
        }

        public static string PrefixSymbols_Capacity(ref bool bAnyNotesApplicable, double cap = 0.0, double vol = 0.0, bool isAllConflictingVolumeInPlatoon = false)
        {
            // bAnyNotesApplicable is only ever set to true in these formatters and never cleared,
            // so a caller can pass one flag through several calls and afterwards know whether any
            // note symbol was produced.
            string returnVal = string.Empty;

            //If >= 0, Two-Stop Control capacity analysis, else, display special symbol...
            if (cap == CommonConstants.EXCEEDS_CAPACITY_MAGIC_NUMBER)
            {
                // Exact sentinel matches are tested before the range test against
                // FALLBACK_ERROR_VALUE, so a sentinel that lies below that value still gets its
                // own symbol.
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if ((cap == CommonConstants.VALUE_NOT_APPLICABLE) ||
                     (cap == CommonConstants.FALLBACK_ERROR_VALUE))
            {
                // For capacity, FALLBACK_ERROR_VALUE itself is also shown as a dash and sets no
                // note.
                return CommonConstants.SYMBOL_DASH;
            }
            else if (cap < CommonConstants.FALLBACK_ERROR_VALUE)
            {
                // Any other value below FALLBACK_ERROR_VALUE is shown as undefined and flags a
                // note.
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            else
            {
                // A capacity below the volume, for example 300 against 350, gets the
                // exceeds-capacity symbol and a space before the number, and flags a note.
                if (cap < vol)
                {
                    returnVal = CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY + " ";
                    bAnyNotesApplicable = true;
                }

                if (isAllConflictingVolumeInPlatoon == true)
                {
                    returnVal = CommonConstants.SYMBOL_ALL_MAJOR_VOLUME_IN_PLATOON + " ";
                    bAnyNotesApplicable = true;
                }

                // Capacity is printed with no rounding, using the current culture's number format.
                return returnVal + cap.ToString();
            }
        }

        public static string PrefixSymbols_VCRatio(ref bool bAnyNotesApplicable, double value_HCMLaneVCRatio = 0.0, int decimalPos = 3)
        {
            //If >= 0, Two-Stop Control V/c analysis, else, display special symbol...
            if (value_HCMLaneVCRatio == CommonConstants.EXCEEDS_CAPACITY_MAGIC_NUMBER)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if (value_HCMLaneVCRatio == CommonConstants.VALUE_NOT_APPLICABLE)
            {
                return CommonConstants.SYMBOL_DASH;
            }
            else if (value_HCMLaneVCRatio < CommonConstants.FALLBACK_ERROR_VALUE)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            else
            {
                // Valid ratios are rounded with midpoints away from zero; 0.4567 with the default
                // 3 places gives 0.457.
                return Math.Round(value_HCMLaneVCRatio, decimalPos, MidpointRounding.AwayFromZero).ToString();
            }
        }

        public static string PrefixSymbols_Delay(ref bool bAnyNotesApplicable, double delay = 0.0, int decimalPos = 1)
        {
            string returnVal = String.Empty;

            //If >= 0, Two-Stop Control delay analysis, else, display special symbol...
            if (delay == CommonConstants.EXCEEDS_CAPACITY_MAGIC_NUMBER)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if (delay == CommonConstants.VALUE_NOT_APPLICABLE)
            {
                return CommonConstants.SYMBOL_DASH;
            }
            else if (delay < CommonConstants.FALLBACK_ERROR_VALUE)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }
            else
            {
                // A delay above the DataLimits.Secs300Per_HourPer_Lane limit gets the over-limit
                // symbol and a space before the number, but this case does not flag a note.
                if (delay > (int)DataLimits.Secs300Per_HourPer_Lane)
                {
                    returnVal = CommonConstants.SYMBOL_DELAY_EXCEEDS_300_SECONDS + " ";
                }

                // Rounded to decimalPos places with midpoints away from zero; 12.25 with the
                // default 1 place gives 12.3.
                return returnVal + Math.Round(delay, decimalPos, MidpointRounding.AwayFromZero).ToString();
            }
        }

        public static string PrefixSymbols_LOS(ref bool bAnyNotesApplicable, string LOS = "")
        {
            // An LOS of N is shown as undefined and flags a note. Every other string, the empty
            // default included, is returned unchanged.
            if (LOS == "N")
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_COMPUTATION_UNDEFINED;
            }

            return LOS;
        }

        public static string PrefixSymbols_QueueLength(ref bool bAnyNotesApplicable, double value_HCM95thPercQue = 0.0, int decimalPos = 1)
        {
            //If >= 0, Two-Stop Control queue length analysis, else, display special symbol...
            if (value_HCM95thPercQue == CommonConstants.EXCEEDS_CAPACITY_MAGIC_NUMBER)
            {
                bAnyNotesApplicable = true;
                return CommonConstants.SYMBOL_VOLUME_EXCEEDS_CAPACITY;
            }
            else if (value_HCM95thPercQue == CommonConstants.VALUE_NOT_APPLICABLE)
            {
                return CommonConstants.SYMBOL_DASH;
            }
            else if (value_HCM95thPercQue < CommonConstants.FALLBACK_ERROR_VALUE)
            {
                // Unlike the other formatters, a queue value below FALLBACK_ERROR_VALUE gives an
                // empty string and sets no note.
                return string.Empty;
            }
            else
            {
                // Valid queue lengths are rounded with midpoints away from zero, to 1 place by
                // default.
                return Math.Round(value_HCM95thPercQue, decimalPos, MidpointRounding.AwayFromZero).ToString();
            }
        }
        //Taken from Frm:MTSC: updateMovementObjects(ref HCM2010_outMTSC calcRes)
        private static HCM2010_MovementInformationT GetCorrespondingMovement(HCM2010_ApproachInformationT correspondingApproach, TCApproach currentApproach, DirectionEnum currentDirectionEnum)
        {
            // Maps a lane-group direction onto the approach's movementU, movementLeft,
            // movementThru or movementRight record. When two left or two right groups exist, the
            // mapping shifts so that five directions fit three slots. A direction that none of the
            // checks handles returns this blank record.
            HCM2010_MovementInformationT movementToBeUsed = new HCM2010_MovementInformationT();


            bool[] tempTable = new bool[5];

            /// Code taken from fromHCM: HCMServer_Control: latest version
            if (currentDirectionEnum == DirectionEnum.LN_U_TURN)
            {
                // U-turns always use movementU and need no direction table.
                movementToBeUsed = correspondingApproach.movementU;
                return movementToBeUsed;
            }

            // tempTable slots 0 to 4 record whether second-left, left, through, right and
            // second-right lane groups exist on this approach.
            BuildDirectionTable(ref tempTable, currentApproach);

            if (currentDirectionEnum == DirectionEnum.LN_LEFT_TURN_2)
            {
                movementToBeUsed = correspondingApproach.movementLeft;
                return movementToBeUsed;
            }

            if (currentDirectionEnum == DirectionEnum.LN_LEFT_TURN)
            {
                // When a second-left group exists, the first left group maps to movementThru,
                // because movementLeft belongs to the second left.
                if (tempTable[0] == true)
                {
                    movementToBeUsed = correspondingApproach.movementThru;
                }
                else
                {
                    movementToBeUsed = correspondingApproach.movementLeft;
                }

                return movementToBeUsed;
            }

            if (currentDirectionEnum == DirectionEnum.LN_THRU)
            {
                // Through shifts right when both left groups exist and shifts left when both right
                // groups exist. For example, groups L2, L and T give movementRight for T, and
                // groups L, T, R and R2 give movementLeft. With all five groups, the first test
                // wins and T gives movementRight.
                if ((tempTable[0] == true) && (tempTable[1] == true))
                {
                    movementToBeUsed = correspondingApproach.movementRight;
                }
                else if ((tempTable[3] == true) && (tempTable[4] == true))
                {
                    movementToBeUsed = correspondingApproach.movementLeft;
                }
                else
                {
                    movementToBeUsed = correspondingApproach.movementThru;
                }

                return movementToBeUsed;
            }

            if (currentDirectionEnum == DirectionEnum.LN_RIGHT_TURN)
            {
                // When a second-right group exists, the first right group maps to movementThru.
                if (tempTable[4] == true)
                {
                    movementToBeUsed = correspondingApproach.movementThru;
                }
                else
                {
                    movementToBeUsed = correspondingApproach.movementRight;
                }

                return movementToBeUsed;
            }

            if (currentDirectionEnum == DirectionEnum.LN_RIGHT_TURN_2)
            {
                // The second right always uses movementRight.
                movementToBeUsed = correspondingApproach.movementRight;
                return movementToBeUsed;
            }
            /// !Code taken from fromHCM: HCMServer_Control: latest version

            return movementToBeUsed;
        }

        //Taken from Frm:TWSC: UpdateTwoStopControlData(ref HCM2010_outTWSC calcRes, TCIntersection currentNode)
        private static void UpdatePlatoonBlockageTimeValue(TCIntersection currentNode, ref HCM2010_InStructPtrTWSC hcmInPtrTWSC)
        {
            // Writes the engine's proportion of time blocked back into each lane group's
            // BlockageTimeOrPlatoonRatio as an overridden whole percent.
            // InitializeIntersectionData sends that value back to the engine only when the
            // user-change flag is set.
            HCM2010_ApproachInformationT correspondingApproach = new HCM2010_ApproachInformationT();
            HCM2010_MovementInformationT correspondingMovement = new HCM2010_MovementInformationT();

            DirectionEnum currentDirection = DirectionEnum.LN_NONE;

            if (currentNode == null)
            {
                return;
            }

            // The loop variable is an approach id, not a packed slot. GetCorrespondingApproach
            // finds the record by label, so the packing order used when building the input does
            // not matter here.
            for (int currentApproachIndex = (int)ApproachIndexEnum.EastApp;
                     currentApproachIndex <= (int)ApproachIndexEnum.NWApp;
                     ++currentApproachIndex)
            {
                if (currentNode.mApproachs[currentApproachIndex] != null)
                {
                    correspondingApproach = GetCorrespondingApproach(currentApproachIndex, hcmInPtrTWSC);

                    for (currentDirection = DirectionEnum.LN_U_TURN;
                         (byte)currentDirection <= (byte)DirectionEnum.LN_RIGHT_TURN_2;
                         currentDirection = (DirectionEnum)((byte)currentDirection + 1))
                    {
                        if (currentNode.mApproachs[currentApproachIndex].lngrps[(byte)currentDirection] != null)
                        {
                            correspondingMovement = GetCorrespondingMovement(correspondingApproach, currentNode.mApproachs[currentApproachIndex], currentDirection);

                            // A not-applicable result is stored as an override of -1. Otherwise
                            // the fraction is scaled to a percent, so 0.347 becomes 34.7 and is
                            // rounded to 35.
                            if (correspondingMovement.proportionTimeBlockedByPlatoon == CommonConstants.VALUE_NOT_APPLICABLE)
                            {
                                currentNode.mApproachs[currentApproachIndex].lngrps[(byte)currentDirection].laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData(-1);
                            }
                            else
                            {
                                currentNode.mApproachs[currentApproachIndex].lngrps[(byte)currentDirection].laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio = GrapHelpUnitUnit.OverrideData((int)Math.Round((correspondingMovement.proportionTimeBlockedByPlatoon * 100), 0, MidpointRounding.AwayFromZero));
                            }
                        }
                    }
                }
            }
        }

        //Taken from frmTWSC: UpdateInterSectionData(ref HCM2010_outTWSC calcRes)

        private static double GetLengthOfAnalysisPeriod(TCNode inputNode)
        {
            // Returns 0 for a null node or network. The explicit cast to TSNetwork throws
            // InvalidCastException if mNodeNet holds another type.
            double lengthOfAnalysisPeriod = 0;
            TSNetwork convertedNetwork = null;

            if (inputNode != null)
            {
                convertedNetwork = (TSNetwork)inputNode.mNodeNet;

                if (convertedNetwork != null)
                {
                    lengthOfAnalysisPeriod = convertedNetwork.networkScenario.mAnalysisPeriodMins / 60.0;
                }
            }

            return lengthOfAnalysisPeriod;
        }

        private static double GetVehicleLength(TCNode inputNode)
        {
            // Same lookup as GetLengthOfAnalysisPeriod. The raw network value is returned, and
            // InitializeIntersectionData applies any metric conversion.
            double vehicleLength = 0;
            TSNetwork convertedNetwork = null;

            if (inputNode != null)
            {
                convertedNetwork = (TSNetwork)inputNode.mNodeNet;

                if (convertedNetwork != null)
                {
                    vehicleLength = convertedNetwork.mVehLength;
                }
            }

            return vehicleLength;
        }

        private static double GetPedSpeed(TCNode inputNode)
        {
            // Same lookup again. The metric scaling of this speed happens in
            // InitializeIntersectionData.
            double pedSpeed = 0;
            TSNetwork convertedNetwork = null;

            if (inputNode != null)
            {
                convertedNetwork = (TSNetwork)inputNode.mNodeNet;

                if (convertedNetwork != null)
                {
                    pedSpeed = convertedNetwork.networkScenario.mPedSpeed;
                }
            }

            return pedSpeed;
        }

        private static bool CurrentLaneGroupIsNotSharedByNeighbor(TCNode currentNode, int i, DirectionEnum currentLaneGroupDir)
        {
            // Returns true when the nearest existing group on the left has share code 2 or 3, or
            // the nearest on the right has code 1 or 3. Example: on an approach with left, through
            // and right groups, the through group gets true when the left group's code is 2. i is
            // an approach id and must name an existing approach.
            DirectionEnum leftNeighborDir = DirectionEnum.LN_NONE;
            DirectionEnum rightNeighborDir = DirectionEnum.LN_NONE;

            leftNeighborDir = GetLeftNeighborDirection(currentNode.mApproachs[i], currentLaneGroupDir);

            // NOT_DEFINED means no existing lane group lies on that side.
            if (leftNeighborDir != (DirectionEnum)CommonConstants.NOT_DEFINED)
            {
                int sharedCode = GetSharedCode(currentNode, i, leftNeighborDir);
                if ((sharedCode == 2) || (sharedCode == 3))
                {
                    /// 2 = shared with right
                    /// 3 = shared with both
                    return true;
                }
            }

            rightNeighborDir = GetRightNeighborDirection(currentNode.mApproachs[i], currentLaneGroupDir);

            if (rightNeighborDir != (DirectionEnum)CommonConstants.NOT_DEFINED)
            {
                int sharedCode = GetSharedCode(currentNode, i, rightNeighborDir);

                if ((sharedCode == 1) || (sharedCode == 3))
                {
                    /// 1 = shared with left
                    /// 3 = shared with both
                    return true;
                }
            }

            return false;
        }

        private static int GetSharedCode(TCNode aCurrentNode, int aCurrentApproachIndex, DirectionEnum aCurrentDirection)
        {
            // Sums 1 when the left-based share direction names an existing group flagged
            // mIsSharedBySettings, and 2 for the right-based one, so both give 3. The result is 0
            // when the approach or lane group is missing or neither direction qualifies.
            int result = 0;

            DirectionEnum leftBasedSharedDirection = DirectionEnum.LN_NONE;
            DirectionEnum rightBasedSharedDirection = DirectionEnum.LN_NONE;

            if ((aCurrentNode.mApproachs[aCurrentApproachIndex] != null) &&
                (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(byte)aCurrentDirection] != null))
            {
                aCurrentNode.mApproachs[aCurrentApproachIndex].GetShareDirections(aCurrentDirection, ref rightBasedSharedDirection, ref leftBasedSharedDirection);

                // A direction byte of 0 is skipped before the lane-group array is read.
                if (((byte)leftBasedSharedDirection != 0) &&
                    (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(byte)leftBasedSharedDirection] != null) &&
                    (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(byte)leftBasedSharedDirection].mIsSharedBySettings == true))
                {
                    result = 1;
                }

                if (((byte)rightBasedSharedDirection != 0) &&
                    (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(byte)rightBasedSharedDirection] != null) &&
                    (aCurrentNode.mApproachs[aCurrentApproachIndex].lngrps[(byte)rightBasedSharedDirection].mIsSharedBySettings == true))
                {
                    result = result + 2;
                }
            }

            return result;
        }

        private static double GetTrafficInSharedLane(TCNode currentNode, int i, DirectionEnum j)
        {
            // Nonzero only when the group has lanes and LaneGroupIsSharedWithMain holds. The
            // overridable percentage is converted to int and then widened to double. The approach
            // and group at i and j are dereferenced without a check, so both must exist.
            double trafficInSharedLaneVal = 0;

            if ((currentNode.mApproachs[i].lngrps[(byte)j].mLaneGroupLanesNumber > 0) &&
                (currentNode.mApproachs[i].LaneGroupIsSharedWithMain(j) == true))
            {
                trafficInSharedLaneVal = GrapHelpUnitUnit.OverridableToInt(currentNode.mApproachs[i].lngrps[(byte)j].laneGroupScenario.FPercShared);
            }

            return trafficInSharedLaneVal;
        }

        private static DirectionEnum GetLeftNeighborDirection(TCApproach currentApproach, DirectionEnum currentLaneGroupDirection)
        {
            // Scans from the second right turn down to the second left turn. The current direction
            // only arms the search, so the first existing group after it is the nearest one with a
            // lower direction value. Example: with groups L, T and R and current T, the scan
            // passes R, reaches T, then returns L. If nothing follows, NOT_DEFINED cast to
            // DirectionEnum is returned.
            DirectionEnum leftNeighborDirection = DirectionEnum.LN_NONE;
            DirectionEnum currentDirectionIteratedOver = DirectionEnum.LN_NONE;
            bool directionReached = false;

            leftNeighborDirection = (DirectionEnum)CommonConstants.NOT_DEFINED;
            currentDirectionIteratedOver = DirectionEnum.LN_RIGHT_TURN_2;

            for (; (byte)currentDirectionIteratedOver >= (byte)DirectionEnum.LN_LEFT_TURN_2;
                   currentDirectionIteratedOver = (DirectionEnum)((byte)currentDirectionIteratedOver - 1))
            {
                if (directionReached == true)
                {
                    if (currentApproach.lngrps[(byte)currentDirectionIteratedOver] != null)
                    {
                        leftNeighborDirection = currentDirectionIteratedOver;
                        return leftNeighborDirection;
                    }
                }

                if (currentDirectionIteratedOver == currentLaneGroupDirection)
                {
                    directionReached = true;
                }
            }

            return leftNeighborDirection;
        }

        private static DirectionEnum GetRightNeighborDirection(TCApproach currentApproach, DirectionEnum currentLaneGroupDirection)
        {
            // The mirror of GetLeftNeighborDirection, scanning upward. With groups L, T and R and
            // current T, it passes L, reaches T, then returns R. With no existing group beyond the
            // current one, NOT_DEFINED is returned.
            DirectionEnum rightNeighborDirection = DirectionEnum.LN_NONE;
            DirectionEnum currentDirectionIteratedOver = DirectionEnum.LN_NONE;
            bool directionReached = false;

            rightNeighborDirection = (DirectionEnum)CommonConstants.NOT_DEFINED;
            currentDirectionIteratedOver = DirectionEnum.LN_LEFT_TURN_2;

            for (; (byte)currentDirectionIteratedOver <= (byte)DirectionEnum.LN_RIGHT_TURN_2;
                   currentDirectionIteratedOver = (DirectionEnum)((byte)currentDirectionIteratedOver + 1))
            {
                if (directionReached == true)
                {
                    if (currentApproach.lngrps[(byte)currentDirectionIteratedOver] != null)
                    {
                        rightNeighborDirection = currentDirectionIteratedOver;
                        return rightNeighborDirection;
                    }
                }

                if (currentDirectionIteratedOver == currentLaneGroupDirection)
                {
                    directionReached = true;
                }
            }

            return rightNeighborDirection;
        }

        //Taken from frmMTSC: CalculateCurrentMovementCapacity(ref HCM2010_InStructPtrMTSC hcmInPtrMTSC)
        private static void BuildDirectionTable(ref bool[] interimTable,
                                                                  TCApproach currentApproach)
        {
            // interimTable needs at least five elements. It is reset first so that a reused array
            // carries nothing over from another approach.
            DirectionEnum currentDirection = DirectionEnum.LN_NONE;

            for (int tableIndex = 0; tableIndex <= 4; tableIndex++)
            {
                interimTable[tableIndex] = false;
            }

            currentDirection = DirectionEnum.LN_LEFT_TURN_2;

            for (; (byte)currentDirection <= (byte)DirectionEnum.LN_RIGHT_TURN_2;
                   currentDirection = (DirectionEnum)((byte)currentDirection + 1))
            {
                if (currentApproach.lngrps[(byte)currentDirection] != null)
                {
                    if (currentDirection == DirectionEnum.LN_LEFT_TURN_2)
                    {
                        interimTable[0] = true;
                    }
                    else if (currentDirection == DirectionEnum.LN_LEFT_TURN)
                    {
                        interimTable[1] = true;
                    }
                    else if (currentDirection == DirectionEnum.LN_THRU)
                    {
                        interimTable[2] = true;
                    }
                    else if (currentDirection == DirectionEnum.LN_RIGHT_TURN)
                    {
                        interimTable[3] = true;
                    }
                    else if (currentDirection == DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        interimTable[4] = true;
                    }
                }
            }
        }

        //Taken from frmMTSC: UpdateInterSectionData(ref HCM2010_outMTSC calcRes)
        private static bool IsCurrentApproachCorresponding(int currentApproachIndex,
                                                           HCM2010_ApproachInformationT potentialCorrespondingApproach)
        {
            // Only the first two characters of the label and of recordName are compared, each
            // sbyte and char as an integer code. This matches the narrowing done when
            // InitializeIntersectionData copies names. The label must have at least two
            // characters.
            string worldPointLabel = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[currentApproachIndex - 1];
            char[] qualifiedWorldPointLabel = new char[2];

            for (int qualifiedWPLIndex = 0;
                 qualifiedWPLIndex < 2;
                 qualifiedWPLIndex++)
            {
                qualifiedWorldPointLabel[qualifiedWPLIndex] = worldPointLabel[qualifiedWPLIndex];
            }

            for (int parsedWPLIndex = 0;
                 parsedWPLIndex <= 1;
                 parsedWPLIndex++)
            {
                if (potentialCorrespondingApproach.recordName[parsedWPLIndex] != qualifiedWorldPointLabel[parsedWPLIndex])
                {
                    return false;
                }
            }

            return true;
        }

        //Initialization code - TWSC and MTSC
        private static void ClearCurrentData(ref HCM2010_InStructPtrTWSC hcmInPtrTWSC)
        {
            // Resets the whole input record before it is refilled. New arrays replace the old
            // ones, so nothing from an earlier run stays reachable through this record.
            hcmInPtrTWSC.Value.concernedIntersectionID = 0; ;
            hcmInPtrTWSC.Value.isIntersectionCompliant = 0;
            // errorMessage is 100 bytes. A new array is already zeroed, and the loop below writes
            // the same zeros.
            hcmInPtrTWSC.Value.errorMessage = new sbyte[100];

            for (int currentByte = 0; currentByte <= 99; ++currentByte)
            {
                hcmInPtrTWSC.Value.errorMessage[currentByte] = 0;
            }

            hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.nodeType = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.numberOfApproaches = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.pedSpeed = 0;
            hcmInPtrTWSC.Value.IntersectionInformation.vehicleLength = 0;

            // approachesAtIntersection is sized by HCM2010_MOVEMENT_APPROACH_COUNT and the loop
            // clears slots 0 to 9, so that count must be at least 10.
            hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection = new HCM2010_ApproachInformationT[(int)DataLimits.HCM2010_MOVEMENT_APPROACH_COUNT];

            for (int approachIndex = 0;
                     approachIndex <= 9;
                     ++approachIndex)
            {
                ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[approachIndex]);
            }

            // The four major and minor records that GetCorrespondingApproach searches are cleared
            // too, so names from an earlier run cannot match.
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1);
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2);
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1);
            ClearCurrentApproachData(ref hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2);
        }

        private static void ClearCurrentApproachData(ref HCM2010_ApproachInformationT currentApproach)
        {
            // recordName gets five bytes, the room that name copies in InitializeIntersectionData
            // must fit into.
            currentApproach.recordName = new sbyte[5];

            // The per-lane result arrays hold ten lanes, which bounds currentLaneNumber in
            // GetDataToBeDisplayedForCurrentLaneGroup.
            currentApproach.actualCapacity_Lane = new double[10];
            currentApproach.delayMinorApproach_Lane = new double[10];
            currentApproach.levelOfService_lane = new sbyte[10];
            currentApproach.queueLength_Lane = new double[10];
            currentApproach.volumeToCapacityRatio = new double[10];

            for (int laneIndex = 0;
                 laneIndex <= 9;
                 ++laneIndex)
            {
                currentApproach.actualCapacity_Lane[laneIndex] = 0;
                currentApproach.delayMinorApproach_Lane[laneIndex] = 0;
                currentApproach.levelOfService_lane[laneIndex] = 0;
                currentApproach.queueLength_Lane[laneIndex] = 0;
                currentApproach.volumeToCapacityRatio[laneIndex] = 0;
            }

            currentApproach.controlDelay_approach = 0 ;
            currentApproach.cycleLengthOfUpstreamSignal = 0;
            currentApproach.doesUpstreamRefPhasePointToNode = false;
            currentApproach.isDownstreamSignalPresent = false ;
            currentApproach.isUpstreamSignalPresent = false;
            currentApproach.lengthOfUpstreamSignalSegment = 0;
            currentApproach.levelOfService_approach = '\x0';
            currentApproach.median = 0;
            currentApproach.numberOfLanes = 0;
            currentApproach.numberOfMovements = 0;
            currentApproach.numberOfVehiclesInPlatoon = 0;
            currentApproach.offsetCoordinatedUpstreamPhase = 0;
            currentApproach.pedVolume = 0;
            currentApproach.signControl = 0;
            currentApproach.speedOfUpstreamSignalSegment  = 0;
            currentApproach.twoWayLeftTurnLane = 0;
            currentApproach.numberOfVehiclesInMedianStorage = 0;

            // The three lane tables hold three entries per lane for ten lanes, stored flat at lane
            // times 3 plus slot; lane 2, slot 1 is index 7.
            currentApproach.table_MovementsPresentInLane = new bool[30];
            currentApproach.table_PrimaryMovementInLane = new bool[30];
            currentApproach.table_ProportionMovementInLane = new double[30];

            for (int approachIndex = 0; approachIndex <= 9; ++approachIndex)
            {
                for (int movementIndex = 0; movementIndex <= 2; ++movementIndex)
                {
                    currentApproach.table_MovementsPresentInLane[(approachIndex * 3) + movementIndex] = false;
                    currentApproach.table_PrimaryMovementInLane[(approachIndex * 3) + movementIndex] = false;
                    currentApproach.table_ProportionMovementInLane[(approachIndex * 3) + movementIndex] = 0;
                }
            }

            // movementsAtIntersection is sized by HCM2010_MOVEMENT_DIRECTION_COUNT and slots 0 to
            // 7 are cleared, so that count must be at least 8. InitializeIntersectionData fills
            // these slots from index 0.
            currentApproach.movementsAtIntersection = new HCM2010_MovementInformationT[(int)DataLimits.HCM2010_MOVEMENT_DIRECTION_COUNT];

            for (int movementDirCount = 0;
                     movementDirCount <= 7;
                     ++movementDirCount)
            {
                ClearCurrentMovementData(ref currentApproach.movementsAtIntersection[movementDirCount]);
            }

            // The four per-direction records that GetCorrespondingMovement reads after a run are
            // cleared as well.
            ClearCurrentMovementData(ref currentApproach.movementU);
            ClearCurrentMovementData(ref currentApproach.movementLeft);
            ClearCurrentMovementData(ref currentApproach.movementThru);
            ClearCurrentMovementData(ref currentApproach.movementRight);
        }

        private static void ClearCurrentMovementData(ref HCM2010_MovementInformationT currentMovement)
        {
            // Both name arrays are five zeroed bytes, so a shorter copied name is followed by
            // zeros.
            currentMovement.recordName = new sbyte[5];
            currentMovement.destinationApproachRecordName = new sbyte[5];

            for (int movementNameIndex = 0;
                     movementNameIndex <= 4;
                     ++movementNameIndex)
            {
                currentMovement.recordName[movementNameIndex] = 0;
                currentMovement.destinationApproachRecordName[movementNameIndex] = 0;
            }

            // Every input and result field is reset to zero or false. This includes the headways
            // and blockage proportion that InitializeIntersectionData fills only when user flags
            // are set.
            currentMovement.hasPropTimeBlockedBeenOverWritten = false;
            currentMovement.isAllConflictingVolumeInPlatoon = false;
            currentMovement.LOS_Movement = '\x0';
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
            currentMovement.delay_Movement = 0;
            currentMovement.QueueLength_Movement = 0;
            currentMovement.volumeToCapacityRatio = 0;
        }

        private static bool doesMinorApproachHaveMoreThanThreeLanes(TCIntersection currentNode)
        {
            // Only stop approaches are tested, using the summed lane count of all their groups.
            // For example, left 1, through 2 and right 1 lanes total 4, and the method returns
            // true.
            for (int currentApproachId = (int)ApproachIndexEnum.EastApp;
                     currentApproachId <= (int)ApproachIndexEnum.NWApp;
                     ++currentApproachId)
            {
                if (currentNode.mApproachs[currentApproachId] != null)
                {
                    if (currentNode.mApproachs[currentApproachId].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_STOP)
                    {
                        if (GetNumberOfLanesOnCurrentApproach(currentNode.mApproachs[currentApproachId]) > 3)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        //Code incomplete, doesn't seem to be complete in the calc engine either
        private static bool doesMajorApproachHaveMoreThanThreeThruLanes(TCIntersection currentNode)
        {
            for (int currentApproachId = (int)ApproachIndexEnum.EastApp;
                     currentApproachId <= (int)ApproachIndexEnum.NWApp;
                     ++currentApproachId)
            {
                if (currentNode.mApproachs[currentApproachId] != null)
                {
                    if (currentNode.mApproachs[currentApproachId].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                    {
                    }
                }
            }

            return false;
        }

        //Code incomplete, doesn't seem to be complete in the calc engine either
        private static bool areTwoMinorApproachesOnTheSameSideOfMajorApproaches(TCIntersection currentNode)
        {
            return false;
        }

        private static int GetNumberOfLanesOnCurrentApproach(TCApproach currentApproach)
        {
            // A null approach counts 0 lanes.
            int totalLaneCountOnApproach = 0;
            DirectionEnum StepIdx = DirectionEnum.LN_NONE;

            if (currentApproach == null)
            {
                return totalLaneCountOnApproach;
            }

            // Free approaches count through lanes only. A free approach with 1 left, 2 through and
            // 1 right lane counts 2, while a stop approach with the same groups counts 4.
            if ((byte)(currentApproach.approachScenario.mApproachUnsigType) == ((byte)SIM_UnsigAproachType.UNSIGNAL_FREE))
            {
                if (currentApproach.lngrps[(byte)DirectionEnum.LN_THRU] != null)
                {
                    totalLaneCountOnApproach = currentApproach.lngrps[(byte)DirectionEnum.LN_THRU].mLaneGroupLanesNumber;
                }
                else
                {
                    totalLaneCountOnApproach = 0;
                }
            }
            else
            {
                for (StepIdx = DirectionEnum.LN_LEFT_TURN_2;
                     (byte)StepIdx <= (byte)DirectionEnum.LN_RIGHT_TURN_2;
                     StepIdx = (DirectionEnum)((byte)StepIdx + 1))
                {
                    if (currentApproach.lngrps[(byte)StepIdx] != null)
                    {
                        totalLaneCountOnApproach = totalLaneCountOnApproach + currentApproach.lngrps[(byte)StepIdx].mLaneGroupLanesNumber;
                    }
                }

            }

            return totalLaneCountOnApproach;
        }

        //TWSC_HeadwayOverride: CriticalHeadway
        private static void UpdateHeadway(TCIntersection currentNode, ref HCM2010_InStructPtrTWSC hcmInPtrTWSC)
        {
            // Copies the engine's four headway values into each existing lane group's scenario,
            // whatever its user flags. Groups that map to the same movement receive the same
            // values.
            HCM2010_ApproachInformationT correspondingApproach = new HCM2010_ApproachInformationT();
            HCM2010_MovementInformationT correspondingMovement = new HCM2010_MovementInformationT();

            DirectionEnum currentDirection = DirectionEnum.LN_NONE;

            if (currentNode == null)
            {
                return;
            }

            for (int currentApproachIndex = (int)ApproachIndexEnum.EastApp;
                     currentApproachIndex <= (int)ApproachIndexEnum.NWApp;
                     ++currentApproachIndex)
            {
                if (currentNode.mApproachs[currentApproachIndex] != null)
                {
                    // The approach record is matched by label, exactly as in
                    // UpdatePlatoonBlockageTimeValue, with the same approach-id loop.
                    correspondingApproach = GetCorrespondingApproach(currentApproachIndex, hcmInPtrTWSC);

                    for (currentDirection = DirectionEnum.LN_U_TURN;
                         (byte)currentDirection <= (byte)DirectionEnum.LN_RIGHT_TURN_2;
                         currentDirection = (DirectionEnum)((byte)currentDirection + 1))
                    {
                        if (currentNode.mApproachs[currentApproachIndex].lngrps[(byte)currentDirection] != null)
                        {
                            correspondingMovement = GetCorrespondingMovement(correspondingApproach, currentNode.mApproachs[currentApproachIndex], currentDirection);

                            TCLaneGroup currentLaneGroup = currentNode.mApproachs[currentApproachIndex].lngrps[(byte)currentDirection];

                            currentLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadway = correspondingMovement._criticalHeadway;
                            currentLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage1 = correspondingMovement._criticalHeadway_stage1;
                            currentLaneGroup.laneGroupScenario.mHCM2010TWSC_CriticalHeadwayStage2 = correspondingMovement._criticalHeadway_stage2;
                            currentLaneGroup.laneGroupScenario.mHCM2010TWSC_FollowUpHeadway = correspondingMovement._followUpHeadway;
                        }
                    }
                }
            }
        }
    }
}
