/*
 * Maps movement indexes to lane groups held in the static left, thru and right arrays of
 * HCM2010SignalSupportUnit. _GetCurrentLaneGroup is the lookup used by the traffic-characteristics
 * reader. GetNeighbourLaneGroup instead picks a related movement index and asks
 * SignalHCM2010SupportParseData.GetCurrentLaneGroup for it, keeping the first candidate with at
 * least one lane.
 */
using System;
using SynchroStudio.Models.V12.Core;
using HCM2010SignalSupport_ParseData;
using static HCM2010SignalSupport.HCM2010SignalSupportUnit;

namespace HCM2010SignalSupport_ReadTrafficCharacteristics
{
    public class HCM2010SignalSupport_ReadTrafficCharacteristicsUnit
    {
        /// <summary>
        /// Odd indexes 1, 3, 5 and 7 give the left lane group on the approaches tied to phases 6,
        /// 8, 2 and 4. Even indexes 2 to 8 give the thru group on the approach with the same phase.
        /// Indexes 12 to 18 give the right group on the approaches with phases 2 to 8. Any other
        /// index, or an empty slot, yields null.
        /// </summary>
        public static TCLaneGroup _GetCurrentLaneGroup(Int32 currentPhaseIndex)
        {
            TCLaneGroup temp = null;
            // Each test compares against a different index, so at most one branch assigns temp.
            if (currentPhaseIndex == 1 && HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
            {
                temp = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 3 && HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
            {
                temp = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            if (currentPhaseIndex == 5 && HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
            {
                temp = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 7 && HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
            {
                temp = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            // Thru groups are looked up on the approach carrying the same phase number as the
            // index.
            if (currentPhaseIndex == 2 && HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
            {
                temp = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 4 && HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
            {
                temp = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if (currentPhaseIndex == 6 && HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
            {
                temp = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 8 && HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
            {
                temp = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            // Right-turn indexes are the thru index plus 10, so index 12 reads the right group of
            // the phase-2 approach.
            if (currentPhaseIndex == 12 && HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
            {
                temp = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if (currentPhaseIndex == 14 && HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
            {
                temp = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if (currentPhaseIndex == 16 && HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
            {
                temp = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if (currentPhaseIndex == 18 && HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
            {
                temp = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            return temp;
        }

        /// <summary>
        /// Returns null when neither candidate exists or when every candidate has zero lanes.
        /// </summary>
        public static TCLaneGroup GetNeighbourLaneGroup(Int32 currentIndex, SynNodeSUnit.TSSignal currentNode)
        {
            TCLaneGroup temp = null;
            Int32 laneGroupIndex = 0;
            TCLaneGroup LGCandidate;
            if (currentIndex <= 8 && currentIndex % 2 == 0)
            {
                // Even indexes up to 8 map through (index + 3) mod 8: 2 gives 5, 4 gives 7, 6
                // gives 1 and 8 gives 3.
                laneGroupIndex = (currentIndex + 3) % 8;
                if (laneGroupIndex == 0)
                {
                    laneGroupIndex = 8;
                }
                LGCandidate = SignalHCM2010SupportParseData.GetCurrentLaneGroup(laneGroupIndex, false);
                if (LGCandidate != null && LGCandidate.mLaneGroupLanesNumber > 0)
                {
                    temp = LGCandidate;
                    return temp;
                }
                // If that lane group is absent or has no lanes, the right-turn group of the same
                // movement is tried next, so index 4 falls back to 14.
                laneGroupIndex = currentIndex + 10;
                LGCandidate = SignalHCM2010SupportParseData.GetCurrentLaneGroup(laneGroupIndex, false);
                if (LGCandidate != null && LGCandidate.mLaneGroupLanesNumber > 0)
                {
                    temp = LGCandidate;
                    return temp;
                }
            }
            else
            {
                switch (currentIndex)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                        // Odd indexes map through (index + 5) mod 8, with 0 replaced by 8: 1 gives
                        // 6, 3 gives 8, 5 gives 2 and 7 gives 4.
                        laneGroupIndex = (currentIndex + 5) % 8;
                        if (laneGroupIndex == 0)
                        {
                            laneGroupIndex = 8;
                        }
                        LGCandidate = SignalHCM2010SupportParseData.GetCurrentLaneGroup(laneGroupIndex, false);
                        if (LGCandidate != null && LGCandidate.mLaneGroupLanesNumber > 0)
                        {
                            temp = LGCandidate;
                            return temp;
                        }
                        // The fallback is the right-turn index of that thru movement, so index 1
                        // tries 6 and then 16.
                        laneGroupIndex += 10;
                        LGCandidate = SignalHCM2010SupportParseData.GetCurrentLaneGroup(laneGroupIndex, false);
                        if (LGCandidate != null && LGCandidate.mLaneGroupLanesNumber > 0)
                        {
                            temp = LGCandidate;
                            return temp;
                        }
                        break;
                    case 12:
                    case 14:
                    case 16:
                    case 18:
                        // A right-turn index falls back to its own thru movement, so 14 tries 4.
                        // No further candidate is tried.
                        laneGroupIndex = currentIndex - 10;
                        LGCandidate = SignalHCM2010SupportParseData.GetCurrentLaneGroup(laneGroupIndex, false);
                        if (LGCandidate != null && LGCandidate.mLaneGroupLanesNumber > 0)
                        {
                            temp = LGCandidate;
                            return temp;
                        }
                        break;
                }
            }
            // Reached only when no candidate qualified, including for indexes such as 9, 10, 11 or
            // 13 that no branch handles, so temp is still null.
            return temp;
        }
    }
}
