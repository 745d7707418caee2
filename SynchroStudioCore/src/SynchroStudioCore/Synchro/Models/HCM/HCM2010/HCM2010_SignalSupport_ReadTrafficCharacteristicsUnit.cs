/*
 * Maps numbered phase indices at a signal to lane groups held in the node data. Indices 1, 3, 5
 * and 7 read the left array, 2, 4, 6 and 8 read the through array, and 12, 14, 16 and 18 read the
 * right array, each at the approach that carries phase 2, 4, 6 or 8. _GetCurrentLaneGroup does
 * this direct lookup. GetNeighbourLaneGroup instead works out a second index from the given one
 * and asks HCM2010_SignalSupportParseData.GetCurrentLaneGroup for it, trying a fallback index when
 * the first group is missing or has no lanes. Both methods are static and keep no state.
 */
using log4net;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_SignalSupport_ReadTrafficCharacteristicsUnit
    {


        /// <summary>
        /// Returns the lane group for a phase index, or null when the index is not one of the
        /// twelve handled values or the matching array slot is empty. Odd indices read the left
        /// array at another phase's approach: 1 uses the phase 6 approach, 3 uses 8, 5 uses 2 and 7
        /// uses 4.
        /// </summary>
        public static TCLaneGroup _GetCurrentLaneGroup(HCM2010_SignalNodeData nodeData, int currentPhaseIndex)
        {
            TCLaneGroup currentLaneGroup = null;

            // The index tests exclude each other, so at most one branch assigns; a null slot
            // leaves the result null, as an unmatched index does.
            if (currentPhaseIndex == 1 && nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 3 && nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            if (currentPhaseIndex == 5 && nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 7 && nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
            }


            // Even indices 2 to 8 read the through array at the approach of their own phase.
            if (currentPhaseIndex == 2 && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 4 && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if (currentPhaseIndex == 6 && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 8 && nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
            }

            // Indices 12 to 18 read the right array at the approach of the index minus 10, so 12
            // uses the phase 2 approach.
            if (currentPhaseIndex == 12 && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 14 && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if (currentPhaseIndex == 16 && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 18 && nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
            {
                currentLaneGroup = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
            }

            return currentLaneGroup;
        }

        /// <summary>
        /// Returns a related lane group only if it exists and has at least one lane, otherwise
        /// null. The index used depends on whether currentIndex is an even through index, an odd
        /// left index or a right index.
        /// </summary>
        public static TCLaneGroup GetNeighbourLaneGroup(HCM2010_SignalNodeData nodeData, int currentIndex, TSSignal currentNode)
        {
            TCLaneGroup currentLaneGroup = null;

            int neighbourIndex = 0;


            // Even indices up to 8 first try (index + 3) mod 8: 2 gives 5, 4 gives 7, 6 gives 1
            // and 8 gives 3.
            if (currentIndex <= 8 && currentIndex % 2 == 0)
            {
                neighbourIndex = (currentIndex + 3) % 8;
                if (neighbourIndex == 0)
                {
                    neighbourIndex = 8;
                }
                TCLaneGroup localLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, neighbourIndex, false);

                // A group with zero lanes counts as absent, so the fallback below is tried.
                if (localLaneGroup != null && localLaneGroup.mLaneGroupLanesNumber > 0)
                {
                    currentLaneGroup = localLaneGroup;
                }
                else
                {
                    // The fallback is the right index of the same phase, e.g. 2 becomes 12.
                    neighbourIndex = currentIndex + 10;
                    TCLaneGroup localOppLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, neighbourIndex, false);
                    if (localOppLaneGroup != null && localOppLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = localOppLaneGroup;
                    }
                }
            }
            else
            {
                if (currentIndex == 1 || currentIndex == 3 || currentIndex == 5 || currentIndex == 7)
                {
                    // Odd left indices map by (index + 5) mod 8, with 0 read as 8: 1 gives 6, 3
                    // gives 8, 5 gives 2 and 7 gives 4.
                    neighbourIndex = (currentIndex + 5) % 8;
                    if (neighbourIndex == 0)
                    {
                        neighbourIndex = 8;
                    }
                    TCLaneGroup localLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, neighbourIndex, false);
                    if (localLaneGroup != null && localLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = localLaneGroup;
                    }
                    else
                    {
                        // The fallback is the right index of that through phase: 6 becomes 16, 8
                        // becomes 18, 2 becomes 12 and 4 becomes 14.
                        neighbourIndex += 10;
                        TCLaneGroup localOppLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, neighbourIndex, false);
                        if (localOppLaneGroup != null && localOppLaneGroup.mLaneGroupLanesNumber > 0)
                        {
                            currentLaneGroup = localOppLaneGroup;
                        }
                    }
                }
                else if (currentIndex == 12 || currentIndex == 14 || currentIndex == 16 || currentIndex == 18)
                {
                    neighbourIndex = currentIndex - 10; //i.e. if currentIndex == 12, neighbour that gives data is "2"
                    // Right indices have no fallback; a missing or laneless through group leaves
                    // the result null.
                    TCLaneGroup localLaneGroup = HCM2010_SignalSupportParseData.GetCurrentLaneGroup(nodeData, neighbourIndex, false);
                    if (localLaneGroup != null && localLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = localLaneGroup;
                    }
                }
            }

            // Indices outside the handled sets, such as 9 or 10, reach this point as null.
            return currentLaneGroup;
        }

    }
}
