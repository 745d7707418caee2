/*
 * Static helpers for phase-id blocks, which are small int arrays where zero marks an empty slot.
 * The lane-group wrappers take one row of TCLaneGroup.mControlPhaseIds, using the
 * SIM_ProtPermPhaseType value cast to int as the row index. They pass that row to the block
 * routines, which test, compare, subtract, add, insert and remove ids. Several routines write into
 * the arrays they are given, so a caller that still needs a block afterwards must pass one it can
 * let change. Some scans stop at the first zero and so expect ids packed at the front, and
 * routines with fixed 0..3 loops need at least four slots.
 */
namespace SynchroStudioCore.Models.V10
{
    using SynchroStudioCore.Common.SupportClasses;

    public class LegacySynApproachUnitUnit
    {
        public static readonly int SIM_DOWN_STREAM = 0;
        public static readonly int SIM_UP_STREAM = 1;

        public static readonly int DEFAULT_CONFLICTING_CIRCLE_LANES = 1;
        public static readonly int DEFAULT_HCM_PLATOON_RATIO = 100;
        public static readonly int DEFAULT_UPSTREAM_FILTERING_FACTOR = 100;
        public static readonly int DEFAULT_STARTUP_LOST_TIME = 20;

        public static readonly int RT_CHANNEL_NONE = 0;
        public static readonly int RT_CHANNEL_YIELD = 1;
        public static readonly int RT_CHANNEL_MERGE = 2;
        public static readonly int RT_CHANNEL_STOP = 3;
        public static readonly int RT_CHANNEL_SIGNAL = 4;

        public static readonly int LG_LEFT_ALLIGNMENT = 0;
        public static readonly int LG_RIGHT_ALLIGNMENT = 1;

        public static readonly int LG_LEFT_NO_FORK_ALLIGNMENT = 2;
        public static readonly int LG_RIGHT_NO_FORK_ALLIGNMENT = 3;

        /// <summary>
        /// Marker value of -1, which cannot be confused with any lane count of zero or more.
        /// </summary>
        public static readonly int NEW_APPROACH_LANES_NOT_SET = -1;

        /// <summary>
        /// Four zero slots, which PhaseIdsBlockIsBlank reports as blank. Readonly fixes only the
        /// reference, so the slots themselves can still be written.
        /// </summary>
        public static readonly int[] BLANK_PHASE_IDS_BLOCK = new int[4];

        public static readonly int[,] LCDists = new int[,] { { 200, 300, 200, 300 }, { 600, 900, 600, 900 } };
        public static readonly int[] LCDistsSpeedFactor = new int[] { 0, 30, 20, 40 };

        public static readonly int SIM_DEFAULT_DIST_BETWEEN_DETECTORS = 150;
        public static readonly int SIM_DEFAULT_DETECTOR_SIZE_FT = 6;

        /// <summary>
        /// True when the selected row holds only zeros.
        /// </summary>
        public static bool BlankPhases(TCLaneGroup lane_group, SIM_ProtPermPhaseType prot_perm)
        {
            return PhaseIdsBlockIsBlank(lane_group.mControlPhaseIds.GetRow(((int)prot_perm)));
        }

        /// <summary>
        /// True when both rows hold the same ids in any slot order, that is when
        /// ComparePhaseIdsBlocks returns EXACT or EQUAL. For example, {2,6,0,0} against {6,2,0,0}
        /// is true, and {2,6,0,0} against {2,0,0,0} is false (PHASE_1_EXTRA_VALUE). Because it goes
        /// through ComparePhaseIdsBlocks, matched entries in the rows passed in may be zeroed.
        /// </summary>
        public static bool EqualPhases(TCLaneGroup lane_group_1, SIM_ProtPermPhaseType prot_perm_1, TCLaneGroup lane_group_2, SIM_ProtPermPhaseType prot_perm_2)
        {
            bool EqualPhases_result = false;
            SIM_PhaseBlocksCompareEnum res = SIM_PhaseBlocksCompareEnum.EXACT_PHASE_VALUES;

            res = ComparePhaseIdsBlocks(lane_group_1.mControlPhaseIds.GetRow(((int)prot_perm_1)), lane_group_2.mControlPhaseIds.GetRow(((int)prot_perm_2)));

            if (res == SIM_PhaseBlocksCompareEnum.EXACT_PHASE_VALUES || res == SIM_PhaseBlocksCompareEnum.EQUAL_PHASE_VALUES)
            {
                EqualPhases_result = true;
            }
            else
            {
                EqualPhases_result = false;
            }

            return EqualPhases_result;
        }

