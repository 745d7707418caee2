/*
 * Turns a signalized node into HCM 6th Edition signal inputs, and maps the node's approaches, lane
 * groups and phase numbers onto a four-slot local frame. ReadSynchroInput runs a fixed chain of
 * readers over one T_HCM6th_SIGNAL_IN object and stops at the first reader that returns a
 * non-empty message. IdentifyApproachesAndLaneGroupsAtCurrentIntersection fills the shared arrays
 * in HCM6thSignalSupportUnit: local approaches plus their left, thru and right lane groups,
 * indexed 1 to 4, with slot x owning thru phase x * 2. The lookup methods below only read those
 * arrays, so identification has to run for the current node before they are used. Each local slot
 * owns a left, thru and right phase (5/2/12, 7/4/14, 1/6/16, 3/8/18), and an empty string means
 * success throughout.
 */
using GrapHelpUnit;
using HCM6th;
using HCM6thSignalSupport;
using HCM6thSignalSupport_ReadGeneralInputs;
using SynchroStudio.Models.V12.Core;
using SynNodeSUnit;
using System;
using TCApproachSUnit;
using TCKernelSUnit;
using TSUnit;

namespace HCM6thSignalSupport_ParseData
{
    /// <summary>
    /// This class contains all necessary functions that are used
    /// by "HCM6thSignalSupport" project to gather
    /// information from Synchro for T_HCM6th_SIGNAL_IN structure.
    /// </summary>
    public class SignalHCM6thSupportParseData
    {
        #region constructor
        /// <summary>
        /// Default constructor of the SignalHCM6thSupportParseData class.
        /// </summary>
        public SignalHCM6thSupportParseData()
        {
        }
        #endregion

        #region public functions

        /// <summary>
        /// Gets the lane groups and volumes and applies them to parameters.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="parameters"></param>
        /// <param name="bShowErr"></param>
        /// <returns></returns>
        public static string ReadSynchroInput(TSSignal currentNode, T_HCM6th_SIGNAL_IN parameters,
            bool bShowErr = true)
        {
            // Holds each reader's result; an empty string means the step succeeded and the next
            // reader may run.
            string retStr = string.Empty;


            // Lanes and volumes are read first. bShowErr is forwarded only to this reader and to
            // the phase-settings reader. The same parameters object is handed to every step in
            // this fixed order.
            retStr = HCM6thSignalSupport_ReadLanesAndVolumes.SignalHCM6thSupportLanesAndVolumes.GetLanesAndVolumes
                (currentNode, bShowErr, ref parameters);
            // Any non-empty message ends the chain at once, so later readers never run and
            // parameters keeps only what earlier steps wrote.
            if (retStr != string.Empty)
            {
                return retStr;
            }

            // General inputs come second and take no error-display flag.
            retStr = HCM6thSignalSupport_ReadGeneralInputs.SignalHCM6thSupportGeneralInputs.GetGeneralInputs
                (currentNode, ref parameters);
            if (retStr != string.Empty)
            {
                return retStr;
            }

            // The phase-settings reader takes bShowErr as its last argument, while the lanes
            // reader takes it second.
            retStr = HCM6thSignalSupport_ReadPhaseSettings.SignalHCM6thSupportPhaseSettings.GetPhaseSettings
                (currentNode, ref parameters, bShowErr);
            if (retStr != string.Empty)
            {
                return retStr;
            }

            // Traffic characteristics come fourth and follow the same stop-on-message rule.
            retStr = HCM6thSignalSupport_ReadTrafficCharacteristics.SignalHCM6thSupportTrafficCharacteristics.GetTrafficCharacteristics
                (currentNode, ref parameters);
            if (retStr != string.Empty)
            {
                return retStr;
            }

            // Approach characteristics come fifth.
            retStr = HCM6thSignalSupport_ReadApproachCharacteristics.SignalHCM6thSupportApproachCharacteristics.GetApproachCharacteristics
                (currentNode, ref parameters);
            if (retStr != string.Empty)
            {
                return retStr;
            }

            // Calibration parameters are the last external reader before the coordination fields
            // are written.
            retStr = HCM6thSignalSupport_ReadCalibrationParameters.SignalHCM6thSupportCalibrationParameters.GetCalibrationParameters
                (currentNode, ref parameters);
            if (retStr != string.Empty)
            {
                return retStr;
            }

            // The coordination step is last, and its result is returned unchanged. In the code
            // below it always yields an empty string after writing the actuated-coordination
            // fields.
            retStr = GetActCoordParameters(currentNode, parameters);

            return retStr;
        }

