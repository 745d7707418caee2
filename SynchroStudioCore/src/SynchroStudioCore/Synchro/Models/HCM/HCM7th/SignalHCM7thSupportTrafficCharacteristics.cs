/*
 * Fills the traffic-characteristics inputs of an HCM 7th Edition signal analysis record. For each
 * of 18 movement slots that has a lane group, GetTrafficCharacteristics writes row 1 of the arrays
 * in the HCM7th_SIGNAL_IN passed by ref: volumes, delay, heavy-vehicle share, lost time, platoon
 * ratio, filtering factor, pedestrian and bicycle counts, speed limit and an adjusted saturation
 * flow. Saturation flow starts from a base rate. Depending on the network's CAV proportion, it is
 * scaled either by a lane-width factor or by CAV factors, and then by heavy-vehicle/grade,
 * area-type and work-zone factors. The order of writes matters: GetSatFlow reads the heavy-vehicle
 * percentage, and GetLaneGroupVolume reads a volume that earlier steps may have zeroed.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// Responsible for reading main and repeated data for traffic characteristics data group;
    /// </summary>
    public class HCM7th_SignalSupportTrafficCharacteristics
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public HCM7th_SignalSupportTrafficCharacteristics()
        {
        }
        #endregion
        /// <summary>
        /// Walks movement indices 1 to 18 and writes each slot of parameters whose index resolves
        /// to a lane group; indices with no lane group are left untouched. The return value is
        /// always an empty string, so callers get their results only through parameters.
        /// </summary>
        public static string GetTrafficCharacteristics(HCM7th_SignalNodeData nodeData, TSSignal currentNode,
            ref HCM7th_SIGNAL_IN parameters)
        {
            TCLaneGroup currentLaneGroup = null;
            string NoLtEquivalentTurnType = string.Empty;
            for (int localPhaseInd = 1; localPhaseInd <= 18; localPhaseInd++)
            {
                currentLaneGroup = HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(nodeData, localPhaseInd);

                if (currentLaneGroup != null)
                {
                    // Only indices above 10 receive an RTOR volume, taken from the lane group's
                    // overridable value.
                    if (localPhaseInd > 10)
                        parameters.IntRTORVolumeN[1, localPhaseInd] = GrapHelpUnitUnit.
                            OverridableToInt(currentLaneGroup.laneGroupScenario.mHCM7thRTORVolume);

                    // Where unsignalized volume applies, the signalized volume is moved into
                    // IntUnsigVolumeN if the include flag is set, or discarded otherwise. Either
                    // way IntVolumeN is zeroed afterwards, so it must be read before that zeroing.
                    if (currentLaneGroup.IsUnsigVolumeApplicable())
                    {
                        if (currentLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            parameters.IntUnsigVolumeN[1, localPhaseInd] = parameters.IntVolumeN[1, localPhaseInd];
                        else
                            parameters.IntUnsigVolumeN[1, localPhaseInd] = 0;

                        // Because this clears IntVolumeN, GetLaneGroupVolume at the end of this
                        // iteration sees zero volume for such lane groups.
                        parameters.IntVolumeN[1, localPhaseInd] = 0;
                    }
                    else
                        parameters.IntUnsigVolumeN[1, localPhaseInd] = 0;

                    // The stored delay is divided by 100, so 1250 becomes 12.5.
                    parameters.IntUnsigDelayN[1, localPhaseInd] = (float)currentLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN /100;
                    parameters.IntUnsigStopsN[1, localPhaseInd] = 0;
                    // Must be written before GetSatFlow runs, since GetSatFlow reads
                    // IntPctHeavyVehN at this index to build the heavy-vehicle and grade factor.
                    parameters.IntPctHeavyVehN[1, localPhaseInd] = GetHeavyVehicles(localPhaseInd, currentLaneGroup, currentNode);
                    parameters.IntStartUpLostTimeN[1, localPhaseInd] = GetStartUpLostTime(currentLaneGroup);
                    // The extension of effective green is divided by 10, so 20 becomes 2.0.
                    parameters.IntEndUseN[1, localPhaseInd] = (float)(currentLaneGroup.GetExtEffGreenTimes()) / 10;
                    // The approach ID comes from the node lookup for this index; an undefined ID
                    // makes GetPlatoonRatio return 0.
                    parameters.IntPlatoonRatioN[1, localPhaseInd] = GetPlatoonRatio(currentLaneGroup, currentNode,
                        HCM7th_SignalSupportParseData.LookupCurrentNodeApproachID(nodeData, currentNode, localPhaseInd),
                        currentLaneGroup.mLaneGroupDirection);
                    parameters.IntFilterFactorN[1, localPhaseInd] = GetFilteringFactor(nodeData, currentNode, localPhaseInd);
                    parameters.IntPedVolumeN[1, localPhaseInd] = GetPedVolume(nodeData, localPhaseInd);
                    parameters.IntBikeVolumeN[1, localPhaseInd] = GetBikeVolume(nodeData, localPhaseInd);
                    // The right-lane influence entry is written as the text "Yes" when the lane
                    // group's flag is set and "No" otherwise.
                    NoLtEquivalentTurnType = "No";

                    if (currentLaneGroup.laneGroupScenario.mHCM7thRightTurnLaneInfluence)
                        NoLtEquivalentTurnType = "Yes";

                    if (NoLtEquivalentTurnType.Length > 0)
                        parameters.IntRightLaneInfluenceN[1, localPhaseInd] = NoLtEquivalentTurnType;

                    parameters.IntInitialQueN[1, localPhaseInd] = currentLaneGroup.laneGroupScenario.mInitialQueue;
                    parameters.IntSpeedLimitN[1, localPhaseInd] = GetSpeedLimit(nodeData, localPhaseInd);
                    // Takes parameters by ref so it can also record, at this index, the lane-width
                    // or CAV factor it applied.
                    parameters.IntSatFlowN[1, localPhaseInd] = GetSatFlow(nodeData, currentLaneGroup, currentNode,
                        localPhaseInd, ref parameters);
                    // IntLaneGroupVolumeUseN is always marked "Not Used", while GetLaneGroupVolume
                    // fills the three lane-group volume slots.
                    parameters.IntLaneGroupVolumeUseN[1, localPhaseInd] = "Not Used";
                    GetLaneGroupVolume(ref parameters, localPhaseInd);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds the lane group's start-up lost time difference to the default and divides by 10, so
        /// a sum of 20 gives 2.0.
        /// </summary>
        private static float GetStartUpLostTime(TCLaneGroup currentLaneGroup)
        {
            return
                (float)
                (currentLaneGroup.laneGroupScenario.mStartUpLostTimeDiff + ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME)/
                10;
        }
        /// <summary>
        /// Returns 0 for a missing lane group or an undefined approach. When the user-changed flag
        /// is set, it uses the entered value scaled by 1/100, so 120 gives 1.2. Otherwise it
        /// returns the ratio computed by CoordinationHCM7th for the approach and direction.
        /// </summary>
        private static float GetPlatoonRatio(TCLaneGroup currentLaneGroup, TSSignal currentNode,
            int approachIndex, DirectionEnum dir)
        {

            if (currentLaneGroup == null)
                return 0;

            if (approachIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                return 0;
            
            float Result;

            if (currentLaneGroup.laneGroupScenario.mHCM7thFlagDidUserChangeValue)
            {
                Result = (float)GrapHelpUnitUnit.OverridableToInt(currentLaneGroup.laneGroupScenario.
                    mHCM7thBlockageTimeOrPlatoonRatio)/100;
            }
            else
            {
                CoordinationHCM7th o=new CoordinationHCM7th();

                Result = o.GetPlatoonRate(currentNode, approachIndex, dir);
            }
            
            return Result;
        }
        /// <summary>
        /// Defaults to 1 and keeps that value when the node is null, the looked-up approach ID
        /// falls outside 1 to 9, or that approach slot is empty. Otherwise it takes the approach's
        /// value from HCM7th_Signal.UpstreamFilteringFactor.
        /// </summary>
        private static float GetFilteringFactor(HCM7th_SignalNodeData nodeData, TSSignal currentNode, int currentPhaseIndex)
        {
            float fltFilteringFactor = 1;
            int CurIndex = -1;

            if (currentNode == null)
                return fltFilteringFactor;

            CurIndex = HCM7th_SignalSupportParseData.LookupCurrentNodeApproachID(nodeData, currentNode, currentPhaseIndex);

            if (CurIndex < 1 || CurIndex > 9)
                return fltFilteringFactor;

            if (currentNode.mApproachs[CurIndex] == null)
                return fltFilteringFactor;

            HCM7th_Signal x = new HCM7th_Signal();
            fltFilteringFactor = x.UpstreamFilteringFactor(currentNode, CurIndex);
            return fltFilteringFactor;
        }
        /// <summary>
        /// Only even indices 2, 4, 6 and 8 carry a pedestrian count; all others return 0. The index
        /// is halved to a local approach 1 to 4, and the method returns the larger of the
        /// conflicting pedestrians on that approach's left and right lane groups. A missing lane
        /// group counts as 0, so left 50 and right 80 give 80.
        /// </summary>
        private static float GetPedVolume(HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            float fltPedVolume = 0;
            int intPedVolumeLeft = 0;
            int intPedVolumeRight = 0;
            int intCurrentLocalApproachIndex = 0;

            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
                return fltPedVolume;

            if (currentPhaseIndex % 2 != 0)
                return fltPedVolume;
            // Integer division already truncates, so index 6 maps to approach 3.
            intCurrentLocalApproachIndex = (int)Math.Floor((double)(currentPhaseIndex / 2));

            if (nodeData.HCM7th_localLeftLaneGroup[intCurrentLocalApproachIndex] != null)
                intPedVolumeLeft = nodeData.HCM7th_localLeftLaneGroup[intCurrentLocalApproachIndex].laneGroupScenario.mLaneGroupConflictPeds;

            if (nodeData.HCM7th_localRightLaneGroup[intCurrentLocalApproachIndex] != null)
                intPedVolumeRight = nodeData.HCM7th_localRightLaneGroup[intCurrentLocalApproachIndex].
                    laneGroupScenario.mLaneGroupConflictPeds;

            if (intPedVolumeLeft > intPedVolumeRight)
                fltPedVolume = intPedVolumeLeft;
            else
                if (intPedVolumeRight >= intPedVolumeLeft)
                    fltPedVolume = intPedVolumeRight;

            return fltPedVolume;
        }
        /// <summary>
        /// Mirrors GetPedVolume for conflicting bicycles: only indices 2, 4, 6 and 8 count, and it
        /// returns the larger of the left and right lane groups' values for approach index/2.
        /// </summary>
        private static float GetBikeVolume(HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            float fltBikeVolume = 0;
            int intBikeVolumeLeft = 0;
            int intBikeVolumeRight = 0;
            int intCurrentLocalApproachIndex = 0;

            if (currentPhaseIndex < 1 || currentPhaseIndex > 8)
                return fltBikeVolume;

            if (currentPhaseIndex % 2 != 0)
                return fltBikeVolume;

            intCurrentLocalApproachIndex = (int)Math.Floor((double)(currentPhaseIndex / 2));

            if (nodeData.HCM7th_localLeftLaneGroup[intCurrentLocalApproachIndex] != null)
                intBikeVolumeLeft = nodeData.HCM7th_localLeftLaneGroup[intCurrentLocalApproachIndex].laneGroupScenario.mLGConflictingBicycles;

            if (nodeData.HCM7th_localRightLaneGroup[intCurrentLocalApproachIndex] != null)
                intBikeVolumeRight = nodeData.HCM7th_localRightLaneGroup[intCurrentLocalApproachIndex].
                    laneGroupScenario.mLGConflictingBicycles;

            if (intBikeVolumeLeft > intBikeVolumeRight)
                fltBikeVolume = intBikeVolumeLeft;
            else
                if (intBikeVolumeRight >= intBikeVolumeLeft)
                    fltBikeVolume = intBikeVolumeRight;

            return fltBikeVolume;
        }
        /// <summary>
        /// Reads the approach speed for the local approach mapped from this index and clamps it to
        /// the range 25 to 55. A missing approach yields 0 and so becomes 25, while 60 becomes 55.
        /// </summary>
        private static int GetSpeedLimit(HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            int Result = 0;
            int LocalApproachIndex = HCM7th_SignalSupportParseData.LookupLocalApproachIndex(currentPhaseIndex);

            if (nodeData.HCM7th_localApproaches[LocalApproachIndex] != null)
                Result = nodeData.HCM7th_localApproaches[LocalApproachIndex].approachScenario.mApproachSpeed;

            if (Result < 25)
                Result = 25;

            if (Result > 55)
                Result = 55;

            return Result;
        }

        /// <summary>
        /// Signatures for the anonymous helpers that GetSatFlow builds locally; the work-zone,
        /// area-type and heavy-vehicle helpers are invoked there as c, d and e.
        /// </summary>
        private delegate int GetSatFlow_GetApproachNumberOfLanes(TCLaneGroup aLaneGroup);

        private delegate int GetSatFlow_GetApproachNumberOfLanesForWorkzone(TCApproach oApproach);

        private delegate double GetSatFlow_GetHCM7thAreaTypeFactor(TCLaneGroup GetHCM7thAreaTypeFactor_currentLaneGroup);

        private delegate double GetSatFlow_GetHCM7thHeavyVehiclesAndGradeFactor(TCLaneGroup GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup,
            float GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct, TSSignal GetHCM7thHeavyVehiclesAndGradeFactor_currentNode);

        private delegate double GetSatFlow_GetHCM7thWorkZoneAdjustment(TCLaneGroup GetHCM7thWorkZoneAdjustment_currentLaneGroup, TCNode node);

        private delegate int GetSatFlow_GetNumberOfLanesOpenDuringWorkZoneForApproach(TCApproach oApproach);
        /// <summary>
        /// Builds the adjusted saturation flow for one lane group, starting from the network's base
        /// rate when mUseBaseSatFlowRate is set and from the lane group's ideal rate otherwise.
        /// With a CAV proportion of zero, only a lane-width factor is applied. Otherwise a
        /// permitted left turn gets a factor from the opposing volume, a protected left turn gets
        /// the protected factor, and any other lane group has its start replaced by the CAV base
        /// rate. The result is then multiplied by e, d and c in turn, and 0 is returned when the
        /// node or lane group is null.
        /// </summary>
        private static float GetSatFlow(HCM7th_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, TSSignal currentNode,
            int paramInd, ref HCM7th_SIGNAL_IN parameters)
        {
            double dblSatFlowAdj = 0;
            int Result = 0;

            #region ApproachWorkZone

            TCApproach tmpApproach1 = null;
            GetSatFlow_GetApproachNumberOfLanesForWorkzone tmpLocal1 = null;
            GetSatFlow_GetNumberOfLanesOpenDuringWorkZoneForApproach GetNumberOfLanesOpenDuringWorkZoneForApproach = null;

            // Sums each lane group's overridable count of lanes open during the work zone, over
            // directions LN_LEFT_TURN_2 through LN_RIGHT_TURN of the approach; empty direction
            // slots add nothing.
            GetNumberOfLanesOpenDuringWorkZoneForApproach =
                delegate (TCApproach oApproach)
                {
                    int Result2 = 0;

                    for (DirectionEnum aDirection2 = DirectionEnum.LN_LEFT_TURN_2;
                         (byte)aDirection2 <= (byte)DirectionEnum.LN_RIGHT_TURN;
                         aDirection2 = (DirectionEnum)((byte)aDirection2 + (byte)1))
                    {
                        if (oApproach.lngrps[(byte)aDirection2] != null)
                            Result2 = Result2 +
                                      GrapHelpUnitUnit.OverridableToInt(
                                          oApproach.lngrps[(byte)aDirection2].laneGroupScenario.
                                              mHCM7thNumberOfLanesOpenDuringWorkZone);
                    }

                    return Result2;
                };

            GetSatFlow_GetHCM7thWorkZoneAdjustment c = null;
            // The work-zone factor stays 1 unless the approach has a work zone with a positive
            // total width. It uses the node's approach by mLaneGroupApproachId when the lane group
            // returns no approach.
            c = delegate(TCLaneGroup GetHCM7thWorkZoneAdjustment_currentLaneGroup, TCNode node)
                            {
                                double Result2 = 1;

                                tmpApproach1 = GetHCM7thWorkZoneAdjustment_currentLaneGroup.LaneGroupApproach();

                                // Counts all lanes on the approach over the same direction range,
                                // so subtracting the open-lane count gives the number of lanes
                                // closed.
                                tmpLocal1 = delegate(TCApproach Approach)
                                {
                                    int Result3 = 0;

                                    for (DirectionEnum aDirection2 = DirectionEnum.LN_LEFT_TURN_2;
                                         (byte)aDirection2 <= (byte)DirectionEnum.LN_RIGHT_TURN;
                                         aDirection2 = (DirectionEnum)((byte)aDirection2 + (byte)1))
                                    {
                                        if (Approach.lngrps[(byte)aDirection2] != null)
                                            Result3 = Result3 + Approach.lngrps[(byte)aDirection2].mLaneGroupLanesNumber;
                                    }

                                    return Result3;
                                };


                                if (tmpApproach1 == null)
                                    tmpApproach1 = node.mApproachs[GetHCM7thWorkZoneAdjustment_currentLaneGroup.mLaneGroupApproachId];

                                if (tmpApproach1.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                    if (tmpApproach1.approachScenario.mHCM7thWorkZoneTotalApproachWidthInFeet > 0)
                                    {
                                        // Width term, for example 24 ft gives 1/(1 - 0.0057*12),
                                        // about 1.073.
                                        Result2 = 1/
                                                  (1.0 -
                                                   0.0057*
                                                   (tmpApproach1.approachScenario.
                                                       mHCM7thWorkZoneTotalApproachWidthInFeet - 12.0));
                                        Result2 = Result2*
                                                  (1.0/
                                                   (1.0 +
                                                    (tmpLocal1(tmpApproach1) -
                                                     GetNumberOfLanesOpenDuringWorkZoneForApproach(tmpApproach1))*
                                                    (0.0402%0.1402)));
                                        // With no lanes closed the lane term above is 1, so for 24
                                        // ft and all lanes open the factor is 0.858*1.073, about
                                        // 0.921.
                                        Result2 = 0.858*Result2;
                                        // According to the new HCM (2010), the maximum value permitted for work zone
                                        // factor is 1.0.  when the adjusted value is greater than 1.0 report 1.0
                                        if (Result2 > 1.0) Result2 = 1.0;
                                    }

                                return Result2;
                            };

            #endregion

            #region AreaType

            GetSatFlow_GetHCM7thAreaTypeFactor d = null;
            // The area-type factor is 0.9 when the approach's node has bCBD set, and 1.0
            // otherwise, including when the approach or its node is missing.
            d = delegate(TCLaneGroup GetHCM7thAreaTypeFactor_currentLaneGroup)
                            {
                                double Result2;
                                Result2 = 1.0;

                                if (GetHCM7thAreaTypeFactor_currentLaneGroup.LaneGroupApproach() == null)
                                    return Result2;

                                if (GetHCM7thAreaTypeFactor_currentLaneGroup.LaneGroupApproach().mApproachNode ==
                                    null)
                                    return Result2;

                                if (((TCNode)GetHCM7thAreaTypeFactor_currentLaneGroup.LaneGroupApproach().mApproachNode).bCBD)
                                    Result2 = 0.9;

                                return Result2;
                            };

            #endregion

            #region HeavyVehiclesAndGrade

            GetSatFlow_GetHCM7thHeavyVehiclesAndGradeFactor e = null;
            // Throws when the lane group is null, or when its approach can be found neither
            // directly nor on the node by mLaneGroupApproachId. Since e runs inside the try below,
            // GetSatFlow's catch block reports these errors.
            e = delegate(TCLaneGroup GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup,
                             float GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct,
                             TSSignal GetHCM7thHeavyVehiclesAndGradeFactor_currentNode)
                            {
                                double Result2;
                                Result2 = 0;
                                double dblGrade;

                                if (GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup == null)
                                    throw (new Exception("Error in HCM 7th Edition saturation flow computation."));

                                if (GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.LaneGroupApproach() == null)
                                {
                                    if (
                                        GetHCM7thHeavyVehiclesAndGradeFactor_currentNode.mApproachs[
                                            GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.
                                                mLaneGroupApproachId] != null)
                                        dblGrade =
                                            GetHCM7thHeavyVehiclesAndGradeFactor_currentNode.mApproachs[
                                                GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.
                                                    mLaneGroupApproachId].mGrade;
                                    else
                                        throw (
                                            new Exception(
                                                "Error in HCM 7th Edition saturation flow computation."));
                                }
                                else
                                    dblGrade =
                                        GetHCM7thHeavyVehiclesAndGradeFactor_currentLaneGroup.LaneGroupApproach().
                                            mGrade;

                                // Negative grades use a linear grade term that raises the factor:
                                // 10% heavy vehicles on grade -2 gives (100 - 7.9 + 4.14)/100 =
                                // 0.9624. Zero or positive grades use a squared term: 5% on grade
                                // 3 gives (100 - 3.9 - 2.79)/100 = 0.9331.
                                if (dblGrade < 0)
                                    Result2 = (100.0 - 0.79*GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct - 2.07*dblGrade)/
                                              100.0;
                                else
                                    Result2 = (100.0 - 0.78*GetHCM7thHeavyVehiclesAndGradeFactor_aHeavyVehPct - 0.31*dblGrade*dblGrade)/100.00;

                                return Result2;
                            };

            #endregion

            try
            {
                if (currentNode == null || currentLaneGroup == null)
                    return 0;

                // When the flag is set, the network-wide base rate takes the place of the lane
                // group's ideal rate.
                if (((TSNetwork)currentNode.GetNodeNet()).networkScenario.mUseBaseSatFlowRate)
                    Result = ((TSNetwork)currentNode.GetNodeNet()).networkScenario.mBaseSaturationFlowRate;
                else
                    Result = currentLaneGroup.laneGroupScenario.mIdealSatFlow;

                dblSatFlowAdj = Result;

                // The network CAV proportion is stored in parameters before branching, so it is
                // recorded whichever factor path follows.
                parameters.CAVProportion = (short)((TSNetwork)currentNode.GetNodeNet()).mCAVProportion;

                // With no CAVs, only the lane-width factor applies, and it is recorded in
                // LaneWidthAdjFac at this index.
                if (parameters.CAVProportion == 0.0)
                {
                    double CAVAdjLaneWidth = GetHCM7thLaneWidthFactor(currentLaneGroup.mLaneWidth, ((TSNetwork)currentNode.GetNodeNet()).mIsMetric);

                    dblSatFlowAdj *= CAVAdjLaneWidth;

                    parameters.LaneWidthAdjFac[1, paramInd] = (float)CAVAdjLaneWidth;
                }
                else
                {
                    double CAVProportion = parameters.CAVProportion;

                    // Permitted is tested before protected, so a lane group with both a permitted
                    // and a protected phase gets the permitted-left-turn factor.
                    if (IsPermittedLeftTurn(currentLaneGroup))
                    {
                        double OppVolume = GetOpposingThroughVolume(nodeData, currentLaneGroup);
                        double CAVAdjPermLeftTurns = GetHCM7thCAVAdjFactorPermittedLeftTurns(CAVProportion, OppVolume);

                        dblSatFlowAdj *= CAVAdjPermLeftTurns;

                        parameters.CAVPermLeftTurnAdjFac[1, paramInd] = (float)CAVAdjPermLeftTurns;
                    }
                    else if (IsProtectedLeftTurn(currentLaneGroup))
                    {
                        double CAVAdjProtLeftTurns = GetHCM7thCAVAdjFactorProtectedLeftTurns(CAVProportion);

                        dblSatFlowAdj *= CAVAdjProtLeftTurns;

                        parameters.CAVProtLeftTurnAdjFac[1, paramInd] = (float)CAVAdjProtLeftTurns;
                    }
                    else
                    {
                        // Lane groups that are neither permitted nor protected left turns replace
                        // the starting rate with the CAV base rate instead of multiplying it, so
                        // the network or ideal rate has no effect on them.
                        double BaseSatFlow = GetHCM7thBaseSatFlowRateForCAVs(CAVProportion);

                        dblSatFlowAdj = BaseSatFlow;

                        parameters.CAVBaseSatFlow[1, paramInd] = (float)BaseSatFlow;
                    }
                }

                // The heavy-vehicle percentage at this index was written by
                // GetTrafficCharacteristics just before it called this method.
                dblSatFlowAdj *= e(currentLaneGroup, parameters.IntPctHeavyVehN[1, paramInd], currentNode);

                dblSatFlowAdj *= d(currentLaneGroup);

                dblSatFlowAdj *= c(currentLaneGroup, currentNode);
            }
            catch (Exception ex)
            {
                // Any exception from the factors, including those thrown by e, is passed to
                // CommonExceptions at critical level, with the project model taken from the node's
                // network.
                CommonExceptions.PrepareAndRaiseException(((TCProject)((TCNetwork)currentNode.mNodeNet).project).ProjectModel, ex.Message,
                    "SignalHCM7thSupportTrafficCharacteristics.GetSatFlow", TExceptionLevel.elCritical, "Main");
            }

            return (float)dblSatFlowAdj;
        }

        /// <summary>
        /// Fills three lane-group volume slots for a movement. Slots 1 and 3 are zero, and slot 2
        /// holds the movement's volume, except that a one-lane movement gets zero in all three.
        /// Unsignalized lane groups already had IntVolumeN zeroed, so they also get zero.
        /// </summary>
        private static void GetLaneGroupVolume(ref HCM7th_SIGNAL_IN parameters,
            int currentMovementIndex)
        {
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 1] = 0;
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = parameters.IntVolumeN[1, currentMovementIndex];
            parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 3] = 0;

            if (parameters.IntLanesN[1, currentMovementIndex] == 1)
            {
                parameters.IntLaneGroupVolumeN[1, currentMovementIndex, 2] = 0;
            }
        }

        /// <summary>
        /// Returns the lane group's heavy-vehicle percentage, or 0 for a null lane group.
        /// </summary>
        private static float GetHeavyVehicles(int currentMovementIndex, TCLaneGroup currentLaneGroup, TSSignal currentNode)
        {
            if (currentLaneGroup == null)
                return 0;

            return currentLaneGroup.laneGroupScenario.mHeavyVehicles;
        }

        /// <summary>
        /// Returns 0.96 below 10 ft, 1.04 above 12.9 ft and 1.0 in between, so 9.5 ft gives 0.96
        /// and 12 ft gives 1.0.
        /// </summary>
        private static double GetHCM7thLaneWidthFactor(double currentLaneWidth, bool isMetric)
        {
            double CAVAdjLaneWidth = 1.0;

            // Adjust from decimeters to feet.
            if (isMetric)
                currentLaneWidth = currentLaneWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET;

            if (currentLaneWidth < 10)
                CAVAdjLaneWidth = 0.96;
            else
                if (currentLaneWidth > 12.9)
                CAVAdjLaneWidth = 1.04;

            return CAVAdjLaneWidth;
        }

        /// <summary>
        /// Hands the six base rates, together with the CAV proportion, to
        /// HCM_CommonMethods.CAVInterpolation, which derives the rate from them.
        /// </summary>
        private static double GetHCM7thBaseSatFlowRateForCAVs(double CAVProportion)
        {
            double[] BaseSatFlowRate = new double[6] {1900, 2000, 2150, 2250, 2550, 2900};

            return HCM_CommonMethods.CAVInterpolation(CAVProportion, BaseSatFlowRate);
        }

        /// <summary>
        /// Same approach as the base rate, using the six protected-left-turn factors.
        /// </summary>
        private static double GetHCM7thCAVAdjFactorProtectedLeftTurns(double CAVProportion)
        {
            double[] CAVAdjFactor = new double[6] {1.0, 1.01, 1.07, 1.11, 1.21, 1.56};

            return HCM_CommonMethods.CAVInterpolation(CAVProportion, CAVAdjFactor);
        }

        /// <summary>
        /// Derives four factors from the CAV tables, each tied to an opposing-volume breakpoint at
        /// 300, 450, 600 and 750, then interpolates on OppVolume. A volume of 0 or less gives 1.0,
        /// and a volume below 300 lies between 1 at 0 and the first factor at 300. Later volumes
        /// fall between neighbouring breakpoints, and 750 or more uses the fourth factor. A
        /// movement without an opposite has OppVolume 0 and so gets 1.0.
        /// </summary>
        private static double GetHCM7thCAVAdjFactorPermittedLeftTurns(double CAVProportion, double OppVolume)
        {
            double CAVAdjFactor;
            double[] CAVAdjFactor1 = new double[6] {1.00, 1.12, 1.20, 1.29, 1.43, 1.76};
            double[] CAVAdjFactor2 = new double[6] {1.00, 1.04, 1.16, 1.22, 1.43, 1.72};
            double[] CAVAdjFactor3 = new double[6] {1.00, 1.03, 1.12, 1.26, 1.57, 1.66};
            double[] CAVAdjFactor4 = new double[6] {1.00, 1.07, 1.18, 1.36, 1.60, 1.90};
            double CAVAdjFac1, CAVAdjFac2, CAVAdjFac3, CAVAdjFac4;

            CAVAdjFac1 = HCM_CommonMethods.CAVInterpolation(CAVProportion, CAVAdjFactor1);
            CAVAdjFac2 = HCM_CommonMethods.CAVInterpolation(CAVProportion, CAVAdjFactor2);
            CAVAdjFac3 = HCM_CommonMethods.CAVInterpolation(CAVProportion, CAVAdjFactor3);
            CAVAdjFac4 = HCM_CommonMethods.CAVInterpolation(CAVProportion, CAVAdjFactor4);

            if (OppVolume <= 0)
                CAVAdjFactor = 1.0;
            else
                if (OppVolume < 300)
                CAVAdjFactor =
                    GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 0, 1, 300, CAVAdjFac1);
            else
                    if (OppVolume < 450)
                CAVAdjFactor =
                    GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 300, CAVAdjFac1, 450,
                        CAVAdjFac2);
            else
                        if (OppVolume < 600)
                CAVAdjFactor =
                    GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 450, CAVAdjFac2, 600,
                        CAVAdjFac3);
            else
                            if (OppVolume < 750)
                CAVAdjFactor =
                    GrapHelpUnitUnit.GetInterpolatedValue(OppVolume, 600, CAVAdjFac3, 750,
                        CAVAdjFac4);
            else
                CAVAdjFactor = CAVAdjFac4;

            return CAVAdjFactor;
        }

        /// <summary>
        /// True when the lane group has a nonzero protected phase ID and its direction value is
        /// below LN_RIGHT_TURN; a null lane group gives false.
        /// </summary>
        public static bool IsProtectedLeftTurn(TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup !=null)
                if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) != 0)
                    if ((byte)currentLaneGroup.mLaneGroupDirection < (byte)DirectionEnum.LN_RIGHT_TURN)
                        return true;

            return false;
        }
        /// <summary>
        /// True when the lane group has a nonzero permitted phase ID and its direction value is
        /// below LN_RIGHT_TURN; a null lane group gives false.
        /// </summary>
        public static bool IsPermittedLeftTurn(TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup !=null)
                if (currentLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) != 0)
                    if ((byte)currentLaneGroup.mLaneGroupDirection < (byte)DirectionEnum.LN_RIGHT_TURN)
                        return true;

            return false;
        }
        /// <summary>
        /// Finds the lane group's movement index, maps it to the opposing movement and returns that
        /// lane group's mLaneGroupVolume. Returns 0 when either lane group is missing or the
        /// movement has no opposite.
        /// </summary>
        private static double GetOpposingThroughVolume(HCM7th_SignalNodeData nodeData, TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup !=null)
            {
                TCLaneGroup targetLaneGroup = null;
                int OpposingID = GetOpposingMvmt(HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit.
                    GetMovementIndex(nodeData, currentLaneGroup));

                if (OpposingID > 0)
                {
                    targetLaneGroup =
                        HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit._GetCurrentLaneGroup(nodeData,
                            OpposingID);

                    if (targetLaneGroup !=null)
                        return targetLaneGroup.laneGroupScenario.mLaneGroupVolume;
                }
            }

            return 0;
        }

        /// <summary>
        /// Pairs movements 1 with 2, 3 with 4, 5 with 6 and 7 with 8, in both directions. Any other
        /// index yields 0, which GetOpposingThroughVolume treats as having no opposing movement.
        /// </summary>
        private static int GetOpposingMvmt(int currentMovement)
        {
            int retVal;
            switch (currentMovement)
            {
                case 1:
                    retVal = 2;
                    break;
                case 2:
                    retVal = 1;
                    break;
                case 3:
                    retVal = 4;
                    break;
                case 4:
                    retVal = 3;
                    break;
                case 5:
                    retVal = 6;
                    break;
                case 6:
                    retVal = 5;
                    break;
                case 7:
                    retVal = 8;
                    break;
                case 8:
                    retVal = 7;
                    break;
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }
    }
}
