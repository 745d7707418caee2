/*
 * Maps a signalized node onto a four-slot NEMA layout for HCM 7th Edition signal analysis, and
 * gathers the analysis inputs. IdentifyApproachesAndLaneGroupsAtCurrentIntersection fills shared
 * static arrays in HCM7thSignalSupportUnit. It puts one approach in each of slots 1 to 4, keyed by
 * through phases 2, 4, 6 and 8, and gives each approach a left, a thru and a right lane group. The
 * lookup methods translate between phase ids, slots, lane groups and the node's own approach
 * entries by reading those arrays. They therefore give stale or empty answers unless that method
 * has already run for the same node. ReadSynchroInput separately chains the input readers into one
 * parameter object and stops at the first error text.
 */
using System;
using SynchroStudio.Models.V12.Core;
using SynNodeSUnit;
using HCM7th;
using System.Windows;
using HCM7thSignalSupport_ReadLanesAndVolumes;
using HCM7thSignalSupport_ReadGeneralInputs;
using HCM7thSignalSupport_ReadPhaseSettings;
using HCM7thSignalSupport_ReadTrafficCharacteristics;
using HCM7thSignalSupport_ReadApproachCharacteristics;
using HCM7thSignalSupport_ReadCalibrationParameters;
using HCM7thSignalSupport;

namespace HCM7thSignalSupport_ParseData
{
    /// <summary>
    /// Static helpers only. The state they share lives in HCM7thSignalSupportUnit's slot arrays, so
    /// work on one node must finish reading those arrays before another node's layout is built into
    /// them.
    /// </summary>
    public class SignalHCM7thSupportParseData
    {
        /// <summary>
        /// Every member is static, so an instance created here carries no data.
        /// </summary>
        public SignalHCM7thSupportParseData()
        {
        }

        /// <summary>
        /// Fills parameters from the node by running the readers in a fixed order: lanes and
        /// volumes, general inputs, phase settings, traffic characteristics, approach
        /// characteristics, calibration, and finally the actuated-coordination fields. Each reader
        /// signals success with an empty string. The first non-empty text is returned at once and
        /// the later readers never run, so parameters may be left partly filled. bShowErr reaches
        /// only the lanes-and-volumes and phase-settings readers. An empty result means every step
        /// passed.
        /// </summary>
        public static string ReadSynchroInput(TSSignal currentNode, T_HCM7th_SIGNAL_IN parameters, bool bShowErr = true)
        {
            // Only string.Empty counts as success in the checks below. A reader returning null
            // would therefore stop the chain as an error, because null differs from the empty
            // string.
            string OutMessage = string.Empty;
            //get inputs
            OutMessage = SignalHCM7thSupportLanesAndVolumes.GetLanesAndVolumes(currentNode, bShowErr, ref parameters);
            if (OutMessage != string.Empty)
            {
                return OutMessage;
            }

            // General inputs take no bShowErr argument, so this step cannot be silenced or made
            // verbose by the caller.
            OutMessage = SignalHCM7thSupportGeneralInputs.GetGeneralInputs(currentNode, ref parameters);
            if (OutMessage != string.Empty)
            {
                return OutMessage;
            }
            // Phase settings take bShowErr as the third argument, after parameters, unlike the
            // lanes reader where it comes second.
            OutMessage = SignalHCM7thSupportPhaseSettings.GetPhaseSettings(currentNode, ref parameters, bShowErr);
            if (OutMessage != string.Empty)
            {
                return OutMessage;
            }
            // Traffic characteristics, approach characteristics and calibration follow, each with
            // the same stop-on-first-message rule.
            OutMessage = SignalHCM7thSupportTrafficCharacteristics.GetTrafficCharacteristics(currentNode, ref parameters);
            if (OutMessage != string.Empty)
            {
                return OutMessage;
            }
            OutMessage = SignalHCM7thSupportApproachCharacteristics.GetApproachCharacteristics(currentNode, ref parameters);
            if (OutMessage != string.Empty)
            {
                return OutMessage;
            }
            OutMessage = SignalHCM7thSupportCalibrationParameters.GetCalibrationParameters(currentNode, ref parameters);
            if (OutMessage != string.Empty)
            {
                return OutMessage;
            }

            // This last step always returns an empty string, so reaching it means the whole chain
            // succeeded and the empty result is passed straight back.
            OutMessage = GetActCoordParameters(currentNode, parameters);
            return OutMessage;
        }