        /// <summary>
        /// Identifies all approaches and lane groups at current intersection.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public static string IdentifyApproachesAndLaneGroupsAtCurrentIntersection(TSSignal currentNode)
        {
            // One counter serves three roles in turn: approaches carrying a phase, then filled
            // local slots, then active lane groups on one approach.
            string retStr = string.Empty;
            // This counter is reset before use and holds the number of node approaches that have
            // lanes.
            int howManyPhasesOccurOnCurrentApproach = 0;
            int checkAllApproaches = 0;
            DirectionEnum localDirecEnum = DirectionEnum.LN_NONE;

            // Clears the four local approach slots so nothing from a previously processed node
            // survives. Index 0 of the array is never touched here.
            for (int i = 1; i <= 4; i++)    // start identifying at NB (i = 1)
            {
                HCM6thSignalSupportUnit.HCM6th_localApproaches[i] = null;
            }

            // Slot x is tied to thru phase x * 2: x = 1 looks for phase 2, x = 2 for 4, x = 3 for
            // 6 and x = 4 for 8.
            for (int x = 1; x <= 4; x++)    // start identifying at NB (i = 1)
            {
                // Counts node approaches with a lane group whose first control-phase row holds the
                // phase. Lane groups with the R_PERM_OVER_TURN_TYPE, R_PROT_OVER_TURN_TYPE or
                // R_OVER_TURN_TYPE turn types are not counted.
                howManyPhasesOccurOnCurrentApproach = HowManyApproachesDoesCurrentPhaseOccurOn((x * 2),
                    currentNode);
                // A thru phase found on more than one approach does not fit the
                // one-approach-per-phase layout. Identification then fails here with the Non-NEMA
                // message, leaving later slots unset.
                if (howManyPhasesOccurOnCurrentApproach > 1)
                {
                    retStr = "HCM 6th Edition methodology does not support Non-NEMA phasing.";
                    return retStr;
                }else if (howManyPhasesOccurOnCurrentApproach == 1)
                {
                    // Exactly one approach carries the thru phase, so it becomes this slot's local
                    // approach.
                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x] = GetApproachWithCurrentPhase((x * 2), currentNode);
                }
                else // howManyPhasesOccurOnCurrentApproach == 0, step back a phase and look for left phase on opposing
                {
                    // With no approach serving the thru phase, the slot is searched by its left
                    // phase instead. For example, x = 2 has no phase 4, so phase (4 + 3) % 8 = 7
                    // is searched.
                    howManyPhasesOccurOnCurrentApproach = HowManyApproachesDoesCurrentPhaseOccurOn(GetCorrespondingLeft(x * 2),
                        currentNode);
                    // A count of zero for the left phase too leaves the slot null. That null is
                    // caught later by the approach-count comparison if the approach still has
                    // lanes.
                    if (howManyPhasesOccurOnCurrentApproach != 0)
                    {
                        if (howManyPhasesOccurOnCurrentApproach == 1)
                        {
                            HCM6thSignalSupportUnit.HCM6th_localApproaches[x] = GetApproachWithCurrentPhase
                                (GetCorrespondingLeft(x * 2), currentNode);
                        }
                        else
                        {
                            // The left phase shared by several approaches is rejected the same way
                            // as a duplicated thru phase.
                            retStr = "HCM 6th Edition methodology does not support Non-NEMA phasing.";
                            return retStr;
                        }
                    }
                }
            }

            // at this point all movements should have been accounted for, otherwise the node
            // is NON-NEMA
            howManyPhasesOccurOnCurrentApproach = 0;
            // Counts the local slots filled by the search above.
            for (int x = 1; x <= 4; x++)
            {
                if(HCM6thSignalSupportUnit.HCM6th_localApproaches[x] != null)
                {
                    howManyPhasesOccurOnCurrentApproach++;
                }
            }
            checkAllApproaches = 0;
            // Counts node approaches in indices 1 to 9 that exist and have at least one lane.
            // Approaches with no lanes are not expected to hold a local slot.
            for (int x = 1; x <= 9; x++)
            {
                // The null test comes first so GetNumberOfLanes is only called on an existing
                // approach.
                if ((currentNode.mApproachs[x] != null) && (currentNode.mApproachs[x].GetNumberOfLanes() > 0))
                {
                    checkAllApproaches++;
                }
            }
            // The two counts must match. For example, three laned approaches but only two filled
            // slots means one approach carried neither its thru nor its left phase, and the node
            // is rejected.
            if (howManyPhasesOccurOnCurrentApproach != checkAllApproaches)
            {
                retStr = "HCM 6th Edition methodology does not support Non-NEMA phasing.";
                return retStr;
            }

