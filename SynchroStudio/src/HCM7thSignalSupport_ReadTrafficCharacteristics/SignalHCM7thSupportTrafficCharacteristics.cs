/*
 * Fills the traffic-characteristic arrays of an HCM 7th signal input record, one movement slot at
 * a time, from the lane-group, approach and network data of a signalized node.
 * GetTrafficCharacteristics loops over slots 1 to 18 and, for each slot that has a lane group,
 * calls the private helpers in a fixed order. GetSatFlow then builds an adjusted saturation flow
 * by multiplying a base rate by lane-width or CAV, heavy-vehicle and grade, area-type and
 * work-zone factors. The helpers read lane groups and approaches from static tables in
 * HCM7thSignalSupportUnit and from _GetCurrentLaneGroup, so those must already describe the
 * current node when this runs.
 */
using System;
using GrapHelpUnit;
using SynCoordinationUnit;
using SynNodeSUnit;
using SynApproachsUnit;
using SynLaneGroupUnit;
using HCM7thSignalSupport;
using HCM7thSignalSupport_ParseData;
using SynNetworkSUnit;
using SynSignalLaneUnit;
using HCM7th;
using CommonExceptionsUnit;
using HCM7th_CommonFunctions;
using HCM7thForm;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.ViewModels.V12.HCM7th;
namespace HCM7thSignalSupport_ReadTrafficCharacteristics
{
    /// <summary>
    /// Holds only static helpers; the class keeps no state of its own, and every result is written
    /// into the T_HCM7th_SIGNAL_IN record passed by reference.
    /// </summary>
    public class SignalHCM7thSupportTrafficCharacteristics
    {
        public SignalHCM7thSupportTrafficCharacteristics()
        {
        }
        // ******************************************************************************
        // GetTrafficCharacteristics
        // This function fills in the traffic characteristics of each lane group
        // in the signal input parameters
        // ******************************************************************************
        public static string GetTrafficCharacteristics(SynNodeSUnit.TSSignal currentNode, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {
            // Reassigned on every pass of the loop from the slot index, so nothing carries over
            // between slots.
            TCLaneGroup currentLaneGroup;
            string wReturnString = string.Empty;

            // Slots run 1 to 18 and are used directly as the second index of every [1, i] array,
            // so those arrays must accept indices up to 18.
            for (int i = 1; i <= 18; i++)
            {
                // Get the lane group for the current lane and movement
                currentLaneGroup = HCM7thSignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(i);
                // A slot with no lane group is skipped entirely, so its array entries keep
                // whatever values they held before this call.
                if (currentLaneGroup == null)
                {
                    continue;
                }
                
                // Right-turn-on-red volume is written only for slots 11 to 18; slots 1 to 10 are
                // left untouched here.
                if (i > 10)
                {
                    parameters.IntRTORVolumeN[1, i] = GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM7thRTORVolume);
                }

                // Volume
                if (currentLaneGroup.IsUnsigVolumeApplicable())
                {
                    // When unsignalized volume applies, the slot's volume is moved rather than
                    // copied. With the include flag set, a volume of 300 becomes IntUnsigVolumeN =
                    // 300 and IntVolumeN = 0. Without the flag, both end up 0.
                    if (currentLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                    {
                        parameters.IntUnsigVolumeN[1, i] = parameters.IntVolumeN[1, i];
                    }
                    else
                    {
                        parameters.IntUnsigVolumeN[1, i] = 0;
                    }
                    // This zeroing happens before GetLaneGroupVolume runs at the end of the loop
                    // body, so that call also sees a zero volume for this slot.
                    parameters.IntVolumeN[1, i] = 0;
                }
                else
                {
                    parameters.IntUnsigVolumeN[1, i] = 0;
                }

                // Unsignalized delay and stops
                parameters.IntUnsigDelayN[1, i] = currentLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100.0f;
                parameters.IntUnsigStopsN[1, i] = 0;

                // This must stay ahead of GetSatFlow, which reads IntPctHeavyVehN[1, i] for its
                // heavy-vehicle and grade factor.
                parameters.IntPctHeavyVehN[1, i] = GetHeavyVehicles(i, currentLaneGroup, currentNode);
                // The helper divides by 10, so the stored lost-time values are treated as tenths
                // of a second.
                parameters.IntStartUpLostTimeN[1, i] = GetStartUpLostTime(currentLaneGroup);
                // The extension of effective green is likewise stored in tenths, so 20 becomes
                // 2.0.
                parameters.IntEndUseN[1, i] = currentLaneGroup.GetExtEffGreenTimes() / 10.0f;

                // The approach id looked up from the slot lets GetPlatoonRatio return 0 when the
                // lookup yields HCM7th_NOT_DEFINED.
                int localApproachId = SignalHCM7thSupportParseData.LookupCurrentNodeApproachID(currentNode, i);
                parameters.IntPlatoonRatioN[1, i] = GetPlatoonRatio(currentLaneGroup, currentNode, localApproachId, currentLaneGroup.mLaneGroupDirection);
                // The slot index goes in as the phase index, and GetFilteringFactor maps it to an
                // approach again on its own.
                parameters.IntFilterFactorN[1, i] = GetFilteringFactor(currentNode, i);

                // Only even slots 2 to 8 get a nonzero pedestrian or bicycle volume; every other
                // slot receives 0.
                parameters.IntPedVolumeN[1, i] = GetPedVolume(i);
                parameters.IntBikeVolumeN[1, i] = GetBikeVolume(i);

                // The right-turn lane influence flag is stored as the text "Yes" or "No", not as a
                // boolean.
                string wString = "No";
                if (currentLaneGroup.laneGroupScenario.mHCM7thRightTurnLaneInfluence)
                {
                    wString = "Yes";
                }

                if (wString.Length > 0)
                {
                    parameters.IntRightLaneInfluenceN[1, i] = wString;
                }

                parameters.IntInitialQueN[1, i] = currentLaneGroup.laneGroupScenario.mInitialQueue;
                parameters.IntSpeedLimitN[1, i] = GetSpeedLimit(i);
                // Passing parameters by reference lets GetSatFlow also record CAVProportion and
                // whichever adjustment factor it applied for this slot.
                parameters.IntSatFlowN[1, i] = GetSatFlow(currentLaneGroup, currentNode, i, ref parameters);
                parameters.IntLaneGroupVolumeUseN[1, i] = "Not Used";

                // Runs last because it reads IntVolumeN, which may have been zeroed above, and
                // IntLanesN for the slot.
                GetLaneGroupVolume(ref parameters, i);
            }

            // The method returns an empty string in every case; all its results are the writes
            // into parameters.
            return string.Empty;
        }

        /// <summary>
        /// Get starup lost time
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group</param>
        /// <returns>The current lost time + the default</returns>
        private static float GetStartUpLostTime(TCLaneGroup currentLaneGroup)
        {
            // Adds the lane group's stored difference to the approach default and converts from
            // tenths to seconds. For example, a difference of 5 gives (default + 5) / 10.
            return (currentLaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME) / 10.0f;
        }

        /// <summary>
        /// Get platoon ratio
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group</param>
        /// <param name="currentNode">Current node</param>
        /// <param name="approachIndex">The current approach</param>
        /// <param name="dir">The current direction</param>
        /// <returns>platoon ratio</returns>
        private static float GetPlatoonRatio(TCLaneGroup currentLaneGroup, SynNodeSUnit.TSSignal currentNode, int approachIndex, DirectionEnum dir)
        {
            // Returns 0 when there is no lane group or no defined approach, so no platoon ratio is
            // computed for such a slot.
            if (currentLaneGroup == null)
            {
                return 0.0f;
            }

            if (approachIndex == HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED)
            {
                return 0.0f;
            }

            float retPlatoonRatio;

            // When the user overrode the value, the stored figure is in hundredths, so 133 becomes
            // 1.33. Otherwise the ratio comes from CoordinationHCM7th.GetPlatoonRate for this
            // node, approach and direction.
            if (currentLaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue)
            {
                retPlatoonRatio = GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio) / 100.0f;
            }
            else
            {
                // A new CoordinationHCM7th is created on each call that is not overridden.
                CoordinationHCM7th coordinationHCM7th = new CoordinationHCM7th();
                retPlatoonRatio = coordinationHCM7th.GetPlatoonRate(currentNode, approachIndex, dir);
            }

            return retPlatoonRatio;
        }

