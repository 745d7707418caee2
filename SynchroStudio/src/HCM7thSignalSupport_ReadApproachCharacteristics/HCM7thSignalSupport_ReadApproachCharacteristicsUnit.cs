/*
 * Maps a movement index (left turns 1, 3, 5, 7; through movements 2, 4, 6, 8; right turns 12, 14,
 * 16, 18) to one lane group from the shared left, through and right lane group arrays, each
 * indexed by the slot of the approach that carries phase 2, 4, 6 or 8. A lookup happens only when
 * DoesCurrentLaneGroupExist confirms that a group exists for the index. The index is first turned
 * into a local approach index, and a terminating approach of a three-legged node gets its own
 * mapping. All other cases use the four-legged mapping. GetApproachCharacteristics calls this for
 * indices 1 to 18 with flagPhaseSettings false and skips a null result.
 */
using Synchro;
using SynchroStudio.Models.V12.Core;
using System.Linq;
using HCM7thSignalSupport_ParseData;
using HCM7thSignalSupport_ReadGeneralInputs;
using static HCM7thSignalSupport.HCM7thSignalSupportUnit;
using static HCM7thSignalSupport_ReadGeneralInputs.SignalHCM7thSupportGeneralInputs;

namespace HCM7thSignalSupport_ReadApproachCharacteristics
{
    /// <summary>
    /// This class contains methods for this namespace's class.
    /// </summary>
    public class HCM7thSignalSupport_ReadApproachCharacteristicsUnit
    {
        /// <summary>
        /// Gets the current szenario lane group.
        /// </summary>
        /// <param name="currentPhaseIndex"></param>
        /// <param name="flagPhaseSettings"></param>
        /// <returns></returns>
        public static TCLaneGroup GetApproachCharacteristicsCurrentLaneGroup(int currentPhaseIndex, bool flagPhaseSettings)
        {
            // The result stays null when no lane group exists for the index or when no case
            // matches, so the caller writes no approach values for that index.
            TCLaneGroup result = null;
            /* we check if the current lane group of current tabular LaneGroup exists - If not the returned obj is NULL*/
            if (SignalHCM7thSupportParseData.DoesCurrentLaneGroupExist(currentPhaseIndex, flagPhaseSettings) == true)
            {
                // if there is a 3-Legged node and the current approach index is terminating, the shared key-turn scenarios needs to be defined opposing to below logic, which applies for a four-legged signal
                if (SignalHCM7thSupportGeneralInputs.IsCurrentNodeThreeLegged() && SignalHCM7thSupportGeneralInputs.IsCurrentApproachTerminating(SignalHCM7thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    // Each case group below covers one approach: its left turn, its through
                    // movement and its right turn. For example, 1, 6 and 16 all read the slot of
                    // the approach with phase 6. In every group a return ends the method, so the
                    // four-legged switch at the end is never reached for these twelve indices.
                    switch (currentPhaseIndex)
                    {
                        // 3-legged signals terminating - shared left turn lane group holds no left turn at all, instead right-turn only
                        //east - use the west's right turns and other way 'round
                        case 1:
                        case 6:
                        case 16:
                            // The left-turn and right-turn indices read the same array slots as in
                            // the four-legged mapping. Only the through index behaves differently.
                            if (currentPhaseIndex == 1)
                                result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            else if (currentPhaseIndex == 6)
                            {
                                // On a terminating approach a through lane group may be missing.
                                // In that case the through index takes the left lane group
                                // instead. For example, with phase 6 and no through group, the
                                // left group of the phase-6 approach supplies the received lanes,
                                // bay length, parking and detector values.
                                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                else
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == 16)
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            // Returning here also returns null when the selected array slot is
                            // empty. There is no further fallback for this case.
                            return result;
                        //north - use the south's right turns and other way 'round
                        case 3:
                        case 8:
                        case 18:
                            // This is the approach with phase 8: index 3 is its left turn, 8 its
                            // through movement and 18 its right turn.
                            if (currentPhaseIndex == 3)
                                result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            else if (currentPhaseIndex == 8)
                            {
                                // The through index falls back to the left lane group in the same
                                // way as for the phase-6 approach.
                                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                else
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (currentPhaseIndex == 18)
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            return result;
                        case 5:
                        case 2:
                        case 12:
                            // This is the approach with phase 2: index 5 is its left turn, 2 its
                            // through movement and 12 its right turn.
                            if (currentPhaseIndex == 5)
                                result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            else if (currentPhaseIndex == 2)
                            {
                                // Through lane group first, then left lane group, as in the groups
                                // above.
                                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                else
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == 12)
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            return result;
                        case 7:
                        case 4:
                        case 14:
                            // This is the approach with phase 4: index 7 is its left turn, 4 its
                            // through movement and 14 its right turn.
                            if (currentPhaseIndex == 7)
                                result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            else if (currentPhaseIndex == 4)
                            {
                                // The last approach of the three-legged mapping uses the same
                                // through-then-left fallback.
                                if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                else
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == 14)
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            return result;
                        // An index outside the twelve movement cases, such as 9 or 13, leaves this
                        // switch with result still null. It then goes on to the flag-dependent
                        // switches below, where each path for such an index ends in a default case
                        // that returns null.
                        default:
                            break;
                    }

                    if (flagPhaseSettings)
                    {
                        switch (currentPhaseIndex)
                        {
                            // from east, shared left turns are from south of same leg 'round
                            case 2:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                return result;
                            //from north, shared left turns are from south of same leg 'round
                            case 4:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                return result;
                            //from west, shared left turns are from north of same leg 'round
                            case 6:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                return result;
                            //from south, shared left turns are from east of same leg 'round
                            case 8:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                return result;
                            default:
                                break;
                        }
                        switch (currentPhaseIndex)
                        {
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                                result = null;
                                return result;
                            case 12:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                return result;
                            case 14:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                return result;
                            case 16:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                return result;
                            case 18:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                return result;
                            default:
                                result = null;
                                return result;
                        }
                    }
                    else
                    {
                        switch (currentPhaseIndex)
                        {
                            // from west, shared left turns are from east of same leg 'round
                            case 1:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                return result;
                            //from north, shared left turns are from west of same leg 'round
                            case 3:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                return result;
                            //from east, shared left turns are from north of same leg 'round
                            case 5:
                                // first check shared key-turn approach, second check thru approach
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                return result;
                            //from south, shared left turns are from east of same leg 'round
                            case 7:
                                if (HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                    result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                else if (HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                    result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                return result;
                            //Right
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                result = null;
                                return result;
                            case 12:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                                return result;
                            case 14:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                                return result;
                            case 16:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                                return result;
                            case 18:
                                result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                                return result;
                            default:
                                result = null;
                                return result;
                        }
                    }
                }

                // Four-legged mapping. For the approach with phase P (2, 4, 6 or 8), the left turn
                // is (P + 3) mod 8 and the right turn is P + 10. For example, P = 2 gives left 5
                // and right 12, and P = 6 gives left 1 (9 mod 8) and right 16.
                switch (currentPhaseIndex)
                {
                    //from the east
                    case 5:
                        // The left turn from the approach with phase 2 is stored under index 5.
                        result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        break;
                    case 2:
                        // Unlike the three-legged branch, a missing through group is not replaced
                        // here. A null slot leaves the result null.
                        result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        break;
                    case 12:
                        // Right-turn indices are the through phase plus 10, which keeps them clear
                        // of the left and through indices 1 to 8.
                        result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        break;
                    //from the south
                    case 7:
                        // For the approach with phase 4 the left turn is index 7, because (4 + 3)
                        // mod 8 = 7.
                        result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        break;
                    case 4:
                        result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        break;
                    case 14:
                        result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        break;
                    //from the west
                    case 1:
                        // For the approach with phase 6, (6 + 3) mod 8 wraps to 1, so index 1 is
                        // its left turn.
                        result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        break;
                    case 6:
                        result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        break;
                    case 16:
                        result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        break;
                    //FROM THE NORTH
                    case 3:
                        // For the approach with phase 8, (8 + 3) mod 8 = 3, so index 3 is its left
                        // turn.
                        result = HCM7th_localLeftLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        break;
                    case 8:
                        result = HCM7th_localThruLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        break;
                    case 18:
                        result = HCM7th_localRightLaneGroup[HCM7th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        break;
                    // Any index that is not a movement index keeps result null, even when a lane
                    // group was reported to exist for it.
                    default:
                        break;
                }
            }
            // A group can be returned here that DoesCurrentLaneGroupExist confirmed while the
            // array slot chosen above is still null. Callers must check for null before reading
            // any field.
            return result;
        }
    }
}
