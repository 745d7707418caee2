/*
 * Looks up a signal node's lane group by phase index and searches for a neighbouring lane group
 * that has lanes. The lookup maps left-turn indices 1, 3, 5 and 7, through indices 2, 4, 6 and 8,
 * and right-turn indices 12, 14, 16 and 18 onto nodeData's left, thru and right lane-group arrays
 * at the approaches carrying phases 2, 4, 6 and 8. The neighbour search derives candidate indices
 * from the current one and asks SignalHCM6thSupportParseData.GetCurrentLaneGroup for each. It
 * returns the first group with at least one lane.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public partial class HCM6th_SignalSupport_ReadTrafficCharacteristicsUnit
    {
        /// <summary>
        /// Returns the lane group for one index, or null when the index is not listed or the slot
        /// is empty; for example, 5 gives the left group of the phase 2 approach and 16 the right
        /// group of the phase 6 approach. The ifs are independent, but at most one can match. For
        /// listed indices, nodeData and the array read must be non-null.
        /// </summary>
        public static TCLaneGroup _GetCurrentLaneGroup(HCM6th_SignalNodeData nodeData, int currentPhaseIndex)
        {
            TCLaneGroup currentLaneGroup = null;

            // Left-turn indices map across: 1 to the phase 6 approach, 3 to phase 8, 5 to phase 2
            // and 7 to phase 4.
            if (currentPhaseIndex == 1)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
            }

            if (currentPhaseIndex == 3)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
            }

            if (currentPhaseIndex == 5)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
            }

            if (currentPhaseIndex == 7)
            {
                if (nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
            }

            // Through indices read the thru array at the approach carrying the same phase number.
            if (currentPhaseIndex == 2)
            {
                if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
            }

            if (currentPhaseIndex == 4)
            {
                if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
            }

            if (currentPhaseIndex == 6)
            {
                if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
            }

            if (currentPhaseIndex == 8)
            {
                if (nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
            }

            // Right-turn indices are the through phase plus 10 and read the right array at that
            // phase's approach.
            if (currentPhaseIndex == 12)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
                }
            }

            if (currentPhaseIndex == 14)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
                }
            }

            if (currentPhaseIndex == 16)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
                }
            }

            if (currentPhaseIndex == 18)
            {
                if (nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                {
                    currentLaneGroup = nodeData.HCM6th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
                }
            }

            return currentLaneGroup;
        }

        /// <summary>
        /// Looks for a lane group with a positive lane count near the current index. It tries up to
        /// two candidate indices in a fixed order and returns the first that qualifies. It returns
        /// null if none qualifies or the index is not one of those handled.
        /// </summary>
        public static TCLaneGroup GetNeighbourLaneGroup(HCM6th_SignalNodeData nodeData, int currentIndex, TSSignal currentNode)
        {
            TCLaneGroup neighborLaneGroup = null;

            int neighborIndex = 0;
            TCLaneGroup laneGroup = null;

            // For an even index up to 8, the first candidate is (index + 3) mod 8, with 0 read as
            // 8: 2 gives 5, 4 gives 7, 6 gives 1 and 8 gives 3.
            if (currentIndex <= 8 && currentIndex % 2 == 0)
            {
                neighborIndex = (currentIndex + 3) % 8;

                if (neighborIndex == 0)
                {
                    neighborIndex = 8;
                }

                laneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

                // A candidate needs both a non-null group and mLaneGroupLanesNumber above zero; a
                // group with zero lanes falls through to the next candidate.
                if (laneGroup != null
                    && laneGroup.mLaneGroupLanesNumber > 0)
                {
                    neighborLaneGroup = laneGroup;

                    return neighborLaneGroup;
                }

                // The second candidate is the right-turn index of the same through phase; for
                // example, 4 gives 14.
                neighborIndex = currentIndex + 10;

                laneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

                if (laneGroup != null
                    && laneGroup.mLaneGroupLanesNumber > 0)
                {
                    neighborLaneGroup = laneGroup;

                    return neighborLaneGroup;
                }
            }
            else if (currentIndex == 1 || currentIndex == 3 || currentIndex == 5 || currentIndex == 7)
            {
                // For a left index, the first candidate is (index + 5) mod 8, with 0 read as 8: 1
                // gives 6, 3 gives 8 (since 8 mod 8 is 0), 5 gives 2 and 7 gives 4.
                neighborIndex = (currentIndex + 5) % 8;

                if (neighborIndex == 0)
                {
                    neighborIndex = 8;
                }

                laneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

                if (laneGroup != null
                    && laneGroup.mLaneGroupLanesNumber > 0)
                {
                    neighborLaneGroup = laneGroup;

                    return neighborLaneGroup;
                }

                // The fallback adds 10 to the computed candidate, not to the current index, so 1
                // tries 16 and 3 tries 18.
                neighborIndex = neighborIndex + 10;

                laneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

                if (laneGroup != null
                    && laneGroup.mLaneGroupLanesNumber > 0)
                {
                    neighborLaneGroup = laneGroup;

                    return neighborLaneGroup;
                }
            }
            else if (currentIndex == 12 || currentIndex == 14 || currentIndex == 16 || currentIndex == 18)
            {
                // A right-turn index has only one candidate, its through index; for example, 16
                // gives 6.
                neighborIndex = currentIndex - 10;

                laneGroup = SignalHCM6thSupportParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

                if (laneGroup != null
                    && laneGroup.mLaneGroupLanesNumber > 0)
                {
                    neighborLaneGroup = laneGroup;

                    return neighborLaneGroup;
                }
            }

            // Null here means no candidate had lanes or the index was not handled.
            return neighborLaneGroup;
        }
    }
}