        /// <summary>
        /// Builds the slot layout in two passes. First, slot k (1 to 4) takes the single approach
        /// whose lane groups carry through phase 2k. If none carries it, the slot takes the
        /// approach carrying the paired left phase from GetCorrespondingLeft. A phase found on two
        /// or more approaches, or a slot count that differs from the number of approaches with
        /// lanes, yields the Non-NEMA message. Second, each filled slot's active lane groups are
        /// sorted into left, thru and right slots. Returns empty on success, otherwise the message.
        /// </summary>
        public static string IdentifyApproachesAndLaneGroupsAtCurrentIntersection(TSSignal currentNode)
        {
            string OutMessage = string.Empty;
            int movementCounter = 0;
            int numberOfApproaches = 0;
            // Placeholder value; each lane-group loop below sets direction before reading it.
            GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_NONE;

            //Reset HCM7th_localApproaches
            for (int k = 1; k <= 4; k++)
                HCM7thSignalSupportUnit.HCM7th_localApproaches[k] = null;

            // Slot k is keyed by through phase k*2: slot 1 by phase 2, slot 2 by 4, slot 3 by 6
            // and slot 4 by 8.
            for (int HCM7th_localIdx = 1; HCM7th_localIdx <= 4; HCM7th_localIdx++)
            {
                // Lane groups whose turn type is one of the right-turn overlap types are ignored
                // by this count, so an approach that shows the phase only through an overlap is
                // not counted.
                movementCounter = HowManyApproachesDoesCurrentPhaseOccurOn((HCM7th_localIdx * 2), currentNode);
                // A through phase on two or more approaches cannot map to one slot, so the method
                // returns here. Slots filled on earlier passes keep their approaches, and the
                // lane-group arrays still hold whatever they held before this call.
                if (movementCounter > 1)
                {
                    OutMessage = "HCM 7th Edition methodology does not support Non-NEMA phasing.";
                    return OutMessage;
                }
                if (movementCounter == 1)
                {
                    // Exactly one approach carries the phase, so the first match in entry order is
                    // that approach.
                    HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7th_localIdx] = GetApproachWithCurrentPhase((HCM7th_localIdx * 2), currentNode);
                }
                else //check also for the left phase on the approach
                {
                    // No approach carries the through phase, for example when an approach runs on
                    // its left phase alone. The left phase is looked for instead: slot 3 (phase 6)
                    // looks for (6+3)%8 = 1, and slot 1 (phase 2) looks for 5.
                    movementCounter = HowManyApproachesDoesCurrentPhaseOccurOn(GetCorrespondingLeft(HCM7th_localIdx * 2), currentNode);
                    if (movementCounter != 0)
                    {
                        if (movementCounter == 1)
                        {
                            HCM7thSignalSupportUnit.HCM7th_localApproaches[HCM7th_localIdx] = GetApproachWithCurrentPhase(GetCorrespondingLeft(HCM7th_localIdx * 2), currentNode);
                        }
                        else if (movementCounter >= 2)
                        {
                            // The left phase on two or more approaches is rejected with the same
                            // message. A count of zero simply leaves the slot empty.
                            OutMessage = "HCM 7th Edition methodology does not support Non-NEMA phasing.";
                            return OutMessage;
                        }
                    }
                }
            }
            // Counts the filled slots so the total can be compared with the node's approaches that
            // have lanes.
            movementCounter = 0;