        /// <summary>
        /// Exits on the first nonzero slot, and an empty array counts as blank.
        /// </summary>
        public static bool PhaseIdsBlockIsBlank(int[] phs1)
        {
            bool PhaseIdsBlockIsBlank_result = false;
            int i = 0;

            PhaseIdsBlockIsBlank_result = true;
            for (i = 0; i <= (phs1.Length - 1); i += 1)
            {
                if (phs1[i] != 0)
                {
                    PhaseIdsBlockIsBlank_result = false;
                    return PhaseIdsBlockIsBlank_result;
                }
            }

            return PhaseIdsBlockIsBlank_result;
        }


        public static SIM_PhaseBlocksCompareEnum ComparePhases(TCLaneGroup lane_group_1, SIM_ProtPermPhaseType prot_perm_1, TCLaneGroup lane_group_2, SIM_ProtPermPhaseType prot_perm_2)
        {
            return ComparePhaseIdsBlocks(lane_group_1.mControlPhaseIds.GetRow(((int)prot_perm_1)), lane_group_2.mControlPhaseIds.GetRow(((int)prot_perm_2)));
        }

        /// <summary>
        /// Classifies two blocks. It returns EXACT for slot-by-slot equality, EQUAL for the same
        /// ids in another order, PHASE_1_EXTRA or PHASE_2_EXTRA when one side has ids the other
        /// lacks, PHASES_1_2_EXTRA when both do, and NO_INTERSECTION when no id is shared. phs2
        /// must be at least as long as phs1, and unless the blocks are exactly equal, matched
        /// entries are zeroed in both arrays.
        /// </summary>
        public static SIM_PhaseBlocksCompareEnum ComparePhaseIdsBlocks(int[] phs1, int[] phs2)
        {
            SIM_PhaseBlocksCompareEnum ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.EXACT_PHASE_VALUES;
            bool is_phase_vlaue_in_second_array = false;
            int i = 0;
            int if_1_contained_in_if_2 = 0;
            bool if_zero_needed = false;
            bool if_wrong_zeros = false;

            ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.EXACT_PHASE_VALUES;
            for (i = 0; i <= (phs1.Length - 1); i += 1)
            {
                if (phs1[i] != phs2[i])
                {
                    ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.EQUAL_PHASE_VALUES;
                    break;
                }
            }

            if (ComparePhaseIdsBlocks_result == SIM_PhaseBlocksCompareEnum.EXACT_PHASE_VALUES)
                return ComparePhaseIdsBlocks_result;

            // if_wrong_zeros stays true only when every slot of phs1 is zero, and
            // is_phase_vlaue_in_second_array records whether any id was matched.
            if_wrong_zeros = true;
            is_phase_vlaue_in_second_array = false;
            for (i = 0; i <= (phs1.Length - 1); i += 1)
            {
                if (phs1[i] != 0)
                {
                    if_wrong_zeros = false;
                    for (if_1_contained_in_if_2 = 0; if_1_contained_in_if_2 <= (phs2.Length - 1); if_1_contained_in_if_2 += 1)
                    {
                        // Zeroing both sides of a match stops a repeated id in phs1 from reusing
                        // the same phs2 slot, and leaves in phs2 only the ids phs1 lacks. Zero
                        // slots in phs2 never match, because only nonzero phs1 values are
                        // compared.
                        if (phs1[i] == phs2[if_1_contained_in_if_2])
                        {
                            phs1[i] = 0;
                            phs2[if_1_contained_in_if_2] = 0;
                            is_phase_vlaue_in_second_array = true;
                            break;
                        }
                    }

                    if (phs1[i] != 0)
                    {
                        ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.PHASE_1_EXTRA_VALUE;
                    }
                }
            }

            // phs1 is all zero but the exact pass failed, so phs2 has a nonzero id within phs1's
            // length, and the result is NO_INTERSECTION.
            if (if_wrong_zeros)
            {
                if_zero_needed = true;
                for (if_1_contained_in_if_2 = 0; if_1_contained_in_if_2 <= (phs2.Length - 1); if_1_contained_in_if_2 += 1)
                {
                    if (phs2[if_1_contained_in_if_2] != 0)
                    {
                        if_zero_needed = false;
                        break;
                    }
                }

                if (!if_zero_needed)
                {
                    ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.NO_INTERSECTION_PHASE;
                }
                else
                {
                    ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.EQUAL_PHASE_VALUES;
                }

                return ComparePhaseIdsBlocks_result;
            }

            // With no shared id the result is NO_INTERSECTION, even if PHASE_1_EXTRA_VALUE was set
            // above.
            if (!is_phase_vlaue_in_second_array)
            {
                ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.NO_INTERSECTION_PHASE;
            }
            else
            {
                // Any nonzero left in phs2 is an id missing from phs1. {2,0,0,0} against {2,5,0,0}
                // gives PHASE_2_EXTRA_VALUE, and {2,6,0,0} against {2,5,0,0} gives
                // PHASES_1_2_EXTRA_VALUE.
                for (if_1_contained_in_if_2 = 0; if_1_contained_in_if_2 <= (phs2.Length - 1); if_1_contained_in_if_2 += 1)
                {
                    if (phs2[if_1_contained_in_if_2] != 0)
                    {
                        if (ComparePhaseIdsBlocks_result == SIM_PhaseBlocksCompareEnum.PHASE_1_EXTRA_VALUE)
                        {
                            ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.PHASES_1_2_EXTRA_VALUE;
                            break;
                        }
                        else
                        {
                            ComparePhaseIdsBlocks_result = SIM_PhaseBlocksCompareEnum.PHASE_2_EXTRA_VALUE;
                            break;
                        }
                    }
                }
            }

            return ComparePhaseIdsBlocks_result;
        }

