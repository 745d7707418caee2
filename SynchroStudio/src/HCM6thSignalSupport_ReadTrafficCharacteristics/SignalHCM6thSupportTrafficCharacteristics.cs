/*
 * Fills the per-movement input arrays of an HCM6th.T_HCM6th_SIGNAL_IN record for one signal.
 * GetTrafficCharacteristics walks movement indices 1 to 18 and resolves each to a lane group
 * through _GetCurrentLaneGroup. It skips indices without a lane group and writes each remaining
 * movement's inputs into slot [1, index] of the record's arrays. Private helpers each derive one
 * value from the lane group, its approach, the static arrays of HCM6thSignalSupportUnit, or the
 * network scenario. Several of them fall back to a neutral value when data is missing.
 */
using System;

namespace HCM6thSignalSupport_ReadTrafficCharacteristics
{
    public class SignalHCM6thSupportTrafficCharacteristics
    {
        #region private method GetStartUpLostTime
        /// <summary>
        /// Adds the lane group's stored offset to the approach default and divides by ten; for
        /// example, a sum of 20 yields 2.0.
        /// </summary>
        private static float GetStartUpLostTime(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            return (currentLaneGroup.laneGroupScenario.mStartUpLostTimeDiff + SynchroStudio.Models.V12.Core.ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME) / 10.0f;
        }
        #endregion GetStartUpLostTime
        #region private method GetPlatoonRatio
        /// <summary>
        /// Returns 0 when there is no lane group or the approach index is HCM6th_NOT_DEFINED. A
        /// user-entered value wins over a computed one: the overridable field is read as a
        /// percentage, so 120 becomes 1.2. Otherwise a new CoordinationHCM6th computes the rate
        /// from the node, approach and direction.
        /// </summary>
        private static float GetPlatoonRatio(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, SynNodeSUnit.TSSignal currentNode,
            int approachIndex, GrapHelpUnit.DirectionEnum dir)
        {
            if (currentLaneGroup == null)
            {
                return 0.0f;
            }
            if (approachIndex == HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED)
            {
                return 0.0f;
            }
            float currentIntPLQuantileNm12;
            if (currentLaneGroup.laneGroupScenario.mHCM6thFlagDidUserChangeValue)
            {
                currentIntPLQuantileNm12 = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio) / 100.0f;
            }
            else
            {
                SynCoordinationUnit.CoordinationHCM6th currentCoordinationHCM6th = new SynCoordinationUnit.CoordinationHCM6th();
                currentIntPLQuantileNm12 = currentCoordinationHCM6th.GetPlatoonRate(currentNode, approachIndex, dir);
            }
            return currentIntPLQuantileNm12;
        }
        #endregion GetPlatoonRatio
        #region private method GetFilteringFactor
        /// <summary>
        /// Defaults to 1.0 when the node is missing, when the approach index falls outside 1 to 9,
        /// or when that approach slot is empty. Only when all three checks pass does SIM_HCM6th
        /// compute the upstream filtering factor.
        /// </summary>
        private static float GetFilteringFactor(SynNodeSUnit.TSSignal currentNode, int currentPhaseIndex)
        {
            float currentFilteringFactor = 1.0f;
            if (currentNode == null)
            {
                return currentFilteringFactor;
            }
            int apprIndex = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupCurrentNodeApproachID(currentNode, currentPhaseIndex);
            if ((apprIndex < 1) || (apprIndex > 9))
            {
                return currentFilteringFactor;
            }
            if (currentNode.mApproachs[apprIndex] == null)
            {
                return currentFilteringFactor;
            }
            HCM6th.SIM_HCM6th currentSim = new HCM6th.SIM_HCM6th();
            currentFilteringFactor = currentSim.UpstreamFilteringFactor(currentNode, apprIndex);
            return currentFilteringFactor;
        }
        #endregion GetFilteringFactor
        #region private method GetPedVolume
        /// <summary>
        /// Only even indices 2 to 8 get a value. Every other index returns 0, including the left
        /// turns and the right-turn indices 12 to 18.
        /// </summary>
        private static float GetPedVolume(int currentPhaseIndex)
        {
            float retValue = 0.0f;
            int LGIndex = 0;
            int LGIndex1 = 0;
            int LGIndex2 = 0;

            if ((currentPhaseIndex < 1) || (currentPhaseIndex > 8))
            {
                return retValue;
            }
            if ((currentPhaseIndex % 2) != 0)
            {
                return retValue;
            }
            // The left and right arrays are read at index / 2, so 2 maps to 1 and 8 maps to 4.
            LGIndex = (int)(Math.Floor((double)currentPhaseIndex / 2));
            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[LGIndex] != null)
            {
                LGIndex1 = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[LGIndex].laneGroupScenario.mLaneGroupConflictPeds;
            }
            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[LGIndex] != null)
            {
                LGIndex2 = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[LGIndex].laneGroupScenario.mLaneGroupConflictPeds;
            }
            // Takes the larger of the left and right counts, treating a missing group as 0; for
            // example, 40 and 55 give 55. The else-if holds whenever the first test fails, so a
            // tie takes the right value.
            if (LGIndex1 > LGIndex2)
            {
                retValue = LGIndex1;
            }
            else if (LGIndex2 >= LGIndex1)
            {
                retValue = LGIndex2;
            }
            return retValue;
        }
        #endregion GetPedVolume
        #region private method GetBikeVolume
        /// <summary>
        /// Applies the same rules and index / 2 lookup as GetPedVolume, using the
        /// conflicting-bicycle counts.
        /// </summary>
        private static float GetBikeVolume(int currentPhaseIndex)
        {
            float retValue = 0.0f;
            int LGIndex = 0;
            int LGIndex1 = 0;
            int LGIndex2 = 0;

            if ((currentPhaseIndex < 1) || (currentPhaseIndex > 8))
            {
                return retValue;
            }
            if ((currentPhaseIndex % 2) != 0)
            {
                return retValue;
            }
            LGIndex = (int)(Math.Floor((double)currentPhaseIndex / 2));
            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[LGIndex] != null)
            {
                LGIndex1 = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[LGIndex].laneGroupScenario.mLGConflictingBicycles;
            }
            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[LGIndex] != null)
            {
                LGIndex2 = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[LGIndex].laneGroupScenario.mLGConflictingBicycles;
            }
            if (LGIndex1 > LGIndex2)
            {
                retValue = LGIndex1;
            }
            else if (LGIndex2 >= LGIndex1)
            {
                retValue = LGIndex2;
            }
            return retValue;
        }
        #endregion GetBikeVolume
        #region private method GetSpeedLimit
        /// <summary>
        /// Clamps the approach speed to the range 25–55: 60 gives 55, and a missing approach leaves
        /// 0, which becomes 25.
        /// </summary>
        private static int GetSpeedLimit(int currentPhaseIndex)
        {
            int retValue = 0;
            int ApprIndex = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex);
            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[ApprIndex] != null)
            {
                retValue = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localApproaches[ApprIndex].approachScenario.mApproachSpeed;
            }
            if (retValue < 25)
            {
                retValue = 25;
            }
            if (retValue > 55)
            {
                retValue = 55;
            }
            return retValue;
        }
        #endregion GetSpeedLimit
        #region private method GetSatFlow
        /// <summary>
        /// Multiplies a base rate in turn by lane-width, heavy-vehicle-and-grade, area-type and
        /// work-zone factors. Returns 0 without computing when the node or lane group is null.
        /// </summary>
        private static float GetSatFlow(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, SynNodeSUnit.TSSignal currentNode, float aHeavyVehPct)
        {
            float retValue = 0.0f;
            // 1900 is only an initial value; both branches of the base-rate choice below replace
            // it.
            Int32 LaneGroupBaseSat = 1900;

            // Sums the open lanes over the approach's lane groups from LN_LEFT_TURN_2 through
            // LN_RIGHT_TURN in enum order, using the integer value of the overridable field.
            int GetNumberOfLanesOpenDuringWorkZoneForApproach(SynchroStudio.Models.V12.Core.TCApproach oApproach)
            {
                int aResult = 0;
                for (GrapHelpUnit.DirectionEnum currentDir = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; currentDir <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN; currentDir++)
                {
                    if (oApproach.lngrps[(int)currentDir] != null)
                    {
                        aResult += GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(oApproach.lngrps[(int)currentDir].laneGroupScenario.mHCM6thNumberOfLanesOpenDuringWorkZone);
                    }
                }
                return (aResult);
            }

            // Returns 1.0 unless the approach reports a work zone with a positive total width W.
            // In that case the factor is 0.858 / (1 − 0.0057·(W − 12)) / (1 + 0.0402·(lanes − open
            // lanes)), capped at 1.0. Example: W = 24 with 3 lanes, 2 of them open, gives 1.0734 ×
            // 0.9614 × 0.858 ≈ 0.885.
            double GetHCM6thWorkZoneAdjustment(SynchroStudio.Models.V12.Core.TCLaneGroup GetHCM6thWorkZoneAdjustment_currentLaneGroup, SynchroStudio.Models.V12.Core.TCNode node)
            {
                double aResult = 1.0;
                SynchroStudio.Models.V12.Core.TCApproach currentApproach = GetHCM6thWorkZoneAdjustment_currentLaneGroup.LaneGroupApproach();

                // Counts all lanes over the same enum range as the open-lane count, so their
                // difference is the number of closed lanes.
                int     GetApproachNumberOfLanesForWorkzone(SynchroStudio.Models.V12.Core.TCApproach Approach)
                {
                    int aResultInner = 0;
                    for (GrapHelpUnit.DirectionEnum currentDir = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; currentDir <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN; currentDir++)
                    {
                        if (Approach.lngrps[(int)currentDir] != null)
                        {
                            aResultInner += Approach.lngrps[(int)currentDir].mLaneGroupLanesNumber;
                        }
                    }
                    return (aResultInner);
                }

                // When the lane group carries no approach reference, the approach is looked up on
                // the node by mLaneGroupApproachId.
                if (currentApproach == null)
                {
                    currentApproach = node.mApproachs[GetHCM6thWorkZoneAdjustment_currentLaneGroup.mLaneGroupApproachId];
                }
                if (currentApproach.approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                {
                    if (currentApproach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet > 0.0)
                    {
                        aResult = 1 / (1 - 0.0057 * (currentApproach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet - 12));
                        aResult = aResult * 1 / (1 + 0.0402 * (GetApproachNumberOfLanesForWorkzone(currentApproach) - GetNumberOfLanesOpenDuringWorkZoneForApproach(currentApproach)));
                        aResult = aResult * 0.858;
                        // A wide approach with no closed lanes can push the product above 1; for
                        // example, W = 40 gives ≈ 1.02, which the cap cuts to 1.0.
                        if (aResult > 1.0)
                        {
                            aResult = 1.0;
                        }
                    }
                }

                return (aResult);
            }
            // Returns 0.9 when the lane group's approach belongs to a node flagged bCBD, otherwise
            // 1.0. It also returns 1.0 when the approach or its node is missing.
            double GetHCM6thAreaTypeFactor(SynchroStudio.Models.V12.Core.TCLaneGroup GetHCM6thAreaTypeFactor_currentLaneGroup)
            {
                double aResult = 1.0;
                if (GetHCM6thAreaTypeFactor_currentLaneGroup.LaneGroupApproach() == null)
                {
                    return (aResult);
                }
                if (GetHCM6thAreaTypeFactor_currentLaneGroup.LaneGroupApproach().mApproachNode == null)
                {
                    return (aResult);
                }
                if (((SynchroStudio.Models.V12.Core.TCNode)GetHCM6thAreaTypeFactor_currentLaneGroup.LaneGroupApproach().mApproachNode).bCBD)
                {
                    aResult = 0.9;
                }
                return (aResult);
            }
            // Throws when the lane group is null or when its approach can be found neither on the
            // lane group nor on the node. The outer catch reports these throws.
            double GetHCM6thHeavyVehiclesAndGradeFactor(SynchroStudio.Models.V12.Core.TCLaneGroup GetHCM6thHeavyVehiclesAndGradeFactor_currentLaneGroup, float GetHCM6thHeavyVehiclesAndGradeFactor_aHeavyVehPct, SynNodeSUnit.TSSignal GetHCM6thHeavyVehiclesAndGradeFactor_currentNode)
            {
                double aResult = 0.0;
                double aGrade = 0.0;
                if (GetHCM6thHeavyVehiclesAndGradeFactor_currentLaneGroup == null)
                {
                    throw new Exception("Error in HCM 6th Edition saturation flow computation.");
                }
                if (GetHCM6thHeavyVehiclesAndGradeFactor_currentLaneGroup.LaneGroupApproach() == null)
                {
                    if (GetHCM6thHeavyVehiclesAndGradeFactor_currentNode.mApproachs[GetHCM6thHeavyVehiclesAndGradeFactor_currentLaneGroup.mLaneGroupApproachId] != null)
                    {
                        aGrade = GetHCM6thHeavyVehiclesAndGradeFactor_currentNode.mApproachs[GetHCM6thHeavyVehiclesAndGradeFactor_currentLaneGroup.mLaneGroupApproachId].mGrade;
                    }
                    else
                    {
                        throw new Exception("Error in HCM 6th Edition saturation flow computation.");
                    }
                }
                else
                {
                    aGrade = GetHCM6thHeavyVehiclesAndGradeFactor_currentLaneGroup.LaneGroupApproach().mGrade;
                }
                // Negative grades use a linear grade term, others a squared one. For example, 5
                // heavy at grade −2 gives (100 − 3.95 + 4.14)/100 ≈ 1.002, and 10 heavy at grade 3
                // gives (100 − 7.8 − 2.79)/100 ≈ 0.894.
                if (aGrade < 0)
                {
                    aResult = (100 - 0.79 * GetHCM6thHeavyVehiclesAndGradeFactor_aHeavyVehPct - 2.07 * aGrade) / 100;
                }
                else
                {
                    aResult = (100 - 0.78 * GetHCM6thHeavyVehiclesAndGradeFactor_aHeavyVehPct - 0.31 * aGrade * aGrade) / 100;
                }
                return (aResult);
            }
            try
            {
                if ((currentNode == null) || (currentLaneGroup == null))
                {
                    return (0);
                }
                // When a network-wide base rate is enabled, it replaces the lane group's ideal
                // saturation flow.
                if (((SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet()).networkScenario.mUseBaseSatFlowRate)
                {
                    LaneGroupBaseSat = ((SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet()).networkScenario.mBaseSaturationFlowRate;
                }
                else
                {
                    LaneGroupBaseSat = currentLaneGroup.laneGroupScenario.mIdealSatFlow;
                }
                retValue = (float)LaneGroupBaseSat;
                // Each factor multiplies the running product, so a factor that throws leaves
                // retValue at the partial product built up to that point.
                retValue = (float)(retValue * GetHCM6thLaneWidthFactor(currentLaneGroup.mLaneWidth, ((SynNetworkSUnit.TSNetwork)currentNode.GetNodeNet()).mIsMetric));
                retValue = (float)(retValue * GetHCM6thHeavyVehiclesAndGradeFactor(currentLaneGroup, aHeavyVehPct, currentNode));
                retValue = (float)(retValue * GetHCM6thAreaTypeFactor(currentLaneGroup));
                retValue = (float)(retValue * GetHCM6thWorkZoneAdjustment(currentLaneGroup, currentNode));
            }
            catch (Exception HCM6th_EXCEPTION_GLOBAL)
            {
                // Reports any failure in the computation at critical level; if this call returns,
                // the partial retValue is what the method returns.
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(HCM6th_EXCEPTION_GLOBAL.Message, "SignalHCM6thSupportTrafficCharacteristics.GetSatFlow",
                    CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            }
            return (retValue);
        }
        #endregion GetSatFlow
        #region private method GetLaneGroupVolume
        /// <summary>
        /// Only slot 2 receives IntVolumeN; slots 1 and 3 are set to 0. The volume read is whatever
        /// GetTrafficCharacteristics left in IntVolumeN, so an unsignalized movement contributes 0
        /// here.
        /// </summary>
        private static void GetLaneGroupVolume(ref HCM6th.T_HCM6th_SIGNAL_IN parameters, int currentMovementIndex)
        {
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 1] = 0;
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = parameters.IntVolumeN[1, currentMovementIndex];
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 3] = 0;
            // A movement with exactly one lane gets 0 in all three slots.
            if (parameters.IntLanesN[1, currentMovementIndex] == 1)
            {
                parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = 0;
            }
        }
        #endregion GetLaneGroupVolume
        #region private method GetHeavyVehicles
        private static float GetHeavyVehicles(int currentMovementIndex, SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup, SynNodeSUnit.TSSignal currentNode)
        {
            if (currentLaneGroup == null)
            {
                return 0;
            }
            return currentLaneGroup.laneGroupScenario.mHeavyVehicles;
        }
        /// <summary>
        /// Below 10 ft the factor is 0.96, above 12.9 ft it is 1.04, and anything in between gives
        /// 1; for example, 11 ft gives 1. On metric networks the stored width is first multiplied
        /// by DECIMETER_TO_FEET.
        /// </summary>
        private static float GetHCM6thLaneWidthFactor(float currentLaneWidth, bool isMetric)
        {
            float retValue;
            if (isMetric)
            {
                if (currentLaneWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET < 10)
                {
                    retValue = 0.96f;
                }
                else if (currentLaneWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET > 12.9)
                {
                    retValue = 1.04f;
                }
                else
                {
                    retValue = 1;
                }
            }
            else
            {
                if (currentLaneWidth < 10)
                {
                    retValue = 0.96f;
                }
                else if (currentLaneWidth > 12.9)
                {
                    retValue = 1.04f;
                }
                else
                {
                    retValue = 1;
                }
            }
            return retValue;
        }
        #endregion GetHeavyVehicles
        #region public method GetTrafficCharacteristics
        /// <summary>
        /// Movements without a lane group (9, 10, 11, 13, 15, 17, or empty slots) are skipped, and
        /// their array entries are left untouched. Always returns an empty string.
        /// </summary>
        public static string GetTrafficCharacteristics(SynNodeSUnit.TSSignal currentNode, ref HCM6th.T_HCM6th_SIGNAL_IN parameters)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup;
            string iIntRightInfluenceTemp = string.Empty;

            for (int currentMovementIndex = 1; currentMovementIndex <= 18; currentMovementIndex++)
            {
                currentLaneGroup = HCM6thSignalSupport_ReadTrafficCharacteristics.HCM6thSignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(currentMovementIndex);
                if (currentLaneGroup != null)
                {
                    #region Init 18 movements
                    // Right-turn-on-red volume is written only for the right-turn indices 12 to
                    // 18.
                    if (currentMovementIndex > 10)
                    {
                        parameters.IntRTORVolumeN[1, currentMovementIndex] = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM6thRTORVolume);
                    }

                    // For an unsignalized movement, the volume is moved out of IntVolumeN. It is
                    // copied to IntUnsigVolumeN only if the user chose to include it, and
                    // IntVolumeN is then zeroed. The copy has to come before the zeroing, and
                    // every later step that reads IntVolumeN sees 0.
                    if (currentLaneGroup.IsUnsigVolumeApplicable())
                    {
                        if (currentLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                        {
                            parameters.IntUnsigVolumeN[1, currentMovementIndex] = parameters.IntVolumeN[1, currentMovementIndex];
                        }
                        else
                        {
                            parameters.IntUnsigVolumeN[1, currentMovementIndex] = 0;
                        }
                        parameters.IntVolumeN[1, currentMovementIndex] = 0;
                    }
                    else
                    {
                        parameters.IntUnsigVolumeN[1, currentMovementIndex] = 0;
                    }
                    // Stored delay is divided by 100, and unsignalized stops are reset to 0.
                    parameters.IntUnsigDelayN[1, currentMovementIndex] = currentLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.0f;
                    parameters.IntUnsigStopsN[1, currentMovementIndex] = 0;
                    parameters.IntPctHeavyVehN[1, currentMovementIndex] = GetHeavyVehicles(currentMovementIndex, currentLaneGroup, currentNode);
                    parameters.IntStartUpLostTimeN[1, currentMovementIndex] = GetStartUpLostTime(currentLaneGroup);
                    // Extended effective green is divided by ten, in the same way as the start-up
                    // lost time.
                    parameters.IntEndUseN[1, currentMovementIndex] = currentLaneGroup.GetExtEffGreenTimes() / 10f;
                    // An approach lookup that returns HCM6th_NOT_DEFINED makes the platoon ratio
                    // 0.
                    parameters.IntPlatoonRatioN[1, currentMovementIndex] = GetPlatoonRatio(currentLaneGroup, currentNode,
                        HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupCurrentNodeApproachID(currentNode, currentMovementIndex), currentLaneGroup.mLaneGroupDirection);
                    parameters.IntFilterFactorN[1, currentMovementIndex] = GetFilteringFactor(currentNode, currentMovementIndex);
                    parameters.IntPedVolumeN[1, currentMovementIndex] = GetPedVolume(currentMovementIndex);
                    parameters.IntBikeVolumeN[1, currentMovementIndex] = GetBikeVolume(currentMovementIndex);

                    // The right-lane influence input is the text "Yes" or "No", taken from the
                    // scenario flag.
                    iIntRightInfluenceTemp = "No";
                    if (currentLaneGroup.laneGroupScenario.mHCM6thRightTurnLaneInfluence)
                    {
                        iIntRightInfluenceTemp = "Yes";
                    }
                    if (iIntRightInfluenceTemp.Length > 0)
                    {
                        parameters.IntRightLaneInfluenceN[1, currentMovementIndex] = iIntRightInfluenceTemp;
                    }

                    parameters.IntInitialQueN[1, currentMovementIndex] = currentLaneGroup.laneGroupScenario.mInitialQueue;
                    parameters.IntSpeedLimitN[1, currentMovementIndex] = GetSpeedLimit(currentMovementIndex);
                    // Uses the heavy-vehicle percentage written earlier in this iteration, so that
                    // assignment must stay above this one.
                    parameters.IntSatFlowN[1, currentMovementIndex] = GetSatFlow(currentLaneGroup, currentNode, parameters.IntPctHeavyVehN[1, currentMovementIndex]);
                    parameters.IntLaneGroupVolumeUseN[1, currentMovementIndex] = "Not Used";
                    // Runs last so that it reads IntVolumeN after any unsignalized zeroing above.
                    GetLaneGroupVolume(ref parameters, currentMovementIndex);
                    #endregion Init 18 movements
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