            for (int loc_Idx = 1; loc_Idx <= 4; loc_Idx++)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[loc_Idx] != null)
                {
                    movementCounter++;
                }
            }
            numberOfApproaches = 0;
            // Only entries 1 to 9 with at least one lane count. For example, a three-leg node with
            // three filled slots passes, but if one laned approach carries none of the eight
            // looked-for phases, a slot is missing and the counts differ.
            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && currentNode.mApproachs[k].GetNumberOfLanes() > 0)
                {
                    numberOfApproaches++;
                }
            }
            // Unequal counts mean that some laned approach found no slot, or that a slot holds an
            // approach without lanes. Either way the layout is rejected before any lane group is
            // sorted.
            if (movementCounter != numberOfApproaches)
            {
                OutMessage = "HCM 7th Edition methodology does not support Non-NEMA phasing.";
                return OutMessage;
            }


            // Second pass: every index clears its three lane-group slots, and only filled approach
            // slots get them refilled.
            for (int localApproachIndex = 1; localApproachIndex <= 4; localApproachIndex++)
            {
                // The clearing runs for every index, so an empty approach slot ends with null
                // left, thru and right entries. The lookups treat those nulls as "no lane group".
                HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] = null;
                HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] = null;
                HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] = null;
                if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex] != null) //if there is an HCM approach append all the lanegroups
                {
                    // Counts active lane groups. A group is active when it exists and has volume
                    // above zero, more than zero lanes, or mIsSharedBySettings set. That count, 1,
                    // 2 or 3, selects which sorting rule below applies.
                    movementCounter = 0;
                    direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
                    // Walks the direction enum numerically from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2,
                    // casting each value to a byte to index lngrps.
                    for (direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; direction <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2; direction = direction + 1)
                    {
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction] != null)
                        {
                            // The same three-way activity test recurs in every branch below; a
                            // group failing it is skipped even when it is non-null.
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction].mIsSharedBySettings)
                            {
                                movementCounter = movementCounter + 1;
                            }
                        }
                    }
                    // Three active groups are assigned in enum order regardless of their own
                    // directions: the first found goes to left, the second to thru and the third
                    // to right.
                    if (movementCounter == 3)
                    {
                        direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
                        for (direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; direction <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2; direction = direction + 1)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction] != null && (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction].mIsSharedBySettings))
                            {
                                // The left slot was just cleared, so the first active group always
                                // lands here, and the next two fill thru and then right.
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] == null)
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] == null)
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction];
                                }
                                else
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(byte)direction];
                                }
                            }
                        }

                    }
                    else if (movementCounter == 2)
                    {
                        // Two active groups are sorted by direction. Thru goes to the thru slot
                        // and the _2 turns go to their own side. A plain LN_LEFT_TURN or
                        // LN_RIGHT_TURN takes its side slot if it is still empty, and otherwise
                        // moves into thru. For example, active LN_LEFT_TURN_2 and LN_LEFT_TURN
                        // give left = LN_LEFT_TURN_2 and thru = LN_LEFT_TURN.
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU];
                            }



                        }
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }
                        // Checked after LN_LEFT_TURN_2, so this group moves into the thru slot
                        // only when LN_LEFT_TURN_2 already took the left slot.
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] == null)
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN];
                                }
                                else
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN];
                                }
                            }
                        }
                        // LN_RIGHT_TURN_2 is checked before LN_RIGHT_TURN, mirroring the left
                        // side, so the plain right turn is the one that can move into thru.
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings)
                            {
                                // If only the two right-turn groups are active, this produces
                                // right = LN_RIGHT_TURN_2 and thru = LN_RIGHT_TURN, with left left
                                // null.
                                if (HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] == null)
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN];
                                }
                                else
                                {
                                    HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN];
                                }
                            }
                        }


                    }
                    else if (movementCounter == 1)
                    {
                        // One active group maps straight to its own side, so exactly one of the
                        // three slots is filled and the other two stay null.
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2];
                            }
                        }
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN];
                            }
                        }
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU];
                            }
                        }
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN];
                            }
                        }
                        if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2] != null)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].mLaneGroupLanesNumber > 0 || HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].mIsSharedBySettings)
                            {
                                HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[localApproachIndex] = HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2];
                            }
                        }

                    }
                    else if (movementCounter != 0) //what if there are more than 3 LGs - error message
                    {
                        // More than three active groups sets the message but does not stop the
                        // loop. This approach's three slots stay null, the remaining slots are
                        // still sorted, and the message is returned at the end.
                        if (movementCounter < 0 || movementCounter > 3)
                        {
                            OutMessage = "HCM 7th Edition methodology does not support the number of movements on approach.";
                        }
                    }
                }

            }
            // Empty unless the movement-count check above set its message.
            return OutMessage;
        }

        /// <summary>
        /// Turns a lane group back into the phase-style number of the slot holding it. Left in slot
        /// k gives the left phase paired with 2k, thru in slot k gives 2k, and right in slot k
        /// gives 2k+10. Matching uses AreLaneGroupsEqual, which compares fields rather than
        /// references. Returns HCM7th_NOT_DEFINED for a null node or for a group found in no slot.
        /// Reads the arrays filled by IdentifyApproachesAndLaneGroupsAtCurrentIntersection.
        /// </summary>
        public static int GetCurrentLocalIndex(TSSignal currentNode, TCLaneGroup currentLaneGroup)
        {
            int currentIndex = HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
            if (currentNode == null)
            {
                return currentIndex;
            }
            // Slots are searched 1 to 4, and within each slot left, then thru, then right; the
            // first match returns.
            for (int k = 1; k <= 4; k++)
            {
                if (AreLaneGroupsEqual(HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[k], currentLaneGroup))
                {
                    // Three-leg node with the opposite slot empty. For example, k = 3 with slot 1
                    // empty gives (3*2+3)%8 = 1, and k = 1 with slot 3 empty gives 5.
                    if (SignalHCM7thSupportGeneralInputs.IsCurrentNodeThreeLegged() && HCM7thSignalSupportUnit.HCM7th_localApproaches[GetCorrespondingOppositeLocalApproachIndex(k)] == null)
                    {
                        currentIndex = (k * 2 + 3) % 8;
                        if (currentIndex == 0)
                            currentIndex = 8;
                        return currentIndex;

                    }

                    // For example, k = 2 gives GetCorrespondingLeft(4) = (4+3)%8 = 7.
                    currentIndex = GetCorrespondingLeft(k * 2);
                    return currentIndex;
                }
                else if (AreLaneGroupsEqual(HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[k], currentLaneGroup))
                {
                    // Thru in slot k returns the through phase that keyed the slot, for example 6
                    // for slot 3.
                    currentIndex = k * 2;
                    return currentIndex;
                }
                else if (AreLaneGroupsEqual(HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[k], currentLaneGroup))
                {
                    // For example, a right group in slot 4 gives 4*2+10 = 18, and one in slot 1
                    // gives 12.
                    currentIndex = k * 2 + 10;
                    return currentIndex;
                }
            }
            return currentIndex;
        }

        /// <summary>
        /// Maps a through phase to its paired left phase by adding 3 and wrapping into 1 to 8: 2
        /// gives 5, 4 gives 7, 6 gives 9%8 = 1 and 8 gives 11%8 = 3. A remainder of 0 becomes 8, so
        /// an input of 5 gives 8.
        /// </summary>
        public static int GetCorrespondingLeft(int thruPhaseIndex)
        {
            int correspondingLeft = (thruPhaseIndex + 3) % 8;
            if (correspondingLeft == 0)
                correspondingLeft = 8;
            return correspondingLeft;
        }

        /// <summary>
        /// Identity test on three fields: source node, destination node and approach id. Two nulls
        /// count as equal and one null as unequal, so an empty slot matches only a null entry.
        /// </summary>
        public static bool AreApproachesEqual(TCApproach currentNodeApproach, TCApproach localApproach)
        {
            if (currentNodeApproach == null && localApproach == null)
            {
                return true;
            }
            else if (currentNodeApproach == null && localApproach != null || currentNodeApproach != null && localApproach == null)
            {
                return false;
            }
            else
            {
                // No other approach field is compared, so two separate objects describing the same
                // link are treated as the same approach.
                if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId && currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId && currentNodeApproach.mApproachId == localApproach.mApproachId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares node, approach, direction, destination node, destination approach, volume and
        /// lane count. Unlike AreApproachesEqual, a null on either side, even both, gives false, so
        /// callers can pass empty slots without ever getting a match.
        /// </summary>
        public static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
        {
            if (firstLaneGroup == null || secondLaneGroup == null)
                return false;

            if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
                return false;
            if (firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
                return false;
            if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
                return false;
            if (firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
                return false;
            if (firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
                return false;
            // Volume and lane count take part in the match, so a lane group whose volume or lane
            // count changed after the slots were filled no longer matches its slot entry.
            if (firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
                return false;
            if (firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
                return false;
            return true;
        }
        /// <summary>
        /// Tells whether the slot layout has a lane group for a phase id: the left ids PHASE1ID, 3,
        /// 5 and 7; the through ids PHASE2ID, 4, 6 and 8; or the right ids PHASE12ID, 14, 16 and
        /// 18. On a three-leg node whose approach for the phase is terminating, flagPhaseSettings
        /// decides whether the through id or the paired left id owns that approach. Everywhere else
        /// each id checks one fixed slot. Unrecognized ids give false.
        /// </summary>
        public static bool DoesCurrentLaneGroupExist(int currentPhaseIndex, bool flagPhaseSettings)
        {
            bool laneGroupExist = false;
            if (SignalHCM7thSupportGeneralInputs.IsCurrentNodeThreeLegged())
            {
                // The left, through and right ids of one approach share a slot; for example,
                // PHASE5ID, PHASE2ID and PHASE12ID all point to the slot of phase 2.
                int localApproachIndex = LookupLocalApproachIndex(currentPhaseIndex);
                if (SignalHCM7thSupportGeneralInputs.IsCurrentApproachTerminating(localApproachIndex))
                {
                    // When the unit's own test finds a through movement on the terminating
                    // approach, any phase id on it counts as present and the flag is not
                    // consulted.
                    if(HCM7thSignalSupport_ParseDataUnit.CurrentApproachIsTerminatingWithThru(currentPhaseIndex))
                    {
                        return true;
                    }
                    // With settings, the through id owns the approach and exists if the slot has a
                    // left or a thru group. Left ids return false, and right ids match no branch,
                    // so they also return false.
                    if (flagPhaseSettings)
                    {
                        //check with settings
                        if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID)
                        {
                            // For PHASE2ID the slot is HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2;
                            // either of its two groups is enough.
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
                        {
                            laneGroupExist = false;
                        }
                        return laneGroupExist;
                    }
                    else
                    {
                        //check without settings
                        if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
                        {
                            // Without settings the roles swap. Through ids return false, and each
                            // left id owns the approach holding its paired through phase.
                            laneGroupExist = false;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID)
                        {
                            // PHASE5ID checks the slot of phase 2, PHASE7ID the slot of 4,
                            // PHASE1ID the slot of 6 and PHASE3ID the slot of 8, accepting a left
                            // or a thru group.
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
                        {
                            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null || HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                laneGroupExist = true;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
                        {
                            // Right ids are decided by the unit's separate check, not by reading
                            // the right slot here.
                            laneGroupExist = HCM7thSignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(currentPhaseIndex);
                        }
                        return laneGroupExist;
                    }
                }
            }
            // Normal case: a node that is not three-leg, or an approach that is not terminating.
            // Each left id checks only the left slot of its paired approach, for example PHASE1ID
            // the slot of phase 6 and PHASE5ID the slot of phase 2. Each through id checks only
            // the thru slot of its own approach.
            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
            {
                if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    laneGroupExist = true;
            }
            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
            {
                // Right ids again defer to CheckIfRightLaneGroupExist, so their existence does not
                // depend on the right slot being set.
                laneGroupExist = HCM7thSignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(currentPhaseIndex);
            }
            return laneGroupExist;
        }
        /// <summary>
        /// Returns the lane group driven by a phase id, or null. It first requires
        /// DoesCurrentLaneGroupExist to return true, and then reads the slot arrays. On a three-leg
        /// node with a terminating approach, the left slot serves both the left and the through id
        /// of that approach, and the right slot serves the right id. Elsewhere left ids read the
        /// left slot of the paired approach, through ids read thru slots and right ids read right
        /// slots.
        /// </summary>
        public static TCLaneGroup GetCurrentLaneGroup(int currentPhaseIndex, bool flagPhaseSettings)
        {
            TCLaneGroup currentLaneGroup = null;
            // A false existence check returns null without touching the arrays, whatever the slots
            // hold.
            if (DoesCurrentLaneGroupExist(currentPhaseIndex, flagPhaseSettings))
            {
                if (SignalHCM7thSupportGeneralInputs.IsCurrentNodeThreeLegged())
                {
                    int localApproachIndex = LookupLocalApproachIndex(currentPhaseIndex);
                    if (SignalHCM7thSupportGeneralInputs.IsCurrentApproachTerminating(localApproachIndex))
                    {
                        // Approach of phase 6: PHASE1ID and PHASE6ID both return the left slot and
                        // PHASE16ID returns the right slot. The thru slot is never read in this
                        // group.
                        if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID)
                        {
                            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            return currentLaneGroup;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
                        {
                            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            return currentLaneGroup;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID)
                        {
                            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            return currentLaneGroup;
                        }
                        else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID)
                        {
                            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            return currentLaneGroup;
                        }
                        // Ids outside the four groups above continue here. With settings, a
                        // through id takes the left slot, or the thru slot when left is empty.
                        // Left ids give null, and right ids read their right slot.
                        if (flagPhaseSettings)
                        {
                            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
                            {
                                currentLaneGroup = null;
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            return currentLaneGroup;
                        }
                        else
                        {
                            // Without settings the roles swap. A left id takes its paired
                            // approach's left slot, or the thru slot when left is empty, and
                            // through ids give null.
                            if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
                            {
                                if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID || currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
                            {
                                currentLaneGroup = null;
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
                            {
                                currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            return currentLaneGroup;
                        }
                    }
                }
                // Normal case, matching the last part of DoesCurrentLaneGroupExist: left ids read
                // left slots of the paired approach and through ids read thru slots of their own.
                if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID)
                {
                    if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                    }
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID)
                {
                    // Right ids read the right slot directly, even though their existence was
                    // decided by the unit's separate check, so the result can still be null.
                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID)
                {
                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID)
                {
                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
                else if (currentPhaseIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
                {
                    currentLaneGroup = HCM7thSignalSupportUnit.HCM7th_localRightLaneGroup[HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
            }
            return currentLaneGroup;
        }
        /// <summary>
        /// Reports the unit system of the network that owns the node. A null node, or a node with
        /// no network, counts as not metric.
        /// </summary>
        public static bool IsMetric(TSSignal currentNode)
        {
            bool isMetric = false;
            if (currentNode == null)
            {
                return false;
            }
            if (currentNode.GetNodeNet() == null)
            {
                return false;
            }
            if (currentNode.GetNodeNet().mIsMetric)
            {
                isMetric = true;
            }
            return isMetric;
        }

        /// <summary>
        /// Maps a phase id to the slot of its approach. The left, through and right ids of one
        /// approach share a slot; for example, PHASE1ID, PHASE6ID and PHASE16ID all give the slot
        /// of phase 6. Any other value gives HCM7th_NOT_DEFINED.
        /// </summary>
        public static int LookupLocalApproachIndex(int currentIndex)
        {
            // Every branch below overwrites this value, so the 0 is never returned.
            int localApproachIndex = 0;
            if (currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE5ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE2ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE12ID)
            {
                localApproachIndex = HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2;
            }
            else if (currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE7ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE4ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE14ID)
            {
                localApproachIndex = HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4;
            }
            else if (currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE1ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE6ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE16ID)
            {
                localApproachIndex = HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6;
            }
            else if (currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE3ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE8ID || currentIndex == HCM7thSignalSupportUnit.HCM7th_PHASE18ID)
            {
                localApproachIndex = HCM7thSignalSupportUnit.HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8;
            }
            else
            {
                localApproachIndex = HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
            }
            return localApproachIndex;
        }

        /// <summary>
        /// Finds which of the node's approach entries 1 to 9 is the approach stored in the slot for
        /// this phase id. Returns HCM7th_NOT_DEFINED when the node is null, when the slot is empty,
        /// or when no entry matches on source node, destination node and approach id.
        /// </summary>
        public static int LookupCurrentNodeApproachID(TSSignal currentNode, int currentPhaseIndex)
        {
            int currentNodeApproachIndex = HCM7thSignalSupportUnit.HCM7th_NOT_DEFINED;
            int localApproachIndex = 0;
            if (currentNode == null)
            {
                return currentNodeApproachIndex;
            }
            localApproachIndex = LookupLocalApproachIndex(currentPhaseIndex);

            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex] == null)
            {
                return currentNodeApproachIndex;
            }
            // The first matching entry wins, and only indexes 1 to 9 are scanned, so a found index
            // is never 0.
            for (int HCM7th_iter = 1; HCM7th_iter <= 9; HCM7th_iter++)
            {
                if (currentNode.mApproachs[HCM7th_iter] != null && AreApproachesEqual(currentNode.mApproachs[HCM7th_iter], HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex]))
                {
                    currentNodeApproachIndex = HCM7th_iter;
                    return currentNodeApproachIndex;
                }
            }
            return currentNodeApproachIndex;
        }
        /// <summary>
        /// Copies one slot's phase ids into the ref arguments. From the left group,
        /// mControlPhaseIds[0,0] goes to the second argument and [1,0] to the first. From the thru
        /// group, [0,0] goes to the third. An argument whose group slot is empty keeps the value
        /// the caller passed in.
        /// </summary>
        public static void AssignPhases(ref int LeftPerm, ref int LeftProt, ref int ThruProt, int localApproachIndex)
        {
            if (HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex] != null)
            {
                LeftProt = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
                LeftPerm = HCM7thSignalSupportUnit.HCM7th_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[1, 0];
            }

            if (HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex] != null)
            {
                ThruProt = HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
            }
        }

        /// <summary>
        /// A slot counts as split when its own groups pass IsLocalApproachSplitByDefinition, when
        /// the opposite slot is empty, or when the opposite slot passes that test. An empty slot is
        /// never split. For example, with slot 2 filled and slot 4 empty, slot 2 is split.
        /// </summary>
        public static bool IsLocalApproachSplit(int localApproachIndex)
        {
            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[localApproachIndex] == null)
            {
                return false;
            }
            if (IsLocalApproachSplitByDefinition(localApproachIndex))
            {
                return true;
            }
            int oppositeApproachIndex = GetCorrespondingOppositeLocalApproachIndex(localApproachIndex);
            if (HCM7thSignalSupportUnit.HCM7th_localApproaches[oppositeApproachIndex] == null)
            {
                return true;
            }
            if (IsLocalApproachSplitByDefinition(oppositeApproachIndex))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the slot across the intersection by adding 2 and wrapping into 1 to 4, so 1 and 3
        /// pair up, as do 2 and 4. For example, 3 gives 5%4 = 1, and 2 gives 4%4 = 0, which is
        /// mapped to 4.
        /// </summary>
        public static int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
        {
            int correspondingOppositeLocalApproachIndex = (localApproachIndex + 2) % 4;
            if (correspondingOppositeLocalApproachIndex == 0)
                correspondingOppositeLocalApproachIndex = 4;
            return correspondingOppositeLocalApproachIndex;
        }
        /// <summary>
        /// Decides a split from phase ids alone. With the arguments in this order, leftPermPhase
        /// receives the left group's [0,0] id and leftProtPhase its [1,0] id. The slot is split
        /// when the left group's [0,0] id equals the thru group's [0,0] id, is nonzero, and the
        /// left group's [1,0] id is 0. Example: left [0,0] = 4, left [1,0] = 0 and thru [0,0] = 4
        /// is split. A missing group leaves its ids at 0, which is never split.
        /// </summary>
        private static bool IsLocalApproachSplitByDefinition(int localAppraochIndex)
        {
            bool isSplit = false;
            int leftProtPhase = 0;
            int leftPermPhase = 0;
            int thruProtPhase = 0;
            AssignPhases(ref leftProtPhase, ref leftPermPhase, ref thruProtPhase, localAppraochIndex);

            if (leftPermPhase == thruProtPhase && leftProtPhase == 0 && leftPermPhase != 0 && thruProtPhase != 0)
            {
                isSplit = true;
            }

            return isSplit;
        }

        /// <summary>
        /// True when some lane group from LN_LEFT_TURN_2 to LN_RIGHT_TURN_2 carries the phase in
        /// row 0 and its turn type is none of the three right-turn overlap types. A phase seen only
        /// on an overlap right turn therefore does not tie the approach to that phase.
        /// </summary>
        private static bool DoesPhaseLookingForExistOnThisApproach(TSSignal currentNode, TCApproach currentApproach, int phaseLookingFor)
        {
            GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_NONE;
            if (currentApproach == null)
            {
                return false;
            }
            direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
            for (direction = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2; direction <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2; direction = direction + 1)
            {
                // The turn type comes from the node, looked up by approach id and direction, not
                // from the lane group object itself.
                if (currentApproach.lngrps[(int)direction] != null && DoesPhaseExistOnCurrentLaneGroup(phaseLookingFor, currentApproach.lngrps[(short)direction]) && currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, direction) != GrapHelpUnit.SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE && currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, direction) != GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE && currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, direction) != GrapHelpUnit.SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first entry among 1 to 9 that carries the phase, or null. In this file it is
        /// called only after HowManyApproachesDoesCurrentPhaseOccurOn has counted exactly one such
        /// approach.
        /// </summary>
        private static TCApproach GetApproachWithCurrentPhase(int phaseLookingFor, TSSignal currentNode)
        {
            TCApproach approachWithCurrentPhase = null;
            if (currentNode == null)
            {
                return approachWithCurrentPhase;
            }
            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[k], phaseLookingFor))
                {
                    approachWithCurrentPhase = currentNode.mApproachs[k];
                    return approachWithCurrentPhase;
                }
            }
            return approachWithCurrentPhase;
        }
        private static bool DoesPhaseExistOnCurrentLaneGroup(int phaseLookingFor, TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
            {
                return false;
            }
            // Searches the four ids in row 0 of mControlPhaseIds. Row 1, which AssignPhases reads
            // as the left group's second id, is not searched, so a phase stored only there does
            // not count.
            for (int phaseIterator = 0; phaseIterator <= 3; phaseIterator++)
            {
                if (currentLaneGroup.laneGroupScenario.mControlPhaseIds[0, phaseIterator] == phaseLookingFor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts entries 1 to 9 that carry the phase under the same overlap-excluding rule.
        /// currentNode is dereferenced without a null check, so callers must pass a non-null node.
        /// </summary>
        private static int HowManyApproachesDoesCurrentPhaseOccurOn(int phaseLookedFor, TSSignal currentNode)
        {
            int numberOfApproachesWithCurrentPhase = 0;
            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[k], phaseLookedFor))
                {
                    ++numberOfApproachesWithCurrentPhase;
                }
            }
            return numberOfApproachesWithCurrentPhase;
        }

        /// <summary>
        /// Writes the actuated-coordinated fields of parameters. All four fields are first reset to
        /// "not coordinated" values (flag 0, cycle 0, both reference phases -1), so a node of any
        /// other control type ends with exactly those. Always returns an empty string.
        /// </summary>
        private static string GetActCoordParameters(TSSignal currentNode, T_HCM7th_SIGNAL_IN parameters)
        {
            string OutMessage = string.Empty;
            parameters.IsActCoord = 0;
            parameters.ActCoordCycleLength = 0;
            parameters.RefPhase[0] = -1;
            parameters.RefPhase[1] = -1;
            if (currentNode.GetControlType() == GrapHelpUnit.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                parameters.IsActCoord = 1;
                // The time-plan cycle is divided by ten and rounded half away from zero: 905 gives
                // 90.5 and then 91, while 904 gives 90.
                parameters.ActCoordCycleLength = (int)Math.Round(currentNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10d, MidpointRounding.AwayFromZero);
                // Reference ids come from positions 1 and 2 of mRingsRefPhaseIds, filling
                // RefPhase[0] and RefPhase[1] in that order; position 0 is not read.
                parameters.RefPhase[0] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[0 + 1];
                parameters.RefPhase[1] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[1 + 1];
            }
            return OutMessage;
        }
    }
}
