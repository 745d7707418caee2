using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// The node-compliance check of the HCM signalized methods, shared by
// HCM2010/6th/7th_SignalSupportNodeCompliance, from its callers (the signal supports, parse data, phase
// settings and lane adjustments of each edition). The HCM method takes an intersection of at most four
// approaches; each approach takes one of the four local slots that the engine structs use, named by the
// phase of its through movement (HCM movement numbers: EB through 2, NB 8, WB 6, SB 4), in anticlockwise
// order from the eastbound one; each slot has at most one left, one through and one right lane group.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public abstract class HCM_SignalSupportNodeComplianceBase
    {
        // The slot of each approach id (1..9); diagonal legs fall to the nearer free compass slot.
        private static readonly int[][] SLOT_CHOICES =
        {
            null,
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2 }, // 1: south-west
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8 }, // 2: south (NB)
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6 }, // 3: south-east
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2 }, // 4: west (EB)
            null,
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6 }, // 6: east (WB)
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2 }, // 7: north-west
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4 }, // 8: north (SB)
            new[] { HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4, HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6 }, // 9: north-east
        };

        // Fills the node data's slots from the signal; an empty text when the HCM method applies, else why not.
        protected static string Check(string edition, CoreSignal node, CoreApproach[] approaches, CoreLaneGroup[] lefts, CoreLaneGroup[] thrus, CoreLaneGroup[] rights)
        {
            // Every slot is cleared first so that a rejected node leaves no stale entries. lefts,
            // thrus and rights must be at least as long as approaches.
            for (int i = 0; i < approaches.Length; i++)
            {
                approaches[i] = null;
                lefts[i] = null;
                thrus[i] = null;
                rights[i] = null;
            }
            if (node == null)
            {
                return edition + ": the node is not a signal.";
            }
            if (node.NumberOfNotNilApproaches() > 4)
            {
                return edition + ": the HCM method takes intersections of at most four approaches.";
            }
            // Ids are taken in ascending order, so earlier ids claim slots first. A south-west leg
            // takes the phase-8 slot, and a south leg then finds no free slot and is rejected.
            for (int id = 1; id <= 9; id++)
            {
                CoreApproach app = node.mApproachs[id];
                if (app == null || SLOT_CHOICES[id] == null)
                {
                    continue;
                }
                int slot = HCM_CommonConstantsBase.HCM_NOT_DEFINED;
                foreach (int s in SLOT_CHOICES[id])
                {
                    if (approaches[s] == null)
                    {
                        slot = s;
                        break;
                    }
                }
                if (slot == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
                {
                    return edition + ": two approaches of the node face the same direction (" + CoreApproach.APPROACH_WORLD_POINT_LABELS[id - 1] + ").";
                }
                // The slot is taken before the lane groups are checked, so a rejection below still
                // leaves the approach in place.
                approaches[slot] = app;
                for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                {
                    CoreLaneGroup lg = app.lngrps[(int)d];
                    if (lg == null)
                    {
                        continue;
                    }
                    // Every direction below LN_THRU counts as a left and every one above it as a
                    // right.
                    CoreLaneGroup[] kind = d < DirectionEnum.LN_THRU ? lefts : d == DirectionEnum.LN_THRU ? thrus : rights;
                    // Two groups of one kind conflict only when both have lanes; a zero-lane group
                    // travels in another's lanes.
                    if (kind[slot] != null && lg.mLaneGroupLanesNumber > 0 && kind[slot].mLaneGroupLanesNumber > 0)
                    {
                        return edition + ": the " + CoreApproach.APPROACH_WORLD_POINT_LABELS[id - 1] + " approach has two lane groups of the same turn.";
                    }
                    // The group with more lanes wins the slot; on a tie the earlier direction
                    // stays.
                    if (kind[slot] == null || lg.mLaneGroupLanesNumber > kind[slot].mLaneGroupLanesNumber)
                    {
                        kind[slot] = lg;
                    }
                }
            }
            return string.Empty;
        }

        // The approach id of a local slot (any index, taken modulo the four slots), or HCM_NOT_DEFINED.
        protected static int ApproachIndex(CoreApproach[] approaches, int localIndex, CoreNode node)
        {
            // For non-negative input, 5 maps to 1 and both 8 and 0 map to 4.
            localIndex %= 4;
            if (localIndex == 0)
            {
                localIndex = 4;
            }
            CoreApproach local = approaches[localIndex];
            if (local == null || node == null)
            {
                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            }
            for (int id = 1; id <= 9; id++)
            {
                // Matched by reference, not by mApproachId.
                if (node.mApproachs[id] == local)
                {
                    return id;
                }
            }
            return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
        }

        // Whether the slots 1..4 that hold approaches follow each other anticlockwise round the node.
        protected static bool CounterClockwise(CoreApproach[] approaches)
        {
            int last = -1;
            int turns = 0;
            for (int slot = 1; slot <= 4; slot++)
            {
                if (approaches[slot] == null)
                {
                    continue;
                }
                int pos = System.Array.IndexOf(CoreApproach.APPROACH_BY_CIRCLE_ORDER, approaches[slot].mApproachId);
                // Each step back in APPROACH_BY_CIRCLE_ORDER counts as one wrap-around of the
                // circle.
                if (last >= 0 && pos < last)
                {
                    turns++;
                }
                last = pos;
            }
            // At most one wrap is allowed because the order is circular. Positions 2,5,7,0 pass,
            // while 2,0,5,1 fail with two wraps.
            return turns <= 1;
        }

        // The nearest lane group to the left (lower direction) or right of a direction on the approach.
        public static CoreLaneGroup GetLeftNeighbor(CoreApproach approach, DirectionEnum direction)
        {
            // Relies on the DirectionEnum order. A null approach gives null.
            for (DirectionEnum d = direction - 1; d >= DirectionEnum.LN_U_TURN; d--)
            {
                if (approach?.lngrps[(int)d] != null)
                {
                    return approach.lngrps[(int)d];
                }
            }
            return null;
        }

        public static CoreLaneGroup GetRightNeighbor(CoreApproach approach, DirectionEnum direction)
        {
            for (DirectionEnum d = direction + 1; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                if (approach?.lngrps[(int)d] != null)
                {
                    return approach.lngrps[(int)d];
                }
            }
            return null;
        }

        // Whether one of the two lane groups has no lanes of its own and travels in the other's lanes.
        public static bool IsCurrentMovementSharedWithNeighbor(CoreLaneGroup current, CoreLaneGroup neighbor)
        {
            CoreApproach app = current?.LaneGroupApproach();
            if (app == null || neighbor == null)
            {
                return false;
            }
            // The zero-lane side must be the one whose SharedInto names the other group's
            // direction; a null current or neighbour gives false.
            return (neighbor.mLaneGroupLanesNumber == 0 && app.SharedInto(neighbor.mLaneGroupDirection) == current.mLaneGroupDirection)
                || (current.mLaneGroupLanesNumber == 0 && app.SharedInto(current.mLaneGroupDirection) == neighbor.mLaneGroupDirection);
        }

        // Right turns that the HCM method runs as permitted while pedestrians cross them: a protected right
        // (protFlag), an overlap right (overlapFlag) or a protected-overlap right (protOverlapFlag) with
        // conflicting pedestrians. isCompliant is set when the node is no signal (nothing to check).
        public static HCMRightTurnComplianceFlags GetRightTurnComplianceFlags(CoreNode node)
        {
            var flags = new HCMRightTurnComplianceFlags();
            if (!(node is CoreSignal signal))
            {
                // For a signal, isCompliant stays at its default.
                flags.isCompliant = true;
                return flags;
            }
            for (int id = 1; id <= 9; id++)
            {
                CoreApproach app = node.mApproachs[id];
                if (app == null)
                {
                    continue;
                }
                foreach (DirectionEnum d in new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 })
                {
                    CoreLaneGroup lg = app.lngrps[(int)d];
                    // Only right-turn groups with conflicting pedestrians above zero can raise a
                    // flag.
                    if (lg == null || lg.laneGroupScenario.mLaneGroupConflictPeds <= 0)
                    {
                        continue;
                    }
                    SIM_TurnTypeEnum turn = signal.GetLaneGroupTurnType(id, d);
                    // Flags are ORed across all approaches, so one matching group anywhere sets
                    // each flag.
                    flags.protFlag |= turn == SIM_TurnTypeEnum.R_PROT_TURN_TYPE || turn == SIM_TurnTypeEnum.PROT_TURN_TYPE;
                    flags.overlapFlag |= turn == SIM_TurnTypeEnum.R_OVER_TURN_TYPE;
                    flags.protOverlapFlag |= turn == SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE;
                }
            }
            return flags;
        }
    }
}
