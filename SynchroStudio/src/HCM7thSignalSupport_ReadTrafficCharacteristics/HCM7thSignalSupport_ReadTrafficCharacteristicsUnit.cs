/*
 * Maps signal phase numbers to lane groups and finds the lane group next to a given phase.
 * _GetCurrentLaneGroup reads the statically imported left, thru and right lane-group arrays. Each
 * array is indexed by the approach serving phase 2, 4, 6 or 8, so the result depends on what those
 * shared arrays hold at call time. GetNeighbourLaneGroup instead asks
 * SignalHCM7thSupportParseData.GetCurrentLaneGroup for candidate indexes and takes the first one
 * that has lanes. Both use one numbering: 1, 3, 5 and 7 for left groups, 2, 4, 6 and 8 for thru
 * groups, and 12, 14, 16 and 18 for right groups.
 */
using System.Runtime.ExceptionServices;

using SynNodeSUnit;
using SynchroStudio.Models.V12.Core;
using HCM7thSignalSupport_ParseData;
using static HCM7thSignalSupport.HCM7thSignalSupportUnit;
using System.Windows;

namespace HCM7thSignalSupport_ReadTrafficCharacteristics
{
    public class HCM7thSignalSupport_ReadTrafficCharacteristicsUnit
    {
        /// <summary>
        /// The index conditions exclude each other, so at most one slot is read. Any index outside
        /// the twelve listed values, or an empty slot, returns null.
        /// </summary>
        public static TCLaneGroup _GetCurrentLaneGroup(int currentPhaseIndex)
        {
            TCLaneGroup l_LeftLaneGroup_Current = null;
            // Odd phases read a different approach: 1, 3, 5 and 7 give the left group of the
            // approach with phase 6, 8, 2 and 4. So the left group of index 1 is on the same
            // approach as thru index 6.
            if (currentPhaseIndex == 1)//Phase 1
            {
                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)//Approach with Phase 6 is the first
                    l_LeftLaneGroup_Current = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 3)//Phase 3
            {
                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)//Approach with Phase 8 is the first
                    l_LeftLaneGroup_Current = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            if (currentPhaseIndex == 5)
            {
                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)//Approach with Phase 2 is the first
                    l_LeftLaneGroup_Current = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 7)
            {
                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)//Approach with Phase 4 is the first
                    l_LeftLaneGroup_Current = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
            }


            // Thru indexes read the approach that carries the same phase number.
            if (currentPhaseIndex == 2)//Phase 2
            {
                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)//Approach with Phase 2 is the first
                    l_LeftLaneGroup_Current = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 4)//Phase 4
            {
                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)//Approach with Phase 4 is the first
                    l_LeftLaneGroup_Current = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if (currentPhaseIndex == 6)
            {
                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)//Approach with Phase 6 is the first
                    l_LeftLaneGroup_Current = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 8)
            {
                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)//Approach with Phase 8 is the first
                    l_LeftLaneGroup_Current = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
            }

            // A right-turn index is the thru phase plus 10, so 12 reads the right group of the
            // approach with phase 2.
            if (currentPhaseIndex == 12)//Phase 12 
            {
                if (HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)//Approach with Phase 2 is the first
                    l_LeftLaneGroup_Current = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
            }

            if (currentPhaseIndex == 14)//Phase 14
            {
                if (HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)//Approach with Phase 4 is the first
                    l_LeftLaneGroup_Current = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if (currentPhaseIndex == 16)
            {
                if (HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)//Approach with Phase 6 is the first
                    l_LeftLaneGroup_Current = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 18)
            {
                if (HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)//Approach with Phase 8 is the first
                    l_LeftLaneGroup_Current = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
            }

            return l_LeftLaneGroup_Current;
        }

        /// <summary>
        /// Tries at most two candidate indexes in order and returns the first lane group that
        /// exists and has more than zero lanes. Odd indexes above 8, and even indexes above 8 other
        /// than 12, 14, 16 and 18, get no lookup and return null.
        /// </summary>
        public static TCLaneGroup GetNeighbourLaneGroup(int currentIndex, TSSignal currentNode)
        {
            int l_NeightIndex = 0;
            TCLaneGroup l_Neighbour_TCLaneGroup = null;
            TCLaneGroup l_Current_TCLaneGroup = null;

            // For an even index up to 8, the first try is (index + 3) mod 8, giving 2→5, 4→7, 6→1
            // and 8→3. In _GetCurrentLaneGroup's numbering, that is the left group on the same
            // approach.
            if ((currentIndex <= 8) && (currentIndex % 2 == 0))
            {
                l_NeightIndex = (currentIndex + 3) % 8;
                if (l_NeightIndex == 0)
                    l_NeightIndex = 8;

                l_Neighbour_TCLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(l_NeightIndex, false);
                // A group that exists but has zero lanes is rejected, so the next candidate is
                // tried.
                if ((l_Neighbour_TCLaneGroup != null) && (l_Neighbour_TCLaneGroup.mLaneGroupLanesNumber > 0))
                {
                    l_Current_TCLaneGroup = l_Neighbour_TCLaneGroup;
                    return l_Neighbour_TCLaneGroup;
                }
                else
                {
                    // The fallback adds 10 to the original index, which is the right group on the
                    // same approach: 2→12, 8→18.
                    l_NeightIndex = currentIndex + 10;
                    l_Neighbour_TCLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(l_NeightIndex, false);
                    if ((l_Neighbour_TCLaneGroup != null) && (l_Neighbour_TCLaneGroup.mLaneGroupLanesNumber > 0))
                    {
                        l_Current_TCLaneGroup = l_Neighbour_TCLaneGroup;
                        return l_Neighbour_TCLaneGroup;
                    }
                }
            }
            else
            {
                // For an odd index, the first try is (index + 5) mod 8, with 0 turned into 8. This
                // gives 1→6, 3→8, 5→2 and 7→4, the thru group on the same approach as the left
                // group.
                if ((currentIndex == 1) || (currentIndex == 3) || (currentIndex == 5) || (currentIndex == 7))
                {
                    l_NeightIndex = (currentIndex + 5) % 8;
                    if (l_NeightIndex == 0)
                        l_NeightIndex = 8;

                    l_Neighbour_TCLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(l_NeightIndex, false);
                    if ((l_Neighbour_TCLaneGroup != null) && (l_Neighbour_TCLaneGroup.mLaneGroupLanesNumber > 0))
                    {
                        l_Current_TCLaneGroup = l_Neighbour_TCLaneGroup;
                        return l_Neighbour_TCLaneGroup;
                    }
                    else
                    {
                        // The fallback adds 10 to the computed thru index, not to the original
                        // one. So 1→16, 3→18, 5→12 and 7→14, the right group on that approach.
                        l_NeightIndex = l_NeightIndex + 10;
                        l_Neighbour_TCLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(l_NeightIndex, false);
                        if ((l_Neighbour_TCLaneGroup != null) && (l_Neighbour_TCLaneGroup.mLaneGroupLanesNumber > 0))
                        {
                            l_Current_TCLaneGroup = l_Neighbour_TCLaneGroup;
                            return l_Neighbour_TCLaneGroup;
                        }
                    }
                }
                else if ((currentIndex == 12) || (currentIndex == 14) || (currentIndex == 16) || (currentIndex == 18))
                {
                    l_NeightIndex = currentIndex - 10;
                    l_Neighbour_TCLaneGroup = SignalHCM7thSupportParseData.GetCurrentLaneGroup(l_NeightIndex, false);
                    if ((l_Neighbour_TCLaneGroup != null) && (l_Neighbour_TCLaneGroup.mLaneGroupLanesNumber > 0))
                    {
                        l_Current_TCLaneGroup = l_Neighbour_TCLaneGroup;
                        return l_Neighbour_TCLaneGroup;
                    }

                }
            }

            // l_Current_TCLaneGroup is set only just before an early return, so reaching this line
            // always returns null.
            return l_Current_TCLaneGroup;
        }
    }
}