        /// <summary>
        /// Removes from the first row one occurrence of each nonzero id found in the second row,
        /// then packs what remains to the front. For example, {1,5,2,6} minus {5,6,0,0} becomes
        /// {1,0,2,0} and then {1,2,0,0}.
        /// </summary>
        public static int[] SubtractPhases(TCLaneGroup lane_group_1, SIM_ProtPermPhaseType prot_perm_1, TCLaneGroup lane_group_2, SIM_ProtPermPhaseType prot_perm_2)
        {
            int i = 0;
            int y = 0;
            int[] phases1 = new int[4];
            int[] phases2 = new int[4];

            // The new int[4] is replaced here, so the array returned is the one GetRow gave,
            // changed in place.
            phases1 = lane_group_1.mControlPhaseIds.GetRow(((int)prot_perm_1));

            phases2 = lane_group_2.mControlPhaseIds.GetRow(((int)prot_perm_2));

            for (i = 0; i <= (phases2.Length - 1); i += 1)
            {
                if (phases2[i] != 0)
                {
                    for (y = 0; y <= (phases1.Length - 1); y += 1)
                    {
                        if (((phases1[y] != 0) && (phases2[i] == phases1[y])))
                        {
                            phases1[y] = 0;
                            break;
                        }
                    }
                }
            }

            // y is the next write slot, so survivors keep their order and every slot from y onward
            // is then zeroed.
            y = 0;
            for (i = 0; i <= (phases1.Length - 1); i += 1)
            {
                if (phases1[i] != 0)
                {
                    phases1[y] = phases1[i];
                    y = (y + 1);
                }

            }

            for (i = y; i <= (phases1.Length - 1); i += 1)
            {
                phases1[i] = 0;
            }
            return phases1;

        }