        /// <summary>
        /// Gets the upstream filtering factor
        /// </summary>
        /// <param name="currentNode">The current node</param>
        /// <param name="currentPhaseIndex">The current phase</param>
        /// <returns>The upstream filtering factor</returns>
        private static float GetFilteringFactor(SynNodeSUnit.TSSignal currentNode, int currentPhaseIndex)
        {
            // The filtering factor defaults to 1.0, and that value is returned whenever the node,
            // the approach id or the approach itself is missing.
            float result = 1.0f;

            if (currentNode == null)
            {
                return result;
            }

            int localApproachIndex = SignalHCM7thSupportParseData.LookupCurrentNodeApproachID(currentNode, currentPhaseIndex);

            // Only approach ids 1 to 9 index mApproachs here; any other id keeps the default of
            // 1.0.
            if (localApproachIndex < 1 || localApproachIndex > 9)
            {
                return result;
            }

            if (currentNode.mApproachs[localApproachIndex] == null)
            {
                return result;
            }

            // A fresh SIM_HCM7th instance computes the factor from the node and the local approach
            // index.
            HCM7th.SIM_HCM7th arterialProcedures = new SIM_HCM7th();
            result = arterialProcedures.UpstreamFilteringFactor(currentNode, localApproachIndex);

            return result;
        }

