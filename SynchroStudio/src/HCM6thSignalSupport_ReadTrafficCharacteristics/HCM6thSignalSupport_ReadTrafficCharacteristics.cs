/*
 * Turns a movement index into a lane group of the current intersection. It reads the static left,
 * through and right lane-group arrays in HCM6thSignalSupportUnit, so their contents at call time
 * decide the result. Odd indices 1 to 7 are left turns, even indices 2 to 8 are through movements,
 * and 12 to 18 are right turns, each tied to the approach carrying a given phase.
 * GetNeighbourLaneGroup uses the same numbering. It derives one or two related indices, asks
 * SignalHCM6thSupportParseData.GetCurrentLaneGroup for each, and keeps the first lane group that
 * has at least one lane.
 */
namespace HCM6thSignalSupport_ReadTrafficCharacteristics
{
    public class HCM6thSignalSupport_ReadTrafficCharacteristicsUnit
    {
        #region static method _GetCurrentLaneGroup
        /// <summary>
        /// Picks a lane group with a chain of mutually exclusive tests; an index matches at most
        /// one test, so the order of the blocks does not change the result. Any index other than
        /// 1–8 or 12, 14, 16, 18 returns null, and so does a matching index whose array slot is
        /// empty.
        /// </summary>
        public static SynchroStudio.Models.V12.Core.TCLaneGroup _GetCurrentLaneGroup(int currentPhaseIndex)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup aLaneGroup = null;
            // Left turns are paired crosswise: index 1 reads the left group of the phase-6
            // approach, 3 the phase-8 approach, 5 the phase-2 approach and 7 the phase-4 approach.
            if ((currentPhaseIndex == 1) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if ((currentPhaseIndex == 3) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            if ((currentPhaseIndex == 5) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if ((currentPhaseIndex == 7) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            // Through movements use the approach whose phase equals the index; for example, index
            // 4 reads the through group of the phase-4 approach.
            if ((currentPhaseIndex == 2) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if ((currentPhaseIndex == 4) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if ((currentPhaseIndex == 6) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if ((currentPhaseIndex == 8) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            // Right turns are the through index plus 10: index 12 reads the right group of the
            // phase-2 approach, and 18 reads that of the phase-8 approach.
            if ((currentPhaseIndex == 12) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
            }
            if ((currentPhaseIndex == 14) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
            }
            if ((currentPhaseIndex == 16) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
            }
            if ((currentPhaseIndex == 18) && (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null))
            {
                aLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
            }
            return aLaneGroup;
        }
        #endregion
        #region static method GetNeighbourLaneGroup
        /// <summary>
        /// Searches for a lane group related to the given movement index, trying candidates in a
        /// fixed order. It returns the first non-null candidate whose mLaneGroupLanesNumber is
        /// above zero. It returns null if no candidate qualifies or if the index falls in no
        /// branch, such as 9, 10 or 11.
        /// </summary>
        public static SynchroStudio.Models.V12.Core.TCLaneGroup GetNeighbourLaneGroup(int currentIndex, SynNodeSUnit.TSSignal currentNode)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup = null;
            SynchroStudio.Models.V12.Core.TCLaneGroup returnLaneGroup;
            int aGlobalIndex = 0;

            // Even indices up to 8 first try a left-turn index, then the right-turn index 10 above
            // them. Traced: 2 gives (2+3)%8 = 5, then 12; 4 gives 7, then 14; 6 gives 9%8 = 1,
            // then 16; 8 gives 11%8 = 3, then 18.
            if ((currentIndex <= 8) && (currentIndex % 2 == 0))
            {
                aGlobalIndex = (currentIndex + 3) % 8;
                if (aGlobalIndex == 0)
                {
                    aGlobalIndex = 8;
                }
                returnLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(aGlobalIndex, false);
                if (returnLaneGroup != null)
                {
                    if (returnLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = returnLaneGroup;
                        return currentLaneGroup;
                    }
                }
                aGlobalIndex = currentIndex + 10;
                returnLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(aGlobalIndex, false);
                if (returnLaneGroup != null)
                {
                    if (returnLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = returnLaneGroup;
                        return currentLaneGroup;
                    }
                }
            }
            else if ((currentIndex == 1) || (currentIndex == 3) ||
                (currentIndex == 5) || (currentIndex == 7))
            {
                // Odd (left-turn) indices first try a through index, then the right-turn index 10
                // above it. Traced: 1 gives 6, then 16; 3 gives 8%8 = 0, which is mapped to 8,
                // then 18; 5 gives 2, then 12; 7 gives 4, then 14.
                aGlobalIndex = (currentIndex + 5) % 8;
                if (aGlobalIndex == 0)
                {
                    aGlobalIndex = 8;
                }
                returnLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(aGlobalIndex, false);
                if (returnLaneGroup != null)
                {
                    if (returnLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = returnLaneGroup;
                        return currentLaneGroup;
                    }
                }
                // The 10 is added to the derived through index, not to currentIndex, so the
                // fallback is the right turn that belongs to that through movement.
                aGlobalIndex = aGlobalIndex + 10;
                returnLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(aGlobalIndex, false);
                if (returnLaneGroup != null)
                {
                    if (returnLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = returnLaneGroup;
                        return currentLaneGroup;
                    }
                }
            }
            else if ((currentIndex == 12) || (currentIndex == 14) ||
                (currentIndex == 16) || (currentIndex == 18))
            {
                // Right-turn indices fall back only to the through movement 10 below them (14
                // gives 4), with no second candidate.
                aGlobalIndex = currentIndex - 10;
                returnLaneGroup = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.GetCurrentLaneGroup(aGlobalIndex, false);
                if (returnLaneGroup != null)
                {
                    if (returnLaneGroup.mLaneGroupLanesNumber > 0)
                    {
                        currentLaneGroup = returnLaneGroup;
                        return currentLaneGroup;
                    }
                }
            }
            // Reached when every candidate was null or had no lanes; currentLaneGroup is still
            // null here.
            return currentLaneGroup;
        }
        #endregion
    }
}