        /// <summary>
        /// Adds each nonzero id of phs1 to phs2 unless it is already there, using the first zero
        /// slot. The scan stops at that zero, so phs2 should keep its ids packed at the front. When
        /// phs2 has no zero slot and lacks the id, the id is not added.
        /// </summary>
        public static void AddPhaseIdsToBlock(int[] phs1, ref int[] phs2)
        {
            int i = 0;
            int y = 0;

            for (i = 0; i <= (phs1.Length - 1); i += 1)
            {
                if (phs1[i] != 0)
                {
                    for (y = 0; y <= (phs2.Length - 1); y += 1)
                    {
                        if (phs1[i] == phs2[y])
                        {
                            break;
                        }
                        if (phs2[y] == 0)
                        {
                            phs2[y] = phs1[i];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts p in the first empty slot of the four, or does nothing if p is met before an empty
        /// slot or all four slots are filled. With p equal to zero the block is unchanged.
        /// </summary>
        public static void phaseInsert(ref int[] phs1, int p)
        {
            int i = 0;

            for (i = 0; i <= 3; i += 1)
            {
                if (phs1[i] == 0)
                {
                    phs1[i] = p;
                    return;
                }
                if (phs1[i] == p)
                {
                    return;
                }
            }

        }


        /// <summary>
        /// phase_id is used as a slot position, not an id. The slots after it shift left and slot 3
        /// is cleared, so position 1 turns {1,5,2,6} into {1,2,6,0}. A position of 3 or more only
        /// clears slot 3.
        /// </summary>
        public static void RemovePhaseFromArray(ref int[] phase_array, int phase_id)
        {
            int i = 0;
            for (i = phase_id; i <= 2; i += 1)
            {
                phase_array[i] = phase_array[(i + 1)];
            }
            phase_array[3] = 0;
        }

        /// <summary>
        /// Stops at the first zero slot, so it finds p only in a block whose ids are packed at the
        /// front. p equal to zero always gives false.
        /// </summary>
        public static bool NormalizedBlockHasPhase(int[] phs, int p)
        {
            bool result = false;
            int i = 0;

            result = false;
            if (p == 0)
            {
                return result;
            }

            for (i = 0; i <= 3; i += 1)
            {
                if (phs[i] == p)
                {
                    result = true;
                    return result;
                }
                if (phs[i] == 0)
                {
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike NormalizedBlockHasPhase, checks all four slots even past a zero. p equal to zero
        /// gives false.
        /// </summary>
        public static bool BlockHasPhase(int p, int[] blk)
        {
            bool result = false;
            int i = 0;

            result = false;
            if (p == 0)
            {
                return result;
            }

            for (i = 0; i <= 3; i += 1)
            {
                if (blk[i] == p)
                {
                    result = true;
                    return result;
                }
            }

            return result;
        }


        public static void PhaseClear(ref int[] phs1)
        {
            int i = 0;

            for (i = 0; i <= 3; i += 1)
            {
                phs1[i] = 0;
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if mApproachNet holds a non-TCNetwork
        /// object. A null value passes through as null.
        /// </summary>
        public static TCNetwork GetNetA(TCApproach approach)
        {
            return (((TCNetwork)(approach.mApproachNet)));
        }

        public static TCNetwork LaneGroupNet(TCLaneGroup lane_group)
        {
            return (((TCNetwork)(lane_group.mLaneGroupNet)));
        }
    }



}
