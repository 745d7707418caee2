using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The phase-block comparison of the approach unit (the legacy unit's EqualPhases/ComparePhaseIdsBlocks,
    // on the V12 lane groups, whose phases are in their scenario).
    public static partial class ApproachUnitUnit
    {
        // Whether two lane groups run on the same protected (or permitted) phases, in any order.
        public static bool EqualPhases(CoreLaneGroup lane_group_1, SIM_ProtPermPhaseType prot_perm_1, CoreLaneGroup lane_group_2, SIM_ProtPermPhaseType prot_perm_2)
        {
            // The prot_perm value picks the row, so protected and permitted phases are compared
            // separately.
            int[] phs1 = lane_group_1.laneGroupScenario.mControlPhaseIds.GetRow<int>((int)prot_perm_1);
            int[] phs2 = lane_group_2.laneGroupScenario.mControlPhaseIds.GetRow<int>((int)prot_perm_2);
            // Every nonzero phase of each block must appear in the other. Zeros are skipped, so
            // two empty blocks are equal, and duplicates or slot order do not matter.
            for (int i = 0; i < phs1.Length; i++)
            {
                if (phs1[i] != 0 && !BlockHasPhase(phs1[i], phs2))
                {
                    return false;
                }
            }
            for (int i = 0; i < phs2.Length; i++)
            {
                if (phs2[i] != 0 && !BlockHasPhase(phs2[i], phs1))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