        /// <summary>
        /// Gets the conflicting pedestrian volume
        /// </summary>
        /// <param name="currentPhaseIndex">The current phase</param>
        /// <returns>the conflicting pedestrian volume</returns>
        private static float GetPedVolume(int currentPhaseIndex)
        {
            float result = 0.0f;
            int intColl = 0;
            int intDrop = 0;
            int movement = 0;

            // Only even phases 2 to 8 carry a value here, and each maps to movement index phase /
            // 2. For example, phase 4 uses the left and right lane groups at index 2.
            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return result;
            }

            if (currentPhaseIndex % 2 != 0)
            {
                return result;
            }

            // Because the phase is already known to be even, the floor does not change the result;
            // 6 / 2 gives 3.
            movement = (int)Math.Floor((double)currentPhaseIndex / 2);

            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[movement] != null)
            {
                intColl = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[movement].laneGroupScenario.mLaneGroupConflictPeds;
            }

            if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[movement] != null)
            {
                intDrop = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[movement].laneGroupScenario.mLaneGroupConflictPeds;
            }

            // The larger of the left and right conflicting pedestrian counts is used. On a tie the
            // right-side value is taken, which is the same number.
            if (intColl > intDrop)
            {
                result = intColl;
            }
            else if (intDrop >= intColl)
            {
                result = intDrop;
            }

            return result;
        }

        /// <summary>
        /// Gets the bysicle volume
        /// </summary>
        /// <param name="currentPhaseIndex">The current phase</param>
        /// <returns>the bysicle volume</returns>
        private static float GetBikeVolume(int currentPhaseIndex)
        {
            float result = 0.0f;

            int intColl = 0;
            int intDrop = 0;
            int movement = 0;

            // Uses the same even-phase filter and phase / 2 mapping as GetPedVolume, but reads
            // conflicting bicycles instead of pedestrians.
            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
            {
                return result;
            }

            if (currentPhaseIndex % 2 != 0)
            {
                return result;
            }

            movement = (int)Math.Floor((double)currentPhaseIndex / 2);

            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[movement] != null)
            {
                intColl = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[movement].laneGroupScenario.mLGConflictingBicycles;
            }

            if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[movement] != null)
            {
                intDrop = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[movement].laneGroupScenario.mLGConflictingBicycles;
            }

            // The larger of the left and right bicycle counts wins. If neither lane group exists,
            // both stay 0 and the result is 0.
            if (intColl > intDrop)
            {
                result = intColl;
            }
            else if (intDrop >= intColl)
            {
                result = intDrop;
            }

            return result;
        }

        /// <summary>
        /// Gets the speed limit
        /// </summary>
        /// <param name="currentPhaseIndex">The current phase</param>
        /// <returns>the speed limit</returns>
        private static int GetSpeedLimit(int currentPhaseIndex)
        {
            int result = 0;

            // The slot is mapped to an index into HCM7th_localApproaches. A missing approach
            // leaves the speed at 0, which the clamp below then raises to 25.
            int approachId = SignalHCM7thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex);

            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[approachId] != null)
            {
                result = HCM7thSignalSupportUnit.HCM7th_localApproaches[approachId].approachScenario.mApproachSpeed;
            }

            // The speed is clamped to the range 25 to 55; for example, 20 becomes 25 and 60
            // becomes 55.
            if (result < 25)
            {
                result = 25;
            }

            if (result > 55)
            {
                result = 55;
            }

            return result;
        }

        /// <summary>
        /// Gets saturation flow
        /// </summary>
        /// <param name="currentLaneGroup">The current lane group</param>
        /// <param name="currentNode">The current node</param>
        /// <param name="paramInd">The current movement</param>
        /// <param name="parameters">the current parameters</param>
        /// <returns>The adjusted saturation flow</returns>
        private static float GetSatFlow(TCLaneGroup currentLaneGroup, SynNodeSUnit.TSSignal currentNode, int paramInd, ref HCM7th.T_HCM7th_SIGNAL_IN parameters)
        {            
            double result = 0.0;
            int primarySatFlow = 0;            

            // Sums mLaneGroupLanesNumber over every lane group on the approach, for directions
            // LN_LEFT_TURN_2 through LN_THROUGH in enum order. The byte value of each direction
            // serves as the index into lngrps.
            GetSatFlow_GetApproachNumberOfLanesForWorkzone getApproachNumberOfLanesForWorkzone = (TCApproach oApproach) => {
                int _nApproachLanes = 0;
                for (var direction = DirectionEnum.LN_LEFT_TURN_2; direction <= DirectionEnum.LN_THROUGH; direction++)
                {
                    if (oApproach.lngrps[(byte)direction] != null)
                    {
                        _nApproachLanes += oApproach.lngrps[(byte)direction].mLaneGroupLanesNumber;
                    }
                }
                return _nApproachLanes;
            };

            // Sums, over the same directions, the number of lanes open during the work zone.
            // Subtracting this from the total lane count gives the closed lanes used in the
            // work-zone factor.
            GetSatFlow_GetNumberOfLanesOpenDuringWorkZoneForApproach getNumberOfLanesOpenDuringWorkZoneForApproach = (TCApproach oApproach) => {
                int _nLanesOpen = 0;
                for (var direction = DirectionEnum.LN_LEFT_TURN_2; direction <= DirectionEnum.LN_THROUGH; direction++)
                {
                    if (oApproach.lngrps[(byte)direction] != null)
                    {
                        _nLanesOpen += GrapHelpUnitUnit.OverridableToInt(oApproach.lngrps[(byte)direction].laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone);
                    }
                }
                return _nLanesOpen;
            };

            // ********************************************
            // Compute saturation flow adjustment for work zone
            GetSatFlow_GetHCM7thWorkZoneAdjustment hCM7thWorkZoneAdjustment = (TCLaneGroup GetHCM7thWorkZoneAdjustment_currentLaneGroup, TCNode node) => {
                double _fWorkZoneAdj = 1;
                // If the lane group has no linked approach, the approach is looked up on the node
                // by mLaneGroupApproachId instead.
                TCApproach workZoneApproach = GetHCM7thWorkZoneAdjustment_currentLaneGroup.LaneGroupApproach();

                if (workZoneApproach == null)
                {
                    workZoneApproach = node.mApproachs[GetHCM7thWorkZoneAdjustment_currentLaneGroup.mLaneGroupApproachId];
                }

                // The factor stays 1 unless a work zone is flagged and a positive approach width
                // is given.
                if (workZoneApproach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach && (workZoneApproach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet > 0))
                {
                    // Worked example: a 24 ft approach with 3 lanes and 2 open gives 1/(1 - 0.0057
                    // * 12) = 1.073, then times 1/(1 + 0.0402 * 1) = 1.032, then times 0.858, for
                    // about 0.885.
                    _fWorkZoneAdj = 1 / (1 - 0.0057 * (workZoneApproach.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet - 12.0));
                    _fWorkZoneAdj *= 1 / (1 + 0.0402 * (getApproachNumberOfLanesForWorkzone(workZoneApproach) - getNumberOfLanesOpenDuringWorkZoneForApproach(workZoneApproach)));
                    _fWorkZoneAdj *= 0.858;
                    // The product is capped at 1. For example, a 40 ft width with no closed lanes
                    // gives 1.19 * 0.858 = 1.02, which becomes 1.
                    if (_fWorkZoneAdj > 1)
                    {
                        _fWorkZoneAdj = 1;
                    }
                }

                return _fWorkZoneAdj;
            };

            // ********************************************
            // Compute saturation flow adjustment for CBD
            GetSatFlow_GetHCM7thAreaTypeFactor getHCM7thAreaTypeFactor = (TCLaneGroup GetHCM7thAreaTypeFactor_currentLaneGroup) =>
            {
                double _fAreaTypeFactor = 1.0F;
                if (GetHCM7thAreaTypeFactor_currentLaneGroup.LaneGroupApproach() == null)
                {
                    return _fAreaTypeFactor;
                }

                if (GetHCM7thAreaTypeFactor_currentLaneGroup.LaneGroupApproach().mApproachNode == null)
                {
                    return _fAreaTypeFactor;
                }

                // Returns 0.9 when the approach's node is flagged as CBD. If the approach or its
                // node is missing, it returns 1.0.
                if (((TCNode)GetHCM7thAreaTypeFactor_currentLaneGroup.LaneGroupApproach().mApproachNode).bCBD)
                {
                    _fAreaTypeFactor = 0.9F;
                }

                return _fAreaTypeFactor;
            };

            // Get heavy vehicle and upgrade factors
            GetSatFlow_GetHCM7thHeavyVehiclesAndGradeFactor getHCM7thHeavyVehiclesAndGradeFactor = (TCLaneGroup GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup, float GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct, TSSignal GetHCM7thHeavyVehiclesAndGradeFactor_currentNode) => {
                double _fHvyFac = 0.0F;
                double gradeApp = 0.0F;
                // A null lane group, or a lane group with neither a linked approach nor a node
                // approach, throws. The catch block in GetSatFlow then handles it.
                if (GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup == null)
                {
                    throw new Exception("Error in HCM 7th Edition saturation flow computation.");
                }

                if (GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.LaneGroupApproach() == null)
                {
                    if (GetHCM7thHeavyVehiclesAndGradeFactor_currentNode.mApproachs[GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.mLaneGroupApproachId] != null)
                    {
                        gradeApp = GetHCM7thHeavyVehiclesAndGradeFactor_currentNode.mApproachs[GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.mLaneGroupApproachId].mGrade;
                    }
                    else 
                    {
                        throw new Exception("Error in HCM 7th Edition saturation flow computation.");
                    }
                }
                else
                {
                    gradeApp = GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.LaneGroupApproach().mGrade;
                }

                // Downhill and uphill grades use different formulas. For 5% heavy vehicles and
                // grade 2, (100 - 3.9 - 1.24) / 100 = 0.949. For grade -3, (100 - 3.95 + 6.21) /
                // 100 = 1.023, so a downhill result can exceed 1.
                if (gradeApp < 0)
                {
                    _fHvyFac = (100 - 0.79 * GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct - 2.07 * gradeApp) / 100.0;
                }
                else
                {
                    _fHvyFac = (100 - 0.78 * GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct - 0.31 * gradeApp * gradeApp) / 100.0;
                }

                return _fHvyFac;
            };
            
            try
            {
                // Returns 0 without touching parameters when the node or the lane group is null.
                if (currentNode == null || currentLaneGroup == null)
                {
                    return 0.0f;
                }

                
                // The base rate is the network-wide base saturation flow when the network says to
                // use it; otherwise it is the lane group's own ideal saturation flow.
                if (((TSNetwork)currentNode.GetNodeNet()).networkScenario.mUseBaseSatFlowRate)
                {
                    primarySatFlow = ((TSNetwork)currentNode.GetNodeNet()).networkScenario.mBaseSaturationFlowRate;
                }
                else
                {
                    primarySatFlow = currentLaneGroup.laneGroupScenario.mIdealSatFlow;
                }

                result = primarySatFlow;

                // The network CAV proportion is copied into parameters on every call, so all slots
                // share the value last written.
                parameters.CAVProportion = ((TSNetwork)currentNode.GetNodeNet()).mCAVProportion;                

                double functionResult;

                // With no CAVs, only the lane-width factor is applied and recorded. With CAVs
                // present, exactly one CAV adjustment replaces the lane-width factor.
                if (parameters.CAVProportion == 0.0F)
                {
                    functionResult = GetHCM7thLaneWidthFactor(currentLaneGroup.mLaneWidth, ((TSNetwork)currentNode.GetNodeNet()).mIsMetric);

                    result *= functionResult;
                    parameters.LaneWidthAdjFac[1, paramInd] = (float)functionResult;
                }
                else
                {
                    double CAVProportion = parameters.CAVProportion;

                    // The permitted test runs first, so a lane group that has both a permitted and
                    // a protected phase gets the permitted-left adjustment.
                    if (IsPermittedLeftTurn(currentLaneGroup))
                    {
                        double OpposingThroughVolume = GetOpposingThroughVolume(currentLaneGroup);

                        functionResult = GetHCM7thCAVAdjFactorPermittedLeftTurns(CAVProportion, OpposingThroughVolume);
                        result *= functionResult;
                        parameters.CAVPermLeftTurnAdjFac[1, paramInd] = (float)functionResult;
                    }
                    else if (IsProtectedLeftTurn(currentLaneGroup))
                    {
                        functionResult = GetHCM7thCAVAdjFactorProtectedLeftTurns(CAVProportion);

                        result *= functionResult;
                        parameters.CAVProtLeftTurnAdjFac[1, paramInd] = (float)functionResult;
                    }
                    else
                    {
                        functionResult = GetHCM7thBaseSatFlowRateForCAVs(CAVProportion);
                        // This branch assigns rather than multiplies, so the base rate chosen
                        // above is discarded and the CAV base rate from the table is used in its
                        // place.
                        result = functionResult;
                        parameters.CAVBaseSatFlow[1, paramInd] = (float)functionResult;
                    }
                }

                // These three factors apply in every branch. The heavy-vehicle percentage comes
                // from IntPctHeavyVehN, which the caller fills earlier for this slot.
                result *= getHCM7thHeavyVehiclesAndGradeFactor(currentLaneGroup, parameters.IntPctHeavyVehN[1, paramInd], currentNode);
                result *= getHCM7thAreaTypeFactor(currentLaneGroup);
                result *= hCM7thWorkZoneAdjustment(currentLaneGroup, currentNode);


            }
            catch (Exception e)
            {
                // Any exception, including those thrown by the factor lambdas, is passed to
                // PrepareAndRaiseException as critical. If that call returns, the partly
                // multiplied result is returned.
                CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "SignalHCM7thSupportTrafficCharacteristics.GetSatFlow", TExceptionLevel.elCritical, "Main");
            }

            return (float)result;
        }

        /// <summary>
        /// Gets the lane group volume
        /// </summary>
        /// <param name="parameters">Lane group elements</param>
        /// <param name="currentMovementIndex">The current movement, relative to the phase number </param>
        private static void GetLaneGroupVolume(ref HCM7th.T_HCM7th_SIGNAL_IN parameters, int currentMovementIndex)
        {
            // Puts the whole slot volume in the middle entry and zeroes the first and third. A
            // single-lane group gets all three entries zeroed; for example, a volume of 400 with
            // one lane gives 0, 0, 0.
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 1] = 0.0F;
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = parameters.IntVolumeN[1, currentMovementIndex];
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 3] = 0.0F;
            if (parameters.IntLanesN[1, currentMovementIndex] == 1)
            {
                parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = 0.0F;
            }
        }

        /// <summary>
        /// Gets the heavy vehicle percentage
        /// </summary>
        /// <param name="currentMovementIndex">The current movement, relative to the phase number </param>
        /// <param name="currentLaneGroup">The current lane group</param>
        /// <param name="currentNode">The current node</param>
        /// <returns>the heavy vehicle percentage of the lane group</returns>
        private static float GetHeavyVehicles(int currentMovementIndex, TCLaneGroup currentLaneGroup, SynNodeSUnit.TSSignal currentNode)
        {
            // Returns the lane group's stored heavy-vehicle percentage, or 0 with no lane group.
            if (currentLaneGroup == null)
            {
                return 0.0f;
            }
            return currentLaneGroup.laneGroupScenario.mHeavyVehicles;
        }

        private static double GetHCM7thLaneWidthFactor(double currentLaneWidth, bool isMetric)
        {
            double _fLaneFac = 1;
            // Metric widths are converted to feet with DECIMETER_TO_FEET before comparing, so the
            // stored metric width is taken to be in decimeters.
            if (isMetric)
            {
                currentLaneWidth *= GrapHelpUnitUnit.DECIMETER_TO_FEET;
            }
            // Widths under 10 ft give 0.96, widths over 12.9 ft give 1.04, and 10 to 12.9 ft
            // inclusive give 1. For example, 9.5 ft gives 0.96 and 13 ft gives 1.04.
            if (currentLaneWidth < 10.0)
            {
                _fLaneFac = 0.96;
            }
            else if (currentLaneWidth > 12.9)
            {
                _fLaneFac = 1.04;
            }
            return _fLaneFac;
        }

        //********************************************
        // Set base saturation flow rate for intersection wiht CAVs
        private static double GetHCM7thBaseSatFlowRateForCAVs(double CAVProportion)
        {            
            // The six-entry table is handed to HCM7thUnit.CAVInterpolation with the proportion,
            // and the returned value becomes the saturation flow directly.
            double[] CAVBaseSatFlowRates = new double[] {1900, 2000, 2150, 2250, 2550, 2900}; // CAV proportions of 0%, 20, 40%, 50%, 80%, and 100%
            double wResult = HCM7th.HCM7thUnit.CAVInterpolation(CAVProportion, CAVBaseSatFlowRates);
            return wResult;
        }

        //********************************************
        // Compute protected left turn CAV adjustment factor
        private static double GetHCM7thCAVAdjFactorProtectedLeftTurns(double CAVProportion)
        {
            // The result is used as a multiplier on the base rate, with 1.0 at the zero-CAV entry
            // of the table.
            double[] CAVAdjFactors = new double[] {1.0, 1.01, 1.07, 1.11, 1.21, 1.56}; // CAV proportions of 0%, 20, 40%, 50%, 80%, and 100%
            double wAdjFactor = HCM7th.HCM7thUnit.CAVInterpolation(CAVProportion, CAVAdjFactors);
            return wAdjFactor;
        }

        //********************************************
        // Compute permitted left turn CAV adjustment factor
        private static double GetHCM7thCAVAdjFactorPermittedLeftTurns(double CAVProportion, double OppVolume)
        {
            double result = 0;

            double[] CAVAdjFactor_300 = new double[] { 1.0, 1.12, 1.2, 1.29, 1.43, 1.76 }; // CAV proportions of 0%, 20, 40%, 50%, 80%, and 100%
            double[] CAVAdjFactor_450 = new double[] { 1.0, 1.04, 1.16, 1.22, 1.43, 1.72 }; // CAV proportions of 0%, 20, 40%, 50%, 80%, and 100%
            double[] CAVAdjFactor_600 = new double[] { 1.0, 1.03, 1.12, 1.26, 1.57, 1.66 }; // CAV proportions of 0%, 20, 40%, 50%, 80%, and 100%
            double[] CAVAdjFactor_750 = new double[] { 1.0, 1.07, 1.18, 1.36, 1.6, 1.9 }; // CAV proportions of 0%, 20, 40%, 50%, 80%, and 100%


            // Each opposing-volume table is first reduced to one factor for the given CAV
            // proportion; the opposing volume then selects between those four factors.
            double Part1 = HCM7thUnit.CAVInterpolation(CAVProportion, CAVAdjFactor_300);
            double Part2 = HCM7thUnit.CAVInterpolation(CAVProportion, CAVAdjFactor_450);
            double Part3 = HCM7thUnit.CAVInterpolation(CAVProportion, CAVAdjFactor_600);
            double Part4 = HCM7thUnit.CAVInterpolation(CAVProportion, CAVAdjFactor_750);

            // Interpolation step 1 - Get the permitted left turns CAV adjustment factor for the given proportion
            if (OppVolume <= 0)
            {
                result = 1.0; // Volume less than or equal to 0
            }
            else if (OppVolume < 300)
            {
                // Below 300, the call runs between the point (0, 1) and (300, Part1), so the
                // factor starts from 1 at zero opposing volume.
                result = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 0, 1, 300, Part1);
            }
            else if (OppVolume < 450)
            {
                // Each band passes its two bounding volumes and their table factors; a volume
                // exactly on a bound, such as 450, falls into the higher band.
                result = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 300, Part1, 450, Part2);
            }
            else if (OppVolume < 600)
            {
                result = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 450, Part2, 600, Part3);
            }
            else if (OppVolume < 750)
            {
                result = GrapHelpUnit.GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 600, Part3, 750, Part4);
            }
            else
            {
                result = Part4;
            }
                        
            return result;
        }

        public static bool IsProtectedLeftTurn(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
                return false;
            // A lane group counts as a protected left turn when it has a nonzero protected phase
            // and its direction lies before LN_THROUGH in the enum order. IsPermittedLeftTurn
            // applies the same test with the permitted phase.
            if (currentLaneGroup.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED) == 0)
                return false;
            if (currentLaneGroup.mLaneGroupDirection >= DirectionEnum.LN_THROUGH)
                return false;
            return true;
        }

        public static bool IsPermittedLeftTurn(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
                return false;
            
            if (currentLaneGroup.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED) == 0)
                return false;
            if (currentLaneGroup.mLaneGroupDirection >= DirectionEnum.LN_THROUGH)
                return false;
            return true;
        }

        private static double GetOpposingThroughVolume(SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup != null)
            {
                // The lane group's movement index from HCM7thAutoViewModel is mapped to its paired
                // movement, and that lane group's mLaneGroupVolume is returned. The result is 0 if
                // there is no pair or no lane group for it.
                int intOpposingMovement = GetOpposingMvmt(HCM7thAutoViewModel.GetMovementIndex(currentLaneGroup));
                if (intOpposingMovement > 0)
                {
                    var _TCLaneGroup = HCM7thSignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(intOpposingMovement);
                    if (_TCLaneGroup != null)
                    {
                        return _TCLaneGroup.laneGroupScenario.mLaneGroupVolume;
                    }
                }
            }

            return 0;
        }

        private static int GetOpposingMvmt(int currentMovement)
        {
            int retVal;
            // Movements 1 to 8 pair off as 1-2, 3-4, 5-6 and 7-8 in both directions. Any other
            // index returns 0, which GetOpposingThroughVolume treats as no opposing movement.
            switch (currentMovement)
            {
                case 1:  // Phase 1, Left
                    retVal = 2;
                    break;
                case 2:  // Phase 2, Through
                    retVal = 1;
                    break;
                case 3:  // Phase 3, Left
                    retVal = 4;
                    break;
                case 4:  // Phase 4, Through
                    retVal = 3;
                    break;
                case 5:  // Phase 5, Left
                    retVal = 6;
                    break;
                case 6:  // Phase 6, Through
                    retVal = 5;
                    break;
                case 7:  // Phase 7, Left
                    retVal = 8;
                    break;
                case 8:  // Phase 8, Through
                    retVal = 7;
                    break;
                default:
                    retVal = 0;
                    break;
            }
            return retVal;
        }

            private delegate int GetSatFlow_GetApproachNumberOfLanes(SynchroStudio.Models.V12.Core.TCLaneGroup aLaneGroup);
        /// <summary>
        /// These delegate types give the local lambdas inside GetSatFlow their signatures.
        /// </summary>
        private delegate int GetSatFlow_GetApproachNumberOfLanesForWorkzone(SynchroStudio.Models.V12.Core.TCApproach oApproach);
        private delegate int GetSatFlow_GetNumberOfLanesOpenDuringWorkZoneForApproach(SynchroStudio.Models.V12.Core.TCApproach oApproach);
        private delegate double GetSatFlow_GetHCM7thWorkZoneAdjustment(SynchroStudio.Models.V12.Core.TCLaneGroup GetHCM7thWorkZoneAdjustment_currentLaneGroup, SynchroStudio.Models.V12.Core.TCNode node);
        private delegate double GetSatFlow_GetHCM7thAreaTypeFactor(SynchroStudio.Models.V12.Core.TCLaneGroup GetHCM7thAreaTypeFactor_currentLaneGroup);
        private delegate double GetSatFlow_GetHCM7thHeavyVehiclesAndGradeFactor(SynchroStudio.Models.V12.Core.TCLaneGroup GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup, float GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct, SynNodeSUnit.TSSignal GetHCM7thHeavyVehiclesAndGradeFactor_currentNode);
    }
}
