/*
 * Fills the per-movement traffic-characteristic inputs of an HCM 6th Edition signal analysis for
 * one node. GetTrafficCharacteristics walks movement indexes 1 to 18. For each movement that has a
 * lane group, it writes row 1 of the parameter arrays from lane group, approach and network data,
 * using the private helpers for platoon ratio, filtering, pedestrian and bicycle conflicts, speed
 * and saturation flow. Order matters: the heavy-vehicle percent is stored before GetSatFlow reads
 * it back, and IntVolumeN may be zeroed before GetLaneGroupVolume copies it. Saturation flow is a
 * base rate multiplied by lane-width, heavy-vehicle/grade, area-type and work-zone factors.
 */
using System;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Helpers;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    /// <summary>
    /// Only static members do work here; the public constructor has an empty body.
    /// </summary>
    public class HCM6th_SignalSupportTrafficCharacteristics
    {
        public HCM6th_SignalSupportTrafficCharacteristics()
        {
        }//HCM6th_SignalSupportTrafficCharacteristics

        /// <summary>
        /// Writes into the caller's parameters through ref and always returns an empty string;
        /// TextToReturn only carries the right-lane-influence text for each movement.
        /// </summary>
        public static string GetTrafficCharacteristics(HCM6th_SignalNodeData nodeData, TSSignal currentNode, ref HCM6th_SIGNAL_IN parameters)
        {//begin
            TCLaneGroup CurrentLaneGroup;

            string TextToReturn = string.Empty;
            // Movement indexes run 1 through 18 and are used directly as the second array index,
            // while the first index is always 1.
            for (int CurrentMovementIndex = 1; CurrentMovementIndex <= 18; CurrentMovementIndex++)
            {//for

                CurrentLaneGroup = HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(nodeData, CurrentMovementIndex);

                // A movement without a lane group is skipped entirely, so its array entries keep
                // whatever values they already held.
                if (CurrentLaneGroup != null)
                {//if
                    // Only movement indexes 11 through 18 receive a right-turn-on-red volume.
                    if (CurrentMovementIndex > 10)
                    {//if
                        parameters.IntRTORVolumeN[1, CurrentMovementIndex] = GrapHelpUnitUnit.OverridableToInt(CurrentLaneGroup.laneGroupScenario.mHCM6thRTORVolume);
                    }//if


                    // When the unsignalized volume applies, the movement's volume is either copied
                    // into the unsignalized volume or dropped. In both cases it is then cleared
                    // from the signalized volume. The copy must come before the clearing, or the
                    // unsignalized volume would always be 0.
                    if (CurrentLaneGroup.IsUnsigVolumeApplicable())
                    {//if
                        if (CurrentLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                        {//if
                            parameters.IntUnsigVolumeN[1, CurrentMovementIndex] = parameters.IntVolumeN[1, CurrentMovementIndex];
                        }
                        else
                        {//else
                            parameters.IntUnsigVolumeN[1, CurrentMovementIndex] = 0.0f;
                        }//if

                        parameters.IntVolumeN[1, CurrentMovementIndex] = 0.0f;
                    }
                    else
                    {//else
                        parameters.IntUnsigVolumeN[1, CurrentMovementIndex] = 0.0f;
                    }//if

                    // The stored delay is in hundredths, so a stored 250 becomes 2.5.
                    parameters.IntUnsigDelayN[1, CurrentMovementIndex] = CurrentLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.0f;

                    // Unsignalized stops are always reset to 0 for any movement that has a lane
                    // group.
                    parameters.IntUnsigStopsN[1, CurrentMovementIndex] = 0.0f;

                    parameters.IntPctHeavyVehN[1, CurrentMovementIndex] = GetHeavyVehicles(CurrentMovementIndex, CurrentLaneGroup, currentNode);

                    parameters.IntStartUpLostTimeN[1, CurrentMovementIndex] = GetStartUpLostTime(CurrentLaneGroup);

                    // The extension of effective green is stored in tenths, so 20 becomes 2.0.
                    parameters.IntEndUseN[1, CurrentMovementIndex] = CurrentLaneGroup.GetExtEffGreenTimes() / 10.0f;

                    // The approach ID comes from the node lookup for this movement; an undefined
                    // ID makes the platoon ratio 0.
                    parameters.IntPlatoonRatioN[1, CurrentMovementIndex] = GetPlatoonRatio(CurrentLaneGroup, currentNode,
                        SignalHCM6thSupportParseData.LookupCurrentNodeApproachID(nodeData, currentNode, CurrentMovementIndex),
                        CurrentLaneGroup.mLaneGroupDirection);

                    parameters.IntFilterFactorN[1, CurrentMovementIndex] = GetFilteringFactor(nodeData, currentNode, CurrentMovementIndex);

                    parameters.IntPedVolumeN[1, CurrentMovementIndex] = GetPedVolume(nodeData, CurrentMovementIndex);

                    parameters.IntBikeVolumeN[1, CurrentMovementIndex] = GetBikeVolume(nodeData, CurrentMovementIndex);

                    // The right-lane-influence flag is written as the text "Yes" or "No".
                    TextToReturn = "No";
                    if (CurrentLaneGroup.laneGroupScenario.mHCM6thRightTurnLaneInfluence)
                    {//if
                        TextToReturn = "Yes"; 
                    }//if
                    if (TextToReturn.Length > 0)
                    {//if
                        parameters.IntRightLaneInfluenceN[1, CurrentMovementIndex] = TextToReturn;
                    }//if


                    // The initial queue is copied unchanged from the lane group scenario.
                    parameters.IntInitialQueN[1, CurrentMovementIndex] = CurrentLaneGroup.laneGroupScenario.mInitialQueue;

                    parameters.IntSpeedLimitN[1, CurrentMovementIndex] = GetSpeedLimit(nodeData, CurrentMovementIndex);

                    parameters.IntSatFlowN[1, CurrentMovementIndex] = GetSatFlow(CurrentLaneGroup, currentNode, parameters.IntPctHeavyVehN[1, CurrentMovementIndex]);
 
                    parameters.IntLaneGroupVolumeUseN[1, CurrentMovementIndex] = "Not Used";
                    GetLaneGroupVolume(ref parameters, CurrentMovementIndex);
                }//if
            }//for
            return string.Empty;
        }//GetTrafficCharacteristics


        /// <summary>
        /// The lane group's start-up lost time difference is added to the default, and the sum is
        /// divided by 10.
        /// </summary>
        private static float GetStartUpLostTime(TCLaneGroup currentLaneGroup)
        {//begin
            return (currentLaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME) / 10.0F;
        }//GetStartUpLostTime

        /// <summary>
        /// Returns 0 for a missing lane group or an undefined approach. A user-changed value is
        /// taken from the overridable field in hundredths, so 85 gives 0.85. Otherwise the rate is
        /// computed by CoordinationHCM6th from the node, approach and lane group direction.
        /// </summary>
        private static float GetPlatoonRatio(TCLaneGroup currentLaneGroup, TSSignal currentNode, int approachIndex, DirectionEnum dir)
        {//begin
            if (currentLaneGroup == null)
            {
                return 0.0F;
            }

            if (approachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
            {
                return 0.0F;
            }

            float TentativeValue;
            if (currentLaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue)
            {
                TentativeValue = GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio) / 100.0F;
            }
            else
            {
                CoordinationHCM6th aCoordinationHCM6thObject = new CoordinationHCM6th();
                TentativeValue = aCoordinationHCM6thObject.GetPlatoonRate(currentNode, approachIndex, dir);
            }//if
            return TentativeValue;
        }//GetPlatoonRatio

        // The upstream conflicts adjustment
        private static float GetFilteringFactor(HCM6th_SignalNodeData nodeData, TSSignal currentNode, int currentPhaseIndex)
        {//begin
            // A factor of 1.0 means no upstream adjustment. It is returned unchanged when the node
            // is null, the looked-up approach index lies outside 1 to 9, or that approach slot is
            // empty.
            float FilteringFactor = 1.0F;

            if (currentNode == null)
            {
                return FilteringFactor;
            }

            int NodeApproachIndex = SignalHCM6thSupportParseData.LookupCurrentNodeApproachID(nodeData, currentNode, currentPhaseIndex);
            if (NodeApproachIndex < 1 || NodeApproachIndex > 9)
            {
                return FilteringFactor;
            }

            if (currentNode.mApproachs[NodeApproachIndex] == null)
            {
                return FilteringFactor;
            }

            HCM6th_Signal aHCM6th_Signal = new HCM6th_Signal();
            // Only a valid, present approach reaches this point, and the computed upstream factor
            // replaces the default.
            FilteringFactor = aHCM6th_Signal.UpstreamFilteringFactor(currentNode, NodeApproachIndex);

            return FilteringFactor;
        }//GetFilteringFactor

        
        /// <summary>
        /// Only even phase indexes 2, 4, 6 and 8 yield a value; odd indexes and any index above 8
        /// return 0. The approach index is half the phase index, so phase 6 reads approach 3. The
        /// result is the larger of the left and right lane groups' conflicting pedestrian counts,
        /// with a missing lane group counting as 0. For example, left 50 and right 80 give 80.
        /// </summary>
        private static float GetPedVolume(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
        {//begin
            float TentativeValue = 0.0F;
            int LocalPedVolumeLeft = 0;
            int LocalPedVolumeRight = 0;
            int CurrentApproachIndex = 0;
            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return TentativeValue;
            }

            if (currentPhaseIndex % 2 != 0)
            {
                return TentativeValue;
            }

            CurrentApproachIndex = (int)Math.Floor(currentPhaseIndex / 2.0);
            if (nodeData.HCM6th_localLeftLaneGroup[CurrentApproachIndex] != null)
            {
                LocalPedVolumeLeft = nodeData.HCM6th_localLeftLaneGroup[CurrentApproachIndex].laneGroupScenario.mLaneGroupConflictPeds;
            }

            if (nodeData.HCM6th_localRightLaneGroup[CurrentApproachIndex] != null)
            {
                LocalPedVolumeRight = nodeData.HCM6th_localRightLaneGroup[CurrentApproachIndex].laneGroupScenario.mLaneGroupConflictPeds;    
            }

            // A tie takes the right-side branch, which yields the same number.
            if (LocalPedVolumeLeft > LocalPedVolumeRight)
            {
                TentativeValue = LocalPedVolumeLeft;
            }
            else if (LocalPedVolumeRight >= LocalPedVolumeLeft)
            {
                TentativeValue = LocalPedVolumeRight;
            }
            return TentativeValue;
        }//GetPedVolume

        /// <summary>
        /// Mirrors GetPedVolume but reads the conflicting bicycle counts. Only even phases 2 to 8
        /// are used, with approach = phase / 2, and the larger side wins. For example, left 0 and
        /// right 12 give 12.
        /// </summary>
        private static float GetBikeVolume(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
        {//begin
            float TentativeValue = 0.0F;
            int LocalBikeVolumeLeft = 0;
            int LocalBikeVolumeRight = 0;
            int CurrentApproachIndex = 0;

            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return TentativeValue;
            }

            if (currentPhaseIndex % 2 != 0)
            {
                return TentativeValue;
            }

            CurrentApproachIndex = (int)Math.Floor(currentPhaseIndex / 2.0);
            if (nodeData.HCM6th_localLeftLaneGroup[CurrentApproachIndex] != null)
            {
                LocalBikeVolumeLeft = nodeData.HCM6th_localLeftLaneGroup[CurrentApproachIndex].laneGroupScenario.mLGConflictingBicycles;
            }

            if (nodeData.HCM6th_localRightLaneGroup[CurrentApproachIndex] != null)
            {
                LocalBikeVolumeRight = nodeData.HCM6th_localRightLaneGroup[CurrentApproachIndex].laneGroupScenario.mLGConflictingBicycles; 
            }

            if (LocalBikeVolumeLeft > LocalBikeVolumeRight)
            {
                TentativeValue = LocalBikeVolumeLeft;
            }
            else if (LocalBikeVolumeRight >= LocalBikeVolumeLeft)
            {
                TentativeValue = LocalBikeVolumeRight;
            }
            return TentativeValue;
        }//GetBikeVolume

        /// <summary>
        /// Reads the local approach speed and clamps it to the range 25 to 55. A missing approach
        /// leaves 0, which becomes 25, and a speed of 60 becomes 55.
        /// </summary>
        private static int GetSpeedLimit(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
        {//begin
            int SpeedVal = 0;
            int ApproachIndex = SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex);
            if (nodeData.HCM6th_localApproaches[ApproachIndex] != null)
            {
                SpeedVal = nodeData.HCM6th_localApproaches[ApproachIndex].approachScenario.mApproachSpeed;
            }

            if (SpeedVal < 25)
            {
                SpeedVal = 25;
            }

            if (SpeedVal > 55)
            {
                SpeedVal = 55;
            }
            return SpeedVal;
        }//GetSpeedLimit

        /// <summary>
        /// Starts from a base rate and multiplies in four factors in turn. Any exception raised
        /// inside the try, including the explicit ones thrown by the grade factor, is passed to
        /// CommonExceptions at critical level. If that call returns, the value computed so far is
        /// returned.
        /// </summary>
        private static float GetSatFlow(TCLaneGroup currentLaneGroup, TSSignal currentNode, float aHeavyVehPct)
        {//begin
            float TentativeValue = 0.0F;
            int LocalSatFlowVal = 0;

            // Sums the user-overridable open-lane counts over the lane group slots from
            // LN_LEFT_TURN_2 through the slot whose byte value is 4.
            int GetNumberOfLanesOpenDuringWorkZoneForApproach(TCApproach openApproach)
            {//begin
                int LanesOpen = 0;
                for (DirectionEnum Direction = DirectionEnum.LN_LEFT_TURN_2; (byte)Direction <= 4; Direction++)
                {//for
                    if (openApproach.lngrps[(int)Direction] != null)
                    {//if
                        LanesOpen += GrapHelpUnitUnit.OverridableToInt(openApproach.lngrps[(int)Direction].laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone);
                    }//if
                }//for
                return LanesOpen;
            }//GetNumberOfLanesOpenDuringWorkZoneForApproach

            // Returns 1.0 unless a work zone is flagged on the approach and its total width is
            // positive. For a 24 ft width with 3 lanes of which 2 are open: 1/(1-0.0057*12) =
            // 1.0734, times 1/(1+0.0402*1) = 0.9614, gives 1.0320, and times 0.858 the result is
            // 0.8854. Results above 1.0 are capped at 1.0.
            double GetHCM6thWorkZoneAdjustment(TCLaneGroup workZoneLaneGroup, TCNode node)
            {//begin
                double Adjustment = 1.0;
                TCApproach WorkZoneApproach = workZoneLaneGroup.LaneGroupApproach();

                // Counts the configured lanes over the same lane group slots used for the
                // open-lane count, so their difference is the number of closed lanes.
                int GetApproachNumberOfLanesForWorkzone(TCApproach lanesApproach)
                {//begin
                    int LanesNumber = 0;
                    for (DirectionEnum Direction = DirectionEnum.LN_LEFT_TURN_2; (byte)Direction <= 4; Direction++)
                    {//for
                        if (lanesApproach.lngrps[(int)Direction] != null)
                        {//if
                            LanesNumber += lanesApproach.lngrps[(int)Direction].mLaneGroupLanesNumber;
                        }//if
                    }//for
                    return LanesNumber;
                }//GetApproachNumberOfLanesForWorkzone

                // When the lane group has no approach link, the node's approach array is indexed
                // by the lane group's approach ID instead.
                if (WorkZoneApproach == null)
                {//if
                    WorkZoneApproach = node.mApproachs[workZoneLaneGroup.mLaneGroupApproachId];
                }//if

                if (WorkZoneApproach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach && WorkZoneApproach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet > 0.0)
                {//if
                    Adjustment = 1.0 / (1.0 - 0.0057 * (WorkZoneApproach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet - 12.0));
                    Adjustment *= 1.0 / (1.0 + 0.0402 * (GetApproachNumberOfLanesForWorkzone(WorkZoneApproach) - GetNumberOfLanesOpenDuringWorkZoneForApproach(WorkZoneApproach)));
                    Adjustment *= 0.858;
                    if (Adjustment > 1.0)
                    {//if
                        Adjustment = 1.0;
                    }//if
                }//if
                return Adjustment;
            }//GetHCM6thWorkZoneAdjustment

            // Returns 0.9 when the approach's node has its CBD flag set. It returns 1.0 otherwise,
            // including when the lane group has no approach or the approach has no node.
            double GetHCM6thAreaTypeFactor(TCLaneGroup areaLaneGroup)
            {//begin
                double AreaFactor = 1.0;
                if (areaLaneGroup.LaneGroupApproach() == null)
                {//if
                    return AreaFactor;
                }//if

                if (areaLaneGroup.LaneGroupApproach().mApproachNode == null)
                {//if
                    return AreaFactor;
                }//if

                if (((TCNode)areaLaneGroup.LaneGroupApproach().mApproachNode).bCBD)
                {//if
                    AreaFactor = 0.9;
                }//if
                return AreaFactor;
            }//GetHCM6thAreaTypeFactor

            // Takes the grade from the lane group's approach, or from the node's approach at the
            // lane group's approach ID. It throws if neither the lane group nor an approach is
            // available. For a downgrade with HV 5 and grade -2: (100-3.95+4.14)/100 = 1.0019. For
            // an upgrade with HV 5 and grade 4: (100-3.9-4.96)/100 = 0.9114.
            double GetHCM6thHeavyVehiclesAndGradeFactor(TCLaneGroup gradeLaneGroup, float heavyVehPct, TSSignal gradeNode)
            {//begin
                double GradeFactor = 0.0;
                double Grade = 0.0;
                if (gradeLaneGroup == null)
                {//if
                    throw new Exception("Error in HCM 6th Edition saturation flow computation.");
                }//if

                if (gradeLaneGroup.LaneGroupApproach() == null)
                {//if
                    if (gradeNode.mApproachs[gradeLaneGroup.mLaneGroupApproachId] != null)
                    {//if
                        Grade = gradeNode.mApproachs[gradeLaneGroup.mLaneGroupApproachId].mGrade;
                    }
                    else
                    {//else
                        throw new Exception("Error in HCM 6th Edition saturation flow computation.");
                    }//if
                }
                else
                {//else
                    Grade = gradeLaneGroup.LaneGroupApproach().mGrade;
                }//if

                if (Grade < 0.0)
                {//if
                    GradeFactor = (100.0 - 0.79 * heavyVehPct - 2.07 * Grade) / 100.0;
                }
                else
                {//else
                    GradeFactor = (100.0 - 0.78 * heavyVehPct - 0.31 * Grade * Grade) / 100.0;
                }//if
                return GradeFactor;
            }//GetHCM6thHeavyVehiclesAndGradeFactor

            try
            {//try
                // The null checks sit inside the try, so a missing node or lane group returns 0
                // without calling the exception handler.
                if (currentNode == null || currentLaneGroup == null)
                {
                    return 0.0F;
                }

                // The network-wide base saturation flow, when enabled, replaces each lane group's
                // own ideal saturation flow.
                if (((TSNetwork)currentNode.GetNodeNet()).networkScenario.mUseBaseSatFlowRate)
                {
                    LocalSatFlowVal = ((TSNetwork)currentNode.GetNodeNet()).networkScenario.mBaseSaturationFlowRate;   
                }
                else
                {
                    LocalSatFlowVal = currentLaneGroup.laneGroupScenario.mIdealSatFlow;    
                }//if
                TentativeValue = LocalSatFlowVal;

                // The lane-width factor uses the network's metric flag to decide whether the width
                // is in feet or decimeters.
                TentativeValue *= GetHCM6thLaneWidthFactor(currentLaneGroup.mLaneWidth, currentNode.GetNodeNet().mIsMetric);
                TentativeValue = (float)(TentativeValue * GetHCM6thHeavyVehiclesAndGradeFactor(currentLaneGroup, aHeavyVehPct, currentNode));
                TentativeValue = (float)(TentativeValue * GetHCM6thAreaTypeFactor(currentLaneGroup));
                TentativeValue = (float)(TentativeValue * GetHCM6thWorkZoneAdjustment(currentLaneGroup, currentNode));
            }
            catch (Exception ex)
            {//catch
                CommonExceptions.PrepareAndRaiseException(((TCProject)((TCNetwork)currentNode.mNodeNet).project).ProjectModel, ex.Message, "SignalHCM6thSupportTrafficCharacteristics.GetSatFlow", TExceptionLevel.elCritical, "Main");
            }//try
            return TentativeValue;
        }//GetSatFlow 

        /// <summary>
        /// The full movement volume goes into slot 2, while slots 1 and 3 are set to 0. When the
        /// movement has exactly one lane, slot 2 is also set to 0, so all three slots end at 0.
        /// </summary>
        private static void GetLaneGroupVolume(ref HCM6th_SIGNAL_IN parameters, int currentMovementIndex)
        {//begin
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 1] = 0.0F;

            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = parameters.IntVolumeN[1, currentMovementIndex];

            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 3] = 0.0F;

            if (parameters.IntLanesN[1, currentMovementIndex] == 1)
            {
                parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = 0.0F;
            }
        }//GetLaneGroupVolume


        /// <summary>
        /// Returns the lane group's heavy-vehicle value unchanged, or 0 when there is no lane
        /// group.
        /// </summary>
        private static float GetHeavyVehicles(int currentMovementIndex, TCLaneGroup currentLaneGroup, TSSignal currentNode)
        {//begin
            if (currentLaneGroup == null)
            {//if
                return 0;    
            }//if

            return currentLaneGroup.laneGroupScenario.mHeavyVehicles;
        }//GetHeavyVehicles

        /// <summary>
        /// The width parameter is reused to hold the factor. A metric width is converted from
        /// decimeters to feet before comparison. Widths below 10 ft give 0.96, widths above 12.9 ft
        /// give 1.04, and anything in between gives 1.0. For example, an imperial width of 11
        /// returns 1.0.
        /// </summary>
        private static float GetHCM6thLaneWidthFactor(float currentLaneWidth, bool isMetric)
        {//begin
            if (isMetric)
            {//if
                if (currentLaneWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET < 10.0)
                {//if
                    currentLaneWidth = 0.96f;
                }
                else if (currentLaneWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET > 12.9)
                {//if
                    currentLaneWidth = 1.04f;
                }
                else
                {//else
                    currentLaneWidth = 1.0f;
                }//if
            }
            else if (currentLaneWidth < 10.0F)
            {//if
                currentLaneWidth = 0.96f;
            }
            else if (currentLaneWidth > 12.9F)
            {//if
                currentLaneWidth = 1.04f;
            }
            else
            {//else
                currentLaneWidth = 1.0f;
            }//if
            return currentLaneWidth;
        }//GetHCM6thLaneWidthFactor
    }//HCM6th_SignalSupportTrafficCharacteristics 
}//SynchroStudioCore.Synchro.Models.HCM.HCM6th
