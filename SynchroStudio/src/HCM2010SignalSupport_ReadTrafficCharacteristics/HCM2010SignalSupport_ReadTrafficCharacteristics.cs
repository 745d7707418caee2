/*
 * Fills the HCM 2010 signal input record with per-movement traffic characteristics for one
 * signalized node. GetTrafficCharacteristics walks movement indexes 1 to 18, maps each to a lane
 * group through _GetCurrentLaneGroup, and for each one found calls the private helpers for heavy
 * vehicles, lost time, platoon ratio, filtering, pedestrian and bicycle volumes, speed, saturation
 * flow and lane-group volume. Several helpers read the static left, right and approach arrays in
 * HCM2010SignalSupportUnit, so those must be filled before the call. GetLaneGroupVolume reads
 * IntVolumeN and IntLanesN from the same record, so those slots must already hold values too.
 */
using HCM2010;
using SynchroStudio.Models.V12.Core;
using System;
using System.Linq;

namespace HCM2010SignalSupport_ReadTrafficCharacteristics
{
    public class SignalHCM2010SupportTrafficCharacteristics
    {
        public SignalHCM2010SupportTrafficCharacteristics()
        {
        }

        /// <summary>
        /// Writes all results into parameters through the ref argument and returns an empty string.
        /// Indexes with no lane group leave their slots untouched.
        /// </summary>
        public static string GetTrafficCharacteristics(SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            TCLaneGroup currentLaneGroup;
            string temp_string = string.Empty;
            // Movement indexes run 1 to 18, but _GetCurrentLaneGroup only returns a group for 1 to
            // 8 and for 12, 14, 16 and 18, so the other indexes are skipped.
            for (int index = 1; index <= 18; index++)
            {
                currentLaneGroup = HCM2010SignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(index);
                if (currentLaneGroup != null)
                {
                    // Only indexes 12, 14, 16 and 18 can reach this branch, so the
                    // right-turn-on-red volume is only written for right-turn lane groups.
                    if (index > 10)
                    {
                        // Numeric arrays are indexed at 19 plus the movement index, so movement 1
                        // uses slot 20 and movement 18 uses slot 37.
                        parameters.IntRTORVolumeN[19 + index] = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM2010RTORVolume);
                    }
               
                    parameters.IntPctHeavyVehN[19 + index] = GetHeavyVehicles(index, currentLaneGroup, currentNode);
                    parameters.IntStartUpLostTimeN[19 + index] = GetStartUpLostTime(currentLaneGroup);
                    // The extension of effective green is scaled by 1/10, so a stored 20 becomes
                    // 2.0.
                    parameters.IntEndUseN[19 + index] = currentLaneGroup.GetExtEffGreenTimes() /10f;
                    parameters.IntPlatoonRatioN[19 + index] = GetPlatoonRatio(currentLaneGroup, currentNode, HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.LookupCurrentNodeApproachID(currentNode, index),currentLaneGroup.mLaneGroupDirection);
                    parameters.IntFilterFactorN[19 + index] = GetFilteringFactor(currentNode, index);
                    parameters.IntPedVolumeN[19 + index] = GetPedVolume(index);
                    parameters.IntBikeVolumeN[19 + index] = GetBikeVolume(index);
                    // The flag is written as text; each movement owns a 100-wide block of sbytes
                    // starting at 1900 plus index times 100, so movement 2 starts at 2100.
                    temp_string = "No";
                    if (currentLaneGroup.laneGroupScenario.mHCM2010RightTurnLaneInfluence == true)
                    {
                        temp_string = "Yes";
                    }
                    if (temp_string.Length > 0)
                    {
                        // Each char is cast to sbyte and copied into the record's character array,
                        // so "Yes" fills three positions and "No" fills two.
                        Array.Copy(temp_string.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, (Array)parameters.IntRightLaneInfluenceN, 1900 + index * 100, temp_string.Length);
                             
                    }
                    parameters.IntInitialQueN[19 + index] = currentLaneGroup.laneGroupScenario.mInitialQueue;
                    parameters.IntSpeedLimitN[19 + index] = GetSpeedLimit(index);
                    parameters.IntSatFlowN[19 + index] = GetSatFlow(currentLaneGroup, currentNode);
                    temp_string = "Not used";
                    // The volume-use text goes into the same 100-wide block layout as the
                    // right-lane influence flag.
                    Array.Copy(temp_string.ToCharArray().Select(x => (sbyte)x).ToArray(), 0, (Array)parameters.IntLaneGroupVolumeUseN, 1900 + index * 100, temp_string.Length);
                    // Must run after the volume and lane slots for this movement are set, because
                    // it reads IntVolumeN and IntLanesN.
                    GetLaneGroupVolume(ref parameters, index);
                }
            }
            return string.Empty;

        }

        /// <summary>
        /// Adds the scenario's difference to the default lost time and scales by 1/10, so a sum of
        /// 20 gives 2.0.
        /// </summary>
        private static float GetStartUpLostTime(TCLaneGroup currentLaneGroup)
        {
            return (currentLaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME) / 10f;

        }

