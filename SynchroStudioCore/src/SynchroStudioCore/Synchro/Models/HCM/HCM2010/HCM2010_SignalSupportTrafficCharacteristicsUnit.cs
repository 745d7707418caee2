/*
 * Fills the traffic-characteristic slots of an HCM2010_SIGNAL_IN parameter block for up to 18
 * movements of one signalized node. The public method walks the movements in order and fetches
 * each movement's lane group. It then calls private helpers that read lane group, approach, node
 * and network scenario values, scale or clamp them, and write them into parallel arrays of the
 * structure passed by reference. Numeric arrays use slot 19 + movement, character arrays use a
 * 100-slot block per movement, and lane group volumes use a 4-slot block. The volume step reads
 * IntVolumeN and IntLanesN from the same structure, so those must already be filled before this
 * runs.
 */
using System;
using System.Linq;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_SignalSupportTrafficCharacteristics
    {
        public HCM2010_SignalSupportTrafficCharacteristics()
        {

        }

        /// <summary>
        /// A movement with no lane group is skipped, and its slots keep whatever the caller left
        /// there. The returned string is always empty, so results are seen only through parameters.
        /// </summary>
        public static String GetTrafficCharacteristics(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            TCLaneGroup currentLaneGroup;
            String currentRightLaneInfluence = String.Empty;


            // Movements 1 to 18 map to numeric slots 20 to 37; for example, movement 5 writes slot
            // 24 of each array.
            for (var currentMovementIndex = 1; currentMovementIndex <= 18; currentMovementIndex++)
            {
                currentLaneGroup = HCM2010_SignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(nodeData, currentMovementIndex);
                if (currentLaneGroup != null)
                {
                    // Right-turn-on-red volume is written only for movements 11 to 18; lower
                    // movements leave that slot untouched.
                    if (currentMovementIndex > 10)
                    {
                        parameters.IntRTORVolumeN[19 + currentMovementIndex] = GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM2010RTORVolume);
                    }

                    parameters.IntPctHeavyVehN[19 + currentMovementIndex] = GetHeavyVehicles(currentMovementIndex, currentLaneGroup, currentNode);

                    parameters.IntStartUpLostTimeN[19 + currentMovementIndex] = GetStartUpLostTime(currentLaneGroup);

                    // Extended effective green is divided by 10, so a stored 35 becomes 3.5.
                    parameters.IntEndUseN[19 + currentMovementIndex] = currentLaneGroup.GetExtEffGreenTimes() / 10f;

                    // The approach ID looked up for this movement decides whether a computed
                    // platoon ratio is possible; an undefined ID makes the ratio 0.
                    parameters.IntPlatoonRatioN[19 + currentMovementIndex] = GetPlatoonRatio(currentLaneGroup, currentNode, HCM2010_SignalSupportParseData.LookupCurrentNodeApproachID(nodeData, currentNode, currentMovementIndex), currentLaneGroup.mLaneGroupDirection);

                    parameters.IntFilterFactorN[19 + currentMovementIndex] = GetFilteringFactor(nodeData, currentNode, currentMovementIndex);

                    parameters.IntPedVolumeN[19 + currentMovementIndex] = GetPedVolume(nodeData, currentMovementIndex);

                    parameters.IntBikeVolumeN[19 + currentMovementIndex] = GetBikeVolume(nodeData, currentMovementIndex);

                    // The flag starts as "No" and becomes "Yes" only when the scenario's
                    // right-turn lane influence is true.
                    currentRightLaneInfluence = "No";

                    if (currentLaneGroup.laneGroupScenario.mHCM2010RightTurnLaneInfluence == true)
                    {
                        currentRightLaneInfluence = "Yes";
                    }

                    // The text is copied as 8-bit characters into the movement's block starting at
                    // 1900 + movement * 100, so movement 3 starts at 2200. Only the characters of
                    // the text are written, and later slots of the block keep their previous
                    // contents.
                    if (currentRightLaneInfluence.Length > 0)
                        Array.Copy(currentRightLaneInfluence.ToCharArray().Select(x => (sbyte)x).ToArray(),
                                   0,
                                   parameters.IntRightLaneInfluenceN,
                                   1900 + currentMovementIndex * 100,
                                   currentRightLaneInfluence.Length);

                    parameters.IntInitialQueN[19 + currentMovementIndex] = currentLaneGroup.laneGroupScenario.mInitialQueue;

                    parameters.IntSpeedLimitN[19 + currentMovementIndex] = GetSpeedLimit(nodeData, currentMovementIndex);

                    parameters.IntSatFlowN[19 + currentMovementIndex] = GetSatFlow(currentLaneGroup, currentNode);

                    // The same variable is reused to write the fixed text "Not used" into
                    // IntLaneGroupVolumeUseN at the same block offset.
                    currentRightLaneInfluence = "Not used";

                    Array.Copy(currentRightLaneInfluence.ToCharArray().Select(x => (sbyte)x).ToArray(),
                                   0,
                                   parameters.IntLaneGroupVolumeUseN,
                                   1900 + currentMovementIndex * 100,
                                   currentRightLaneInfluence.Length);

                    // This call must come after IntVolumeN and IntLanesN hold this movement's
                    // values, because it reads both.
                    GetLaneGroupVolume(ref parameters, currentMovementIndex);
                }
            }
            return String.Empty;
        }

        private static float GetStartUpLostTime(TCLaneGroup currentLaneGroup)
        {
            float currentStartupLostTime = 0;

            // The scenario difference is added to the default and the sum is divided by 10; for
            // example, a sum of 20 gives 2.0.
            currentStartupLostTime = (currentLaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME) / 10f;

            return currentStartupLostTime;
        }

        /// <summary>
        /// Returns 0 when the lane group is null or the approach is undefined. Otherwise it returns
        /// the user-set value if one was entered, or a rate computed from the node's coordination.
        /// </summary>
        private static float GetPlatoonRatio(TCLaneGroup currentLaneGroup, TSSignal currentNode, int approachIndex, DirectionEnum dir)
        {
            float currentPlatoonRatio = 0;


            if (currentLaneGroup == null)
            {
                return currentPlatoonRatio;
            }

            if (approachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return currentPlatoonRatio;
            }

            if (currentLaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue == true)
            {
                // A user override is kept as an integer and divided by 100, so 133 gives 1.33.
                currentPlatoonRatio = GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio) / 100f;
            }
            else
            {
                // Without an override, the rate is computed by CoordinationHCM2010 from the node,
                // the approach and the lane group direction.
                var coord = new CoordinationHCM2010();
                currentPlatoonRatio = coord.GetPlatoonRate(currentNode, approachIndex, dir);
            }

            return currentPlatoonRatio;
        }

        /// <summary>
        /// Starts from a neutral factor of 1 and keeps it when the node is null, the approach ID is
        /// outside 1 to 9, or the node has no approach at that ID; only when all three checks pass
        /// is the upstream factor computed.
        /// </summary>
        private static float GetFilteringFactor(HCM2010_SignalNodeData nodeData, TSSignal currentNode, int currentPhaseIndex)
        {
            float currentFilterFactor = 1f;

            if (currentNode == null)
            {
                return currentFilterFactor;
            }

            var currentNodeApproachID = HCM2010_SignalSupportParseData.LookupCurrentNodeApproachID(nodeData, currentNode, currentPhaseIndex);

            // This range check also keeps the mApproachs index in the next test within 1 to 9.
            if (currentNodeApproachID < 1 || currentNodeApproachID > 9)
            {
                return currentFilterFactor;
            }

            if (currentNode.mApproachs[currentNodeApproachID] == null)
            {
                return currentFilterFactor;
            }

            var hCM2010_Signal = new HCM2010_Signal();

            currentFilterFactor = hCM2010_Signal.UpstreamFilteringFactor(currentNode, currentNodeApproachID);


            return currentFilterFactor;
        }

        /// <summary>
        /// Only phase indices 2, 4, 6 and 8 produce a volume. Odd indices and movements 9 to 18
        /// return 0.
        /// </summary>
        private static float GetPedVolume(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            float currentPedVolume = 0;

            int phaseDivided, currentLeftPed, currentRightPed;
            phaseDivided = currentLeftPed = currentRightPed = 0;

            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return currentPedVolume;
            }

            if (currentPhaseIndex % 2 != 0)
            {
                return currentPedVolume;
            }

            // Halving an even index gives local approach 1 to 4; for example, phase 6 reads slot 3
            // of the left and right lane group arrays.
            phaseDivided = (int)Math.Floor((float)currentPhaseIndex / 2);

            if (nodeData.HCM2010_localLeftLaneGroup[phaseDivided] != null)
            {

                currentLeftPed = nodeData.HCM2010_localLeftLaneGroup[phaseDivided].laneGroupScenario.mLaneGroupConflictPeds;
            }

            if (nodeData.HCM2010_localRightLaneGroup[phaseDivided] != null)
            {

                currentRightPed = nodeData.HCM2010_localRightLaneGroup[phaseDivided].laneGroupScenario.mLaneGroupConflictPeds;
            }

            // The larger of the left and right conflicting pedestrian counts wins, and a missing
            // lane group counts as 0. For left 40 and right 25 the result is 40; on a tie the
            // right value, which is equal, is taken.
            if (currentLeftPed > currentRightPed)
            {
                currentPedVolume = currentLeftPed;
            }
            else if (currentRightPed >= currentLeftPed)
            {
                currentPedVolume = currentRightPed;
            }

            return currentPedVolume;
        }

        /// <summary>
        /// Follows the same index rules and max-of-left-and-right choice as GetPedVolume, but uses
        /// conflicting bicycle counts.
        /// </summary>
        private static float GetBikeVolume(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            float currentBikeVolume = 0;

            int phaseDivided, currentLeftBikes, currentRightBikes;
            phaseDivided = currentLeftBikes = currentRightBikes = 0;

            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return currentBikeVolume;
            }

            if (currentPhaseIndex % 2 != 0)
            {
                return currentBikeVolume;
            }

            phaseDivided = (int)Math.Floor((float)currentPhaseIndex / 2);

            if (nodeData.HCM2010_localLeftLaneGroup[phaseDivided] != null)
            {
                currentLeftBikes = nodeData.HCM2010_localLeftLaneGroup[phaseDivided].laneGroupScenario.mLGConflictingBicycles;
            }

            if (nodeData.HCM2010_localRightLaneGroup[phaseDivided] != null)
            {
                currentRightBikes = nodeData.HCM2010_localRightLaneGroup[phaseDivided].laneGroupScenario.mLGConflictingBicycles;
            }

            if (currentLeftBikes > currentRightBikes)
            {
                currentBikeVolume = currentLeftBikes;
            }
            else if (currentRightBikes >= currentLeftBikes)
            {
                currentBikeVolume = currentRightBikes;
            }

            return currentBikeVolume;
        }

        /// <summary>
        /// Speed comes from the movement's local approach and is clamped to 25 through 55. A
        /// missing approach leaves 0, which becomes 25, and 60 becomes 55.
        /// </summary>
        private static int GetSpeedLimit(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            int currentSpeed = 0;
            int currentLocalApproachIndex = HCM2010_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex);

            if (nodeData.HCM2010_localApproaches[currentLocalApproachIndex] != null)
            {
                currentSpeed = nodeData.HCM2010_localApproaches[currentLocalApproachIndex].approachScenario.mApproachSpeed;
            }

            if (currentSpeed < 25)
            {
                currentSpeed = 25;
            }

            if (currentSpeed > 55)
            {
                currentSpeed = 55;
            }

            return currentSpeed;
        }

        /// <summary>
        /// Returns 0 if the node or lane group is null. Otherwise it takes the network base rate
        /// when the network flag is set, or the lane group's ideal rate, and multiplies it by the
        /// lane width, heavy vehicle, grade and area type factors. For example, 1900 × 1.04 × 0.95
        /// × 1 × 0.9 ≈ 1689.5.
        /// </summary>
        private static float GetSatFlow(TCLaneGroup currentLaneGroup, TSSignal currentNode)
        {
            float currentSatFlow = 0;
            int intSatFlow = 0;

            if (currentNode == null)
            {
                return currentSatFlow;
            }

            if (currentLaneGroup == null)
            {
                return currentSatFlow;
            }

            if (((TSNetwork)currentNode.GetNodeNet()).networkScenario.mUseBaseSatFlowRate == true)
            {
                intSatFlow = ((TSNetwork)currentNode.GetNodeNet()).networkScenario.mBaseSaturationFlowRate;
            }
            else
            {
                intSatFlow = currentLaneGroup.laneGroupScenario.mIdealSatFlow;
            }

            // The node's network must be a TSNetwork and the lane group a TSLaneGroup; otherwise
            // these casts throw InvalidCastException.
            currentSatFlow = (float)(intSatFlow
                             * GetHCM2010LaneWidthFactor(currentLaneGroup.mLaneWidth, ((TSNetwork)currentNode.GetNodeNet()).mIsMetric)
                             * ((TSLaneGroup)currentLaneGroup).mHeavyVehFactor
                             * ((TSLaneGroup)currentLaneGroup).mApproachGradeFactor
                             * ((TSLaneGroup)currentLaneGroup).mAreaTypeFactor);

            return currentSatFlow;
        }
        /// <summary>
        /// Each movement owns a block at 76 + movement * 4 and writes offsets +1, +2 and +3;
        /// movement 2 writes slots 85, 86 and 87. Offset +2 gets the movement's volume and the
        /// other two get 0.
        /// </summary>
        private static void GetLaneGroupVolume(ref HCM2010_SIGNAL_IN parameters, int currentMovementIndex)
        {
            parameters.IntLaneGroupVolumeN[76 + (currentMovementIndex * 4 + 1)] = 0;
            parameters.IntLaneGroupVolumeN[76 + (currentMovementIndex * 4 + 2)] = parameters.IntVolumeN[19 + currentMovementIndex];
            parameters.IntLaneGroupVolumeN[76 + (currentMovementIndex * 4 + 3)] = 0;

            // A single-lane movement also gets 0 in the middle slot, so its whole written block is
            // zero.
            if (parameters.IntLanesN[19 + currentMovementIndex] == 1)
            {
                parameters.IntLaneGroupVolumeN[76 + (currentMovementIndex * 4 + 2)] = 0;
            }
        }

        /// <summary>
        /// Returns 0 for a null lane group; otherwise it returns the lane group's heavy vehicle
        /// value unchanged.
        /// </summary>
        private static float GetHeavyVehicles(int currentMovementIndex, TCLaneGroup currentLaneGroup, TSSignal currentNode)
        {
            if (currentLaneGroup == null)
            {
                return 0;
            }

            return currentLaneGroup.laneGroupScenario.mHeavyVehicles;
        }

        /// <summary>
        /// A width below 10 ft gives 0.96 and a width above 12.9 ft gives 1.04. Anything in
        /// between, including exactly 10 and 12.9, gives 1; for example, 11 ft gives 1.
        /// </summary>
        private static float GetHCM2010LaneWidthFactor(float currentLaneWidth, bool isMetric)
        {
            float result = 1;

            if (isMetric == true)
            {
                // Metric widths are multiplied by DECIMETER_TO_FEET first, so the same foot
                // thresholds apply to both unit systems.
                if ((currentLaneWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET) < 10d)
                {
                    result = 0.96f;
                }
                else if ((currentLaneWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET) > 12.9)
                {
                    result = 1.04f;
                }
            }
            else if (currentLaneWidth < 10)
            {
                result = 0.96f;
            }
            else if (currentLaneWidth > 12.9)
            {
                result = 1.04f;
            }

            return result;
        }
    }
}