            // local approaches were identified, now identifying lane groups
            for (int x = 1; x <= 4; x++)
            {
                // All three lane-group slots for x are reset on every pass, so an empty local
                // approach leaves them null for the lookups below.
                HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] = null;
                HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] = null;
                HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] = null;

                if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x] != null)
                {
                    // The counter now counts active lane groups on this approach.
                    howManyPhasesOccurOnCurrentApproach = 0;
                    // check to see id each approach has 3 lane groups assigned
                    for (localDirecEnum = DirectionEnum.LN_LEFT_TURN_2;
                        localDirecEnum <= DirectionEnum.LN_RIGHT_TURN_2;
                        localDirecEnum++)
                    {
                        // Every direction slot from LN_LEFT_TURN_2 through LN_RIGHT_TURN_2 is
                        // inspected.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum] != null)
                        {
                            // A lane group counts as active when it has volume, has lanes, or is
                            // marked shared by settings. A non-null entry with none of these is
                            // ignored here and in every branch below.
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum].laneGroupScenario.mLaneGroupVolume > 0) ||
                                (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum].mLaneGroupLanesNumber > 0) ||
                                (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum].mIsSharedBySettings))
                            {
                                howManyPhasesOccurOnCurrentApproach++;
                            }
                        }
                    }
                    // With three active groups, they are dealt out in the loop's direction order.
                    // The first active group fills the left slot, the second the thru slot and the
                    // third the right slot, whatever direction each one has.
                    if (howManyPhasesOccurOnCurrentApproach == 3) // 3 lane groups on approach
                    {
                        for (localDirecEnum = DirectionEnum.LN_LEFT_TURN_2;
                                localDirecEnum <= DirectionEnum.LN_RIGHT_TURN_2;
                                localDirecEnum++)
                        {
                            // Uses the same activity test as the counting loop, so exactly the
                            // three counted groups are placed.
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum] != null) &&
                                ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum].laneGroupScenario.mLaneGroupVolume > 0) ||
                                 (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum].mLaneGroupLanesNumber > 0) ||
                                 (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum].mIsSharedBySettings)))
                            {
                                // The left slot fills first because the loop starts at
                                // LN_LEFT_TURN_2.
                                if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] == null)
                                {
                                    HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum];
                                }else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] == null)
                                {
                                    // The thru slot takes the second active group once the left
                                    // slot is occupied.
                                    HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum];
                                }
                                else
                                {
                                    // The third active group always lands in the right slot
                                    // because both other slots are occupied by then.
                                    HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)localDirecEnum];
                                }
                            }
                        }
                    }
                    else if(howManyPhasesOccurOnCurrentApproach == 2) // 2 lane groups on approach
                    {
                        // set through lane group first
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH] != null)
                        {
                            // The through group, when active, always takes the thru slot. The left
                            // and right checks below only test their own slots before placing a
                            // group.
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH];
                            }
                        }
                        // LN_LEFT_TURN_2 is checked before LN_LEFT so that, when both are active,
                        // it owns the left slot.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null) // set left turn lane group
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }
                        // With two groups, LN_LEFT may end up in either the left or the thru slot
                        // depending on what LN_LEFT_TURN_2 did.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT] != null) // set left lane group
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT].mIsSharedBySettings))
                            {
                                // LN_LEFT takes the left slot unless LN_LEFT_TURN_2 already holds
                                // it, in which case it moves into the thru slot. For example,
                                // active LN_LEFT_TURN_2 and LN_LEFT give left = LN_LEFT_TURN_2 and
                                // thru = LN_LEFT.
                                if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] == null)
                                {
                                    HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT];
                                }
                                else
                                {
                                    HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT];
                                }
                            }
                        }
                        // LN_RIGHT_TURN_2 is checked before LN_RIGHT, mirroring the left side, so
                        // it owns the right slot when both are active.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null) // set right turn lane group
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }
                        // LN_RIGHT is handled like LN_LEFT: it takes the right slot if that slot
                        // is free, and otherwise becomes the thru group.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT] != null) // set right lane group
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT].mIsSharedBySettings))
                            {
                                if (HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] == null) // right lane group is not dedicated
                                {
                                    HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT];
                                }
                                else // doesn't share lane groups with other anymore, it was converted earlier cause shared lane group is not allowed in
                                     // HCM 6th methodology
                                {
                                    // Active LN_RIGHT_TURN_2 and LN_RIGHT give right =
                                    // LN_RIGHT_TURN_2 and thru = LN_RIGHT.
                                    HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] =
                                        HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT];
                                }
                            }
                        }
                    }
                     else if(howManyPhasesOccurOnCurrentApproach == 1) // only 1 lane group on approach
                    {
                        // With one active group, it goes straight into the slot named by its
                        // direction. Both left directions write the left slot and both right
                        // directions write the right slot.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2] != null) // left
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }
                        // LN_LEFT writes the same left slot as LN_LEFT_TURN_2 above.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT] != null)  // left
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_LEFT];
                            }
                        }
                        // The single active group is the through group only when it sits in the
                        // LN_THROUGH entry.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH] != null) // thru
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_THROUGH];
                            }
                        }
                        // LN_RIGHT and LN_RIGHT_TURN_2 both write the right slot.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT] != null) // right
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT];
                            }
                        }
                        // Last direction checked for the single-group case.
                        if (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2] != null)  // right
                        {
                            if ((HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0) ||
                               (HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings))
                            {
                                HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x] =
                                    HCM6thSignalSupportUnit.HCM6th_localApproaches[x].lngrps[(int)DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }
                    }
                    else if(howManyPhasesOccurOnCurrentApproach == 0) // No lane groups assigned
                    {
                        // nothing to do, no movements assigned for this approach
                    }
                    else // Unexpected number of lane groups, probably something wrong
                    {
                        // A count outside 0 to 3 stores a message but does not stop the loop. The
                        // message is returned after all four slots are processed, and their lane
                        // groups stay assigned.
                        if ((howManyPhasesOccurOnCurrentApproach < 0) || (howManyPhasesOccurOnCurrentApproach > 3))
                        {
                            retStr = "HCM 6th Edition methodology does not support the number of movements on approach.";
                        }
                    }
                }
            }

            // An empty string means approaches and lane groups were identified and the shared
            // arrays are ready for the lookup methods.
            return retStr;
        }

        /// <summary>
        /// Gets the current local index, which is basically local phase index.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentLaneGroup"></param>
        /// <returns></returns>
        public static int GetCurrentLocalIndex(TSSignal currentNode, TCLaneGroup currentLaneGroup)
        {
            // Starts as HCM6th_NOT_DEFINED. That value is returned for a null node, or when the
            // lane group matches none of the twelve local lane-group slots.
            int currentLocalIndex = HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED;
            int modulo = 0;

            // The node is only null-checked here. The search itself uses only the shared arrays.
            if (currentNode == null)
            {
                return currentLocalIndex;
            }

            // Slots are searched in order x = 1 to 4, and within a slot left before thru before
            // right; the first match wins. Matching is by field values via AreLaneGroupsEqual, so
            // a null slot never matches.
            for (int x = 1; x <= 4; x++)
            {
                // A match in the left slot yields a left phase.
                if (AreLaneGroupsEqual(HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[x], currentLaneGroup)) // left lane group
                {
                    // On a three-legged node whose opposite local slot is empty, the left group is
                    // sent to a left phase computed here instead of through GetCorrespondingLeft.
                    if (SignalHCM6thSupportGeneralInputs.IsCurrentNodeThreeLegged() && // 3-leg intersection
                        (HCM6thSignalSupportUnit.HCM6th_localApproaches[GetCorrespondingOppositeLocalApproachIndex(x)] == null)) // no approach on a opposite side
                    {
                        // Traced: x = 1 gives 5, x = 2 gives 7, x = 3 gives 9 % 8 = 1 and x = 4
                        // gives 11 % 8 = 3. These values equal GetCorrespondingLeft(x * 2).
                        modulo = (((x * 2) + 3) % 8); // in case of missing opposite approach, send the lane group to the corresponding left phase
                        if (modulo == 0)  // wrap around to phase 8
                        {
                            modulo = 8;
                        }
                        currentLocalIndex = modulo; // left phase
                        return currentLocalIndex;
                    }
                    // Otherwise the left group maps to the left partner of this slot's thru phase.
                    // For example, x = 3 has thru phase 6 and left phase 1.
                    currentLocalIndex = GetCorrespondingLeft(x * 2);
                    return currentLocalIndex; // left phase
                }
                else if (AreLaneGroupsEqual(HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[x], currentLaneGroup)) // thru lane group
                {
                    // The thru group maps to the slot's thru phase; for example, x = 4 gives 8.
                    currentLocalIndex = x * 2;
                    return currentLocalIndex; // thru phase
                }
                else if (AreLaneGroupsEqual(HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[x], currentLaneGroup)) // right lane group
                {
                    // Right groups get the thru phase plus 10: x = 1 gives 12 and x = 4 gives 18,
                    // so they never collide with phases 1 to 8.
                    currentLocalIndex = ((x * 2) + 10); //  right phase
                    return currentLocalIndex; // right phase
                }
            }
            // Reached only when no slot matched, which returns HCM6th_NOT_DEFINED.
            return currentLocalIndex;
        }

        /// <summary>
        /// Returns the corresponding left phase, i.e.
        /// thru at 2 --> left at 5.
        /// </summary>
        /// <param name="thruPhaseIndex"></param>
        /// <returns></returns>
        public static int GetCorrespondingLeft(int thruPhaseIndex)
        {
            // Adds 3 modulo 8: thru 2 gives 5, 4 gives 7, 6 gives 9 % 8 = 1 and 8 gives 11 % 8 =
            // 3. This is the same pairing LookupLocalApproachIndex uses to group phases.
            int localLeftIndex = (thruPhaseIndex + 3) % 8;
            // A remainder of 0 becomes 8. For example, input 5 gives 8 % 8 = 0 and returns 8.
            if(localLeftIndex == 0)  // wrap around to phase 8
            {
                localLeftIndex = 8;
            }
            return localLeftIndex;
        }

        /// <summary>
        /// Determines if two TCApproach structures are equal.
        /// </summary>
        /// <param name="currentNodeApproach"></param>
        /// <param name="localApproach"></param>
        /// <returns></returns>
        public static bool AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach)
        {
            // Two nulls count as equal and a single null as unequal. AreLaneGroupsEqual differs:
            // any null there gives false.
            if((currentNodeApproach == null) &&
                (localApproach == null))
            {
                return true;
            }else if((currentNodeApproach == null) &&
                (localApproach != null))
            {
                return false;
            }else if((currentNodeApproach != null) &&
                (localApproach == null))
            {
                return false;
            }

            // Identity is the triple of source node id, destination node id and approach id. No
            // other approach field is compared.
            if ((currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId) &&
                (currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId) &&
                (currentNodeApproach.mApproachId == localApproach.mApproachId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if two TCLaneGroup structures are equal.
        /// </summary>
        /// <param name="firstLaneGroup"></param>
        /// <param name="secondLaneGroup"></param>
        /// <returns></returns>
        public static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
        {
            // Any null argument returns false, even when both are null, so an empty local slot
            // never matches anything.
            if ((firstLaneGroup == null) ||
                (secondLaneGroup == null))
            {
                return false;
            }
            // Origin fields are compared first (node, approach, direction), then destination
            // fields (node, approach). The checks stop at the first difference.
            if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
            {
                return false;
            }
            if(firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
            {
                return false;
            }
            if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
            {
                return false;
            }
            if(firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
            {
                return false;
            }
            if(firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
            {
                return false;
            }
            // Volume and lane count are compared too. Two lane groups with the same identity
            // fields but a different volume or lane count are therefore treated as different.
            if(firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
            {
                return false;
            }
            if(firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
            {
                return false;
            }
            // Every compared field matched.
            return true;
        }

        /// <summary>
        /// Returns true if lane group exist for current phase, false if it doesn't.
        /// </summary>
        /// <param name="currentPhaseIndex"></param>
        /// <param name="flagPhaseSettings"></param>
        /// <returns></returns>
        public static bool DoesCurrentLaneGroupExist(int currentPhaseIndex, bool flagPhaseSettings)
        {
            // Defaults to false. Any phase index not named below, such as 0, 9 or 20, returns that
            // default.
            bool retFlag = false;

            // The three-legged branch applies only when the local approach behind the phase is
            // terminating. LookupLocalApproachIndex turns the phase into that approach's local
            // slot, e.g. phase 7 gives the slot holding phase 4.
            if (SignalHCM6thSupportGeneralInputs.IsCurrentNodeThreeLegged() && // if 3-leg
                SignalHCM6thSupportGeneralInputs.IsCurrentApproachTerminating(LookupLocalApproachIndex(currentPhaseIndex)))
            {
                // A terminating approach that still has a thru movement for this phase answers
                // true at once, whatever flagPhaseSettings says.
                if(HCM6thSignalSupport_ParseDataUnit.CurrentApproachIsTerminatingWithThru(currentPhaseIndex))
                {
                    return true;
                }

                // With flagPhaseSettings set, a terminating approach is reported through its thru
                // phase. Phases 2, 4, 6 and 8 exist when the approach has a left or thru lane
                // group, and the left phases never do.
                if (flagPhaseSettings)
                {
                    // Each thru phase checks both the left and thru slots of its own approach,
                    // since a terminating approach may keep its movement in either one.
                    if (currentPhaseIndex == 2)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null) ||
                            (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null) ||
                           (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null) ||
                           (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null) ||
                           (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if ((currentPhaseIndex == 1) ||
                        (currentPhaseIndex == 3) ||
                        (currentPhaseIndex == 5) ||
                        (currentPhaseIndex == 7)) // phase second left or second right
                    {
                        // Left phases 1, 3, 5 and 7 report no lane group in this mode. Right
                        // phases 12 to 18 are not named in this mode and keep the false default.
                        retFlag = false;
                    }
                }
                else // not flagPhaseSettings;
                {
                    // Without flagPhaseSettings the roles swap: thru phases give false, and the
                    // left phase carries the terminating approach.
                    if ((currentPhaseIndex == 2) ||
                        (currentPhaseIndex == 4) ||
                        (currentPhaseIndex == 6) ||
                        (currentPhaseIndex == 8)) // phase second left or second right
                    {
                        retFlag = false;
                    }
                    else if(currentPhaseIndex == 5)
                    {
                        // Phase 5 checks the approach holding phase 2. Likewise 7 pairs with 4, 1
                        // with 6 and 3 with 8, matching GetCorrespondingLeft.
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null) ||
                            (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if (currentPhaseIndex == 7)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null) ||
                           (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if (currentPhaseIndex == 1)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null) ||
                           (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if (currentPhaseIndex == 3)
                    {
                        if ((HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null) ||
                           (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
                        {
                            retFlag = true;
                        }
                    }
                    else if ((currentPhaseIndex == 12) ||
                        (currentPhaseIndex == 14) ||
                        (currentPhaseIndex == 16) ||
                        (currentPhaseIndex == 18))
                    {
                        // In this mode, right phases are answered by CheckIfRightLaneGroupExist.
                        retFlag = HCM6thSignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(currentPhaseIndex);
                    }
                }
            }
            else // currentApproach is not terminating
            {
                // For non-terminating approaches each phase checks exactly one slot. A left phase
                // checks the left slot of the approach owning its thru partner, and a thru phase
                // checks that approach's thru slot.
                if (currentPhaseIndex == 1) // phase 1
                {
                    // Phase 1 is the left partner of thru phase 6, so it reads the left slot of
                    // the approach holding phase 6.
                    if(HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        retFlag = true;
                    }
                }
                else if(currentPhaseIndex == 2) // phase 2
                {
                    // Thru phases read only the thru slot. A left lane group alone does not make a
                    // thru phase exist here.
                    if(HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        retFlag = true;
                    }
                }else if(currentPhaseIndex == 3) // phase 3
                {
                    if(HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        retFlag = true;
                    }
                }else if(currentPhaseIndex == 4) // phase 4
                {
                    if(HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        retFlag = true;
                    }
                }else if(currentPhaseIndex == 5) // phase 5
                {
                    if(HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        retFlag = true;
                    }
                }else if(currentPhaseIndex == 6) // phase 6
                {
                    if(HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        retFlag = true;
                    }
                }
                else if(currentPhaseIndex == 7) // phase 7
                {
                    if(HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        retFlag = true;
                    }
                }
                else if(currentPhaseIndex == 8) // phase 8
                {
                    if(HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        retFlag = true;
                    }
                }else if((currentPhaseIndex == 12) ||
                    (currentPhaseIndex == 14) ||
                    (currentPhaseIndex == 16) ||
                    (currentPhaseIndex == 18)) // right phases
                {
                    // Right phases 12, 14, 16 and 18 are delegated to CheckIfRightLaneGroupExist
                    // in both the terminating and non-terminating branches.
                    retFlag = HCM6thSignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(currentPhaseIndex);
                }
            }
            return retFlag;
        }

        /// <summary>
        /// Gets the current lane group for current phase.
        /// </summary>
        /// <param name="currentPhaseIndex"></param>
        /// <param name="flagPhaseSettings"></param>
        /// <returns></returns>
        public static TCLaneGroup GetCurrentLaneGroup(int currentPhaseIndex, bool flagPhaseSettings)
        {
            // Null is returned whenever DoesCurrentLaneGroupExist says no lane group exists for
            // the phase under the same flagPhaseSettings. The slot reads below rely on that check
            // having passed.
            TCLaneGroup retLaneGroup = null;
            // The existence check repeats the three-legged and terminating tests, which are
            // evaluated again below for the lookup itself.
            if (DoesCurrentLaneGroupExist(currentPhaseIndex, flagPhaseSettings))
            {
                // Uses the same terminating test as DoesCurrentLaneGroupExist, so both methods
                // choose the same branch for a given phase.
                if (SignalHCM6thSupportGeneralInputs.IsCurrentNodeThreeLegged() && // if 3-leg
                    SignalHCM6thSupportGeneralInputs.IsCurrentApproachTerminating(LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    // Phases are handled in triples per local approach (left, thru, right):
                    // 1/6/16, 3/8/18, 5/2/12 and 7/4/14. Each triple returns immediately.
                    if((currentPhaseIndex == 1) ||
                        (currentPhaseIndex == 6) ||
                        (currentPhaseIndex == 16))
                    {
                        if (currentPhaseIndex == 1)
                        {
                            // On a terminating approach, the left phase returns the approach's
                            // left lane group.
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 6) 
                        {    // thru phase
                            // The thru phase of a terminating approach also returns the left lane
                            // group slot, not the thru slot, regardless of flagPhaseSettings.
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if(currentPhaseIndex == 16) // right phase
                        {
                            // The right phase returns the right slot of the same approach.
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        return retLaneGroup;
                    }
                    else if((currentPhaseIndex == 3) ||
                        (currentPhaseIndex == 8) ||
                        (currentPhaseIndex == 18))
                    {
                        if (currentPhaseIndex == 3)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == 8) 
                        {    // thru phase
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == 18) // right phase
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        return retLaneGroup;
                    }
                    else if((currentPhaseIndex == 5) ||
                        (currentPhaseIndex == 2) ||
                        (currentPhaseIndex == 12))
                    {
                        if(currentPhaseIndex == 5)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if(currentPhaseIndex == 2)
                        {    // thru phase
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if(currentPhaseIndex == 12) // right phase
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        return retLaneGroup;
                    }
                    else if((currentPhaseIndex == 7) ||
                        (currentPhaseIndex == 4) ||
                        (currentPhaseIndex == 14))
                    {
                        if(currentPhaseIndex == 7)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if(currentPhaseIndex == 4) 
                        {    // thru phase
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if(currentPhaseIndex == 14) // right phase
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        return retLaneGroup;
                    }

                    if (flagPhaseSettings)
                    {
                        if (currentPhaseIndex == 2)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else if ((currentPhaseIndex == 1) ||
                        (currentPhaseIndex == 3) ||
                        (currentPhaseIndex == 5) ||
                        (currentPhaseIndex == 7)) // phase second left or second right
                        {
                            retLaneGroup = null;
                        }
                        else if(currentPhaseIndex == 12)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }else if(currentPhaseIndex == 14)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }else if(currentPhaseIndex == 16)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }else if(currentPhaseIndex == 18)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                    else // not flagPhaseSettings
                    {
                        if (currentPhaseIndex == 5)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == 7)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == 1)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == 3)
                        {
                            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else if ((currentPhaseIndex == 2) ||
                        (currentPhaseIndex == 4) ||
                        (currentPhaseIndex == 6) ||
                        (currentPhaseIndex == 8)) // phase second left or second right
                        {
                            retLaneGroup = null;
                        }
                        else if (currentPhaseIndex == 12)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 18)
                        {
                            retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                }
                else // current approach is not terminating
                {
                    // On a non-terminating approach each phase maps to one slot: the left phase to
                    // the left group of the approach owning its thru partner, the thru phase to
                    // its thru group and the right phase to its right group. For example, phase 7
                    // returns the left group of the approach holding phase 4.
                    if (currentPhaseIndex == 5) // mirror - opposing side of current approach
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }else if(currentPhaseIndex == 2)
                    {
                        // The thru phase reads only the thru slot, which matches the single-slot
                        // check in DoesCurrentLaneGroupExist.
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                    } else if(currentPhaseIndex == 12)
                    {
                        // Right phase 12 belongs to the same approach as thru phase 2. Any index
                        // not listed in this chain leaves the result null.
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }else if(currentPhaseIndex == 7) // mirror - opposing side of current approach
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }else if(currentPhaseIndex == 4)
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }else if(currentPhaseIndex == 14)
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }else if(currentPhaseIndex == 1)  // mirror - opposing side of current approach
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }else if(currentPhaseIndex == 6)
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }else if(currentPhaseIndex == 16)
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                    } else if(currentPhaseIndex == 3) // mirror - opposing side of current approach
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }else if(currentPhaseIndex == 8)
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                    } else if(currentPhaseIndex == 18)
                    {
                        retLaneGroup = HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }
                }
            }

            return retLaneGroup;
        }

        /// <summary>
        /// Retrns true if national system of measurement is metric, otherwise false.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        public static bool IsMetric(TSSignal currentNode)
        {
            // A null node, or a node without a network, reports false, so the node is treated as
            // not metric in those cases.
            bool retFlag = false;
            if(currentNode == null)
            {
                return false;
            }
            // GetNodeNet is called again for the flag below; the null test here keeps that second
            // call from being dereferenced when no network exists.
            if(currentNode.GetNodeNet() == null)
            {
                return false;
            }
            // The unit choice is taken from the network's mIsMetric flag, not from any setting on
            // the node itself.
            if(currentNode.GetNodeNet().mIsMetric)
            {
                retFlag = true;
            }
            return retFlag;
        }

        /// <summary>
        /// Given the current index, the corresponding local index
        /// is returned i.e. SB Left --> current index = 5
        /// local index is 2.
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        public static int LookupLocalApproachIndex(int currentIndex)
        {
            // Groups each local approach's left, thru and right phase: 5, 2 and 12 go to the
            // approach holding phase 2; 7, 4 and 14 to phase 4; 1, 6 and 16 to phase 6; 3, 8 and
            // 18 to phase 8.
            int localApproachIndex = 0;
            // These triples match GetCorrespondingLeft for the left phase and thru + 10 for the
            // right phase.
            if((currentIndex == 5) ||
                (currentIndex == 2) ||
                (currentIndex == 12))
            {
                localApproachIndex = HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2;
            }else if((currentIndex == 7) ||
                (currentIndex == 4) ||
                (currentIndex == 14))
            {
                localApproachIndex = HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4;
            }else if((currentIndex == 1) ||
                (currentIndex == 6) ||
                (currentIndex == 16))
            {
                localApproachIndex = HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6;
            }else if((currentIndex == 3) ||
                (currentIndex == 8) ||
                (currentIndex == 18))
            {
                localApproachIndex = HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8;
            }else // not assigned defaul
            {
                // Any other value, including 0, 9 to 11 and 13, gets HCM6th_NOT_DEFINED.
                localApproachIndex = HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED;
            }

            return localApproachIndex;
        }

        /// <summary>
        /// Returns the current node approach index based on the current phase
        /// which is comming from LookupLocalApproachIndex.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentPhaseIndex"></param>
        /// <returns></returns>
        public static int LookupCurrentNodeApproachID(TSSignal currentNode, int currentPhaseIndex)
        {
            // The result is an index into currentNode.mApproachs (1 to 9). It is
            // HCM6th_NOT_DEFINED for a null node, an empty local slot, or when no node approach
            // matches.
            int returnApproachIndex = HCM6thSignalSupportUnit.HCM6th_NOT_DEFINED;
            int retIndex = 0;

            if (currentNode == null)
            {
                return returnApproachIndex;
            }

            // Converts the phase to a local slot; for example, phase 14 gives the slot of the
            // approach holding phase 4.
            retIndex =  LookupLocalApproachIndex(currentPhaseIndex);

            // An empty local slot means no approach serves this phase's triple, so there is
            // nothing to search for.
            if(HCM6thSignalSupportUnit.HCM6th_localApproaches[retIndex] == null)
            {
                return returnApproachIndex;
            }

            // Node approaches are scanned in index order, and the first match is returned.
            for (int x = 1; x <= 9; x++)
            {
                if (currentNode.mApproachs[x] != null)
                {
                    // Matches by source node, destination node and approach id, so an equal copy
                    // matches as well as the same instance.
                    if (AreApproachesEqual(currentNode.mApproachs[x], HCM6thSignalSupportUnit.HCM6th_localApproaches[retIndex]))
                    {
                        returnApproachIndex = x;
                        return returnApproachIndex;
                    }
                }
            }

            return returnApproachIndex;
        }

        /// <summary>
        /// Assigns current lane group's leftPhase, leftPermPhase and thruPhase
        /// based on the input local approach index, current node doesn't have
        /// to be split on all sides. 
        /// 
        /// </summary>
        /// <param name="LeftPerm"></param>
        /// <param name="LeftProt"></param>
        /// <param name="ThruProt"></param>
        /// <param name="localApproachIndex"></param>
        public static void AssignPhases(ref int LeftPerm, ref int LeftProt, ref int ThruProt, int localApproachIndex)
        {
            // Reads only the first column of mControlPhaseIds. A null slot leaves the
            // corresponding ref values as the caller passed them, so callers preset them;
            // IsLocalApproachSplitByDefinition starts all three at 0.
            if (HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[localApproachIndex] != null)
            {
                // Row 0 of the left lane group goes to LeftProt. This is the same row
                // DoesPhaseExistOnCurrentLaneGroup searches.
                LeftProt = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
                // Row 1 of the left lane group goes to LeftPerm; a value of 0 there is read as no
                // permitted left phase.
                LeftPerm = HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[1, 0];
            }
            // The thru lane group contributes only its row-0 phase. Its row 1 is not read.
            if (HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[localApproachIndex] != null)
            {
                ThruProt = HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
            }
        }

        /// <summary>
        /// Is local approach denoted by local approach index split
        /// also on the opposite side.
        /// </summary>
        /// <param name="localApproachIndex"></param>
        /// <returns></returns>
        public static bool IsLocalApproachSplit(int localApproachIndex)
        {
            // An empty local slot is never split.
            if(HCM6thSignalSupportUnit.HCM6th_localApproaches[localApproachIndex] == null)
            {
                return false;
            }
            // The approach itself is tested first; the opposite approach is tested only when the
            // approach itself is not split.
            if (IsLocalApproachSplitByDefinition(localApproachIndex)) // split AND no thru
            {
                return true;
            }
            // Opposite slots pair 1 with 3 and 2 with 4.
            int correspondingOppositeLocalApproachIndex = GetCorrespondingOppositeLocalApproachIndex(localApproachIndex);
            // A missing opposite approach counts as split, so any existing approach whose opposite
            // slot is empty returns true.
            if(HCM6thSignalSupportUnit.HCM6th_localApproaches[correspondingOppositeLocalApproachIndex] == null)
            {
                // in case of missing opposite approach, send the lane group to the corresponding left phase.
                return true;  // if no opposite approach, OK to assume as New Assignment
            }
            // Otherwise the answer is the opposite approach's own test. For example, slot 2 is
            // split if slot 4's left and thru groups share one non-zero protected phase and its
            // left group has no permitted phase.
            if(IsLocalApproachSplitByDefinition(correspondingOppositeLocalApproachIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the corresponding index of the local approach. i.e. NB index is 1, result is 3.
        /// </summary>
        /// <param name="localApproachIndex"></param>
        /// <returns></returns>
        public static int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
        {
            // Traced: 1 gives 3, 2 gives 4 % 4 = 0 which becomes 4, 3 gives 5 % 4 = 1, and 4 gives
            // 6 % 4 = 2. Inputs are expected to be local slot numbers 1 to 4.
            int retIndex = (localApproachIndex + 2) % 4;
            if(retIndex == 0)  // i.e. 2 --> (2 + 2) % 4 = 0, should be 4
            {
                retIndex = 4;
            }
            return retIndex;
        }
        #endregion

        #region private functions


        /// <summary>
        /// Assigns current lane group's leftPhase, leftPermPhase and thruPhase
        /// based on the input local approach index, current node doesn't have
        /// to be split on all sides. Lane group's associated phase indices are
        /// temporarily saved into leftPermPhase, leftProtPhase and thruPhase.
        /// Then the function compares leftProtPhase and thruPhase, if they're
        /// the same (which indicates approach not being split) and leftPermPhase
        /// and thruPhase are valid (not invalide) then the function returns true.
        /// 
        /// It's defined as (if (false == PermPhas && 0 == LeftPhas && 0 == ThruPhas) then NA) in the Fortran file.
        /// Meaning that for NEMA lane group's leftPhase must be 0 (invalid),
        /// thruPhase can't be 0 (invalid), and thruPhase and leftProtPhase
        /// can't be equal at the same time.
        /// 
        /// </summary>
        /// <param name="localApproachIndex">Index to specific approach</param>
        /// <returns> True if approach is split, otherwise false </returns>
        private static bool IsLocalApproachSplitByDefinition(int localAppraochIndex) // if (false == PermPhas && 0 == LeftPhas && 0 == ThruPhas) then NA
        {
            // All three phases start at 0 so that a missing left or thru lane group leaves 0,
            // which then fails the non-zero tests below.
            bool retFlag = false;
            int leftPerm = 0;
            int leftProt = 0;
            int thruProt = 0;

            // Fills the three phases from the local slot's left and thru lane groups.
            AssignPhases(ref leftPerm, ref leftProt, ref thruProt, localAppraochIndex);

            // True only when the left and thru groups share the same non-zero protected phase and
            // the left group has no permitted phase. Left [0,0] = 4, [1,0] = 0 with thru [0,0] = 4
            // gives true; a thru phase of 8 gives false; a permitted left of 3 also gives false.
            if ((leftProt == thruProt) && (leftPerm == 0) && (leftProt != 0) && (thruProt != 0)) // if (leftProtPhase and thruPhase are the same ) and (leftPermPhase not valid) and (leftProtPhase and thruProtPhase are valid)
            {
                retFlag = true;
            }
            return retFlag;
        }

        /// <summary>
        /// Checks if either left or thru lane group, which are associated with
        /// passed in phase exist on the given approach.
        /// 
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentApproach"></param>
        /// <param name="phaseLookingFor"></param>
        /// <returns></returns>
        private static bool DoesPhaseLookingForExistOnThisApproach(TSSignal currentNode, TCApproach currentApproach,
            int phaseLookingFor)  // checks for left and thru only
        {
            // Returns false for a null approach. Because of the && order, the node's turn-type
            // lookup runs only for lane groups that already carry the phase.
            DirectionEnum localDirecEnum = DirectionEnum.LN_NONE;
            if (currentApproach == null)
            {
                return false;
            }

            // Scans every direction slot from LN_LEFT_TURN_2 through LN_RIGHT_TURN_2, not just
            // left and thru. The first slot that qualifies returns true.
            for (localDirecEnum = DirectionEnum.LN_LEFT_TURN_2;     // check if lane group is valid, and the phase exist on the lane group
                 localDirecEnum <= DirectionEnum.LN_RIGHT_TURN_2;   // check if approach has left or thru lane
                 localDirecEnum++)
            {
                // A slot qualifies when it exists, holds the phase in row 0 of its control phases,
                // and its turn type is none of R_PERM_OVER_TURN_TYPE, R_PROT_OVER_TURN_TYPE or
                // R_OVER_TURN_TYPE. Lane groups with those turn types never tie an approach to a
                // phase.
                if (currentApproach.lngrps[(int)localDirecEnum] != null &&
                   DoesPhaseExistOnCurrentLaneGroup(phaseLookingFor, currentApproach.lngrps[(int)localDirecEnum]) &&
                   currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, localDirecEnum) != SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE &&   // make sure approach is not over prot
                   currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, localDirecEnum) != SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE &&
                   currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, localDirecEnum) != SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns Synchro's TCApproach structure given phase index
        /// i.e. phaseLookingFor 2 (for NB light) returns Synchro's NB TCApproach
        /// structure.
        /// 
        /// </summary>
        /// <param name="phaseLookingFor"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static TCApproach GetApproachWithCurrentPhase(int phaseLookingFor, TSSignal currentNode)
        {
            // A null node gives null.
            TCApproach currentApproach = null;

            if (currentNode == null)
            {
                return currentApproach;
            }

            // Returns the first node approach, in index order 1 to 9, that carries the phase.
            // Identification calls this only after HowManyApproachesDoesCurrentPhaseOccurOn found
            // exactly one, so there the first match is also the only one.
            for (int x = 1; x <= 9; x++)
            {
                if (currentNode.mApproachs[x] != null)
                {
                    // Uses the same qualification rules as the counting method, so the count and
                    // this lookup agree on which approach carries the phase.
                    if (DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[x], phaseLookingFor))
                    {
                        currentApproach = currentNode.mApproachs[x];
                        return currentApproach;
                    }
                }
            }

            return currentApproach;
        }

        /// <summary>
        /// Returns true if given phase exist on left or thru lane group.
        /// </summary>
        /// <param name="phaseLookingFor"></param>
        /// <param name="currentLaneGroup"></param>
        /// <returns></returns>
        private static bool DoesPhaseExistOnCurrentLaneGroup(int phaseLookingFor, TCLaneGroup currentLaneGroup) // checks if phase looking for exist on lane group
        {
            // A null lane group carries no phase.
            if(currentLaneGroup == null)
            {
                return false;
            }
            // Only row 0, columns 0 to 3, of mControlPhaseIds is searched. Row 1, which
            // AssignPhases reads as the permitted left phase, is not, so a phase present only in
            // row 1 does not count.
            for(int x = 0; x <= 3; x++)
            {
                // Phase numbers are compared as stored, so phase 0 matches any empty entry if 0 is
                // ever passed in.
                if(currentLaneGroup.laneGroupScenario.mControlPhaseIds[0, x] == phaseLookingFor) // look for phase on left lane group (or thru)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns number of approaches on which the input parameter phaseLookedFor occurs.
        /// </summary>
        /// <param name="phaseLookedFor"></param>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static int HowManyApproachesDoesCurrentPhaseOccurOn(int phaseLookedFor, TSSignal currentNode)  // NEMA/non nema logic
        {
            // Counts approaches that carry the phase, using the same rules as
            // GetApproachWithCurrentPhase. A result of 0 triggers the left-phase fallback in the
            // caller, 1 assigns the slot, and more than 1 gives the Non-NEMA message.
            int numberOfApproaches = 0;
            for(int x = 1; x <= 9; x++)
            {
                // Missing approach entries in the 1 to 9 range are skipped.
                if (currentNode.mApproachs[x] != null)
                {
                    if (DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[x], phaseLookedFor))
                    {
                        numberOfApproaches++;
                    }
                }
            }
            return numberOfApproaches;
        }

        /// <summary>
        /// Get actuated coordination parameters.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static string GetActCoordParameters(TSSignal currentNode, T_HCM6th_SIGNAL_IN parameters)
        {
            // Always returned empty; this step cannot fail the chain in ReadSynchroInput.
            string retStr = string.Empty;

            // Defaults are written first: not coordinated, cycle 0 and both reference phases -1.
            // They remain for every control type other than the actuated-coordinated one.
            parameters.IsActCoord = 0;
            parameters.ActCoordCycleLength = 0;
            parameters.RefPhase[0] = -1;
            parameters.RefPhase[1] = -1;

            // Only ACT_COORDINATED_CONTROLLER_TYPE fills the coordination fields.
            if(currentNode.GetControlType() == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                parameters.IsActCoord = 1;
                // The time plan's cycle is divided by 10 and rounded half away from zero. For
                // example, 905 gives 90.5 and then 91, while 904 gives 90.4 and then 90.
                parameters.ActCoordCycleLength = (int)Math.Round(currentNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);
                // Ring reference phases come from entries 1 and 2 of mRingsRefPhaseIds and go to
                // RefPhase slots 0 and 1. Entry 0 is not read.
                parameters.RefPhase[0] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[1];
                parameters.RefPhase[1] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[2];
            }

            return retStr;
        }
        #endregion
    }
}