        /// <summary>
        /// Returns 0 for a missing lane group or an undefined approach. A user-entered value is
        /// used when the change flag is set; otherwise the coordination module computes the ratio
        /// for this approach and direction.
        /// </summary>
        private static float GetPlatoonRatio(TCLaneGroup currentLaneGroup,SynNodeSUnit.TSSignal currentNode,int approachIndex,GrapHelpUnit.DirectionEnum dir)
        {
            if (currentLaneGroup == null) return 0;
            if (approachIndex == HCM2010SignalSupport.HCM2010SignalSupportUnit.NOT_DEFINED) {
                return 0;
            }
            float temp_float;
            if (currentLaneGroup.laneGroupScenario.mHCM2010FlagDidUserChangeValue)
            {
                // The stored override is in hundredths, so 133 becomes 1.33.
                temp_float = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.
                    laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio) / 100f;
            }
            else
            {
                //	'-- get the value from the coordination module
                SynCoordinationUnit.CoordinationHCM2010 coordinationHCM2010=new SynCoordinationUnit.CoordinationHCM2010();
                temp_float = coordinationHCM2010.GetPlatoonRate(currentNode,approachIndex,dir);
                
            }
            return temp_float;
        }
        /// <summary>
        /// Defaults to 1 when the node is missing, the mapped approach falls outside 1 to 9, or the
        /// node has no approach in that slot. Only then is the upstream filtering factor computed
        /// by SIM_HCM2010.
        /// </summary>
        private static float GetFilteringFactor(SynNodeSUnit.TSSignal currentNode,int currentPhaseIndex)
        {
            float temp_float=1f;
            if (currentNode == null)
            {
                return temp_float;
            }
            Int32 approachIndex = HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.LookupCurrentNodeApproachID(currentNode, currentPhaseIndex);
            if (approachIndex < 1 || approachIndex > 9)
            {
                return temp_float;
            }

            if (currentNode.mApproachs[approachIndex] == null)
            {
                return temp_float;
            }
            SIM_HCM2010 sim_HCM2010=new SIM_HCM2010();
            temp_float= sim_HCM2010.UpstreamFilteringFactor(currentNode, approachIndex);
            return temp_float;
        }

        /// <summary>
        /// Only even phases 2, 4, 6 and 8 get a value; odd phases and indexes outside 1 to 8 return
        /// 0.
        /// </summary>
        private static float GetPedVolume(int currentPhaseIndex)
        {
            float temp_float = 0;
            Int32 indexOfApproach = 0;
            Int32 conflictPeds1 = 0;
            Int32 conflictPeds2 = 0;
            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return temp_float;
            }

            //if phase is odd, ped phase value = 0
            // if even use the max of the thru/right lane conflicting peds
            if (currentPhaseIndex % 2 != 0) //odd
            {
                return temp_float;
            }
            // Even phases map to approach slot phase/2, so phase 6 reads slot 3.
            indexOfApproach = (int)Math.Floor(currentPhaseIndex / 2.0);

            // Reads the left and right lane groups of that approach; a missing group counts as 0
            // conflicting pedestrians.
            if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[indexOfApproach] != null)
            {

                conflictPeds1 = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[indexOfApproach].laneGroupScenario.mLaneGroupConflictPeds;
            }
            if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[indexOfApproach] != null)
            {

                conflictPeds2 = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[indexOfApproach].laneGroupScenario.mLaneGroupConflictPeds;
            }
            // The two branches together cover every case, so the result is the larger of the two
            // counts; with 40 and 25, it is 40.
            if (conflictPeds1 > conflictPeds2)
            {
                temp_float = conflictPeds1;
            }
            else if (conflictPeds2 >= conflictPeds1)
            {
                temp_float = conflictPeds2;
            }
            return temp_float;
        }

        /// <summary>
        /// Follows the same phase rules and slot mapping as GetPedVolume, but takes the larger of
        /// the two conflicting bicycle counts.
        /// </summary>
        private static float GetBikeVolume(int currentPhaseIndex)
        {
            float temp_float = 0;
            int indexOfApproach = 0;
            int conflictsBikes1 = 0;
            int conflictsBikes2 = 0;
            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return temp_float;
            }

            //if phase is odd, bike phase value = 0
            // if even use the max of the thru/right lane conflicting _bikes
            if (currentPhaseIndex % 2 != 0) //odd
            {
                return temp_float;
            }
            indexOfApproach = (int)Math.Floor(currentPhaseIndex / 2.0);

            if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[indexOfApproach] != null)
            {

                conflictsBikes1 = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[indexOfApproach].laneGroupScenario.mLGConflictingBicycles;
            }
            if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[indexOfApproach] != null)
            {
                conflictsBikes2 = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[indexOfApproach].laneGroupScenario.mLGConflictingBicycles;
            }
            if (conflictsBikes1 > conflictsBikes2)
            {
                temp_float = conflictsBikes1;
            }
            else if (conflictsBikes2 >= conflictsBikes1)
            {
                temp_float = conflictsBikes2;
            }
            return temp_float;

        }

        /// <summary>
        /// The approach slot comes from LookupLocalApproachIndex; a missing approach gives 0, which
        /// the clamp then raises to 25.
        /// </summary>
        private static Int32 GetSpeedLimit(int currentPhaseIndex)
        {
            int temp_int = 0;
            int indexOfApproach = HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.LookupLocalApproachIndex(currentPhaseIndex);
            if (HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localApproaches[indexOfApproach] != null)
            {
                temp_int = HCM2010SignalSupport.HCM2010SignalSupportUnit.HCM2010_localApproaches[indexOfApproach].approachScenario.mApproachSpeed;
            }
            // Keeps the speed within 25 to 55, so 20 becomes 25 and 60 becomes 55.
            if (temp_int < 25)
            {
                temp_int = 25;
            }
            if (temp_int > 55)
            {
                temp_int = 55;
            }
            return temp_int;

        }

        /// <summary>
        /// Returns 0 when the node or the lane group is missing.
        /// </summary>
        private static float GetSatFlow(TCLaneGroup currentLaneGroup , SynNodeSUnit.TSSignal currentNode)
        {
            float temp_float = 0;
            int datum = 0;
            if (currentNode == null)
            {
                return temp_float;
            }


            if (currentLaneGroup == null)
            {
                return temp_float;
            }

            // The network-wide base rate replaces the lane group's ideal rate when the network
            // scenario flag is set.
            if (((SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet()).networkScenario.mUseBaseSatFlowRate == true)
            {
                datum = ((SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet()).networkScenario.mBaseSaturationFlowRate;

            }
            else
            {
                datum = currentLaneGroup.laneGroupScenario.mIdealSatFlow;
            }
      
            // Multiplies the base rate by the lane-width, heavy-vehicle, grade and area-type
            // factors; for example, 1900 with a width factor of 0.96 and other factors of 1 gives
            // 1824.
            temp_float = (float)(datum * GetHCM2010LaneWidthFactor(currentLaneGroup.mLaneWidth, ((SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet()).mIsMetric) *
                                currentLaneGroup.mHeavyVehFactor * currentLaneGroup.mApproachGradeFactor * currentLaneGroup.mAreaTypeFactor);
            return temp_float;

        }

        /// <summary>
        /// Each movement owns four slots starting at 76 plus index times 4; movement 1 writes slots
        /// 81 to 83, with the middle slot taking the movement volume and the outer two set to 0.
        /// </summary>
        private static void GetLaneGroupVolume(ref HCM2010.T_HCM_SIGNAL_IN parameters, int currentMovementIndex)
        {
            parameters.IntLaneGroupVolumeN[76 + currentMovementIndex * 4 + 1] = 0;
            parameters.IntLaneGroupVolumeN[76 + currentMovementIndex * 4 + 2] = parameters.IntVolumeN[19 + currentMovementIndex];
            parameters.IntLaneGroupVolumeN[76 + currentMovementIndex * 4 + 3] = 0;


            // With exactly one lane, the middle slot is cleared as well, leaving all three written
            // slots at 0.
            if (parameters.IntLanesN[19 + currentMovementIndex] == 1)
            {
                parameters.IntLaneGroupVolumeN[76 + currentMovementIndex * 4 + 2] = 0;
            }
        }

        /// <summary>
        /// Returns the lane group scenario's heavy vehicle value, or 0 when no lane group is given.
        /// </summary>
        private static float GetHeavyVehicles(int currentMovementIndex, TCLaneGroup currentLaneGroup,SynNodeSUnit.TSSignal currentNode)
        {
                float temp_float = 0;
                temp_float = 0;
            if (currentLaneGroup == null)
            {
                return temp_float;
            }
            temp_float = currentLaneGroup.laneGroupScenario.mHeavyVehicles;
            return temp_float;

        }

        /// <summary>
        /// Below 10 feet the factor is 0.96, above 12.9 feet it is 1.04, and otherwise it stays 1;
        /// so 9 gives 0.96 and 11 gives 1.
        /// </summary>
        private static float GetHCM2010LaneWidthFactor(float currentLaneWidth , bool isMetric)
        {
            float temp_float = 1f;
            if (isMetric == true)
            {
                // In metric networks the width is treated as decimeters and converted to feet
                // before the same thresholds are applied.
                if (currentLaneWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET < 10.0)
                {
                    temp_float = 0.96f;
                }
                else if (currentLaneWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET > 12.9)
                {
                    temp_float = 1.04f;
                }
            }
            else if (currentLaneWidth < 10.0)
            {
                temp_float = 0.96f;
            }
            else if (currentLaneWidth > 12.9)
            {
                temp_float = 1.04f;
            }
            return temp_float;
        }

    }
}
