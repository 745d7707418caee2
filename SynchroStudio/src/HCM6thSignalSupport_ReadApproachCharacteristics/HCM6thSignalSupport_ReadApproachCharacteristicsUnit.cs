/*
 * Picks the lane group object for one HCM 6th phase index, so callers can read that movement's
 * lane-group data. The index is first screened by DoesCurrentLaneGroupExist. If it passes, the
 * method maps it to one of the shared static left, through or right lane-group arrays, indexed by
 * the approach constant tied to phase 2, 4, 6 or 8. Those arrays are only read here, so whatever
 * fills them for the current node must run before this is called. Approaches that pass both the
 * three-leg check and the terminating check take a path with fallbacks; all others use a
 * one-to-one switch.
 */
using System;
using static HCM6thSignalSupport.HCM6thSignalSupportUnit;


namespace HCM6thSignalSupport_ReadApproachCharacteristics
{

    /// <summary>
    /// Holds only a static lookup with no state of its own; every lane group it returns comes from
    /// arrays owned by HCM6thSignalSupportUnit.
    /// </summary>
    public class HCM6thSignalSupport_ReadApproachCharacteristicsUnit
    {
        /// <summary>
        /// Returns the lane group for currentPhaseIndex, or null in three cases: the existence
        /// check fails, the index matches none of the twelve direction phases named below, or the
        /// chosen array slot is itself null. flagPhaseSettings is passed on to the existence check,
        /// and the switch at the end does not look at it.
        /// </summary>
        public static SynchroStudio.Models.V12.Core.TCLaneGroup GetApproachCharacteristicsCurrentLaneGroup(Int32 currentPhaseIndex, bool flagPhaseSettings)
        {
            // Stays null unless a branch assigns it, and null is what callers see for an absent or
            // unknown movement.
            SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup = null;

            // No array is read unless the parse layer reports a lane group for this phase;
            // otherwise control goes straight to the final return with null.
            if (HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.DoesCurrentLaneGroupExist(currentPhaseIndex, flagPhaseSettings))
            {
                // Both conditions must hold: the node is three-legged, and the approach that
                // LookupLocalApproachIndex finds for this phase is terminating. On such an
                // approach a through phase may lack a through lane group of its own. The direction
                // blocks below therefore fall back to the left group of the same approach rather
                // than returning null.
                if (HCM6thSignalSupport_ReadGeneralInputs.SignalHCM6thSupportGeneralInputs.IsCurrentNodeThreeLegged()
                &&
                    HCM6thSignalSupport_ReadGeneralInputs.SignalHCM6thSupportGeneralInputs.IsCurrentApproachTerminating(HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    // All three eastbound phases resolve against the approach stored at
                    // INDEX_OF_APPROACH_WITH_PHASE_6. The southbound, westbound and northbound
                    // blocks repeat this pattern with the phase 8, 2 and 4 approach constants.
                    if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_LEFT)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_RIGHT))
                    {
                        if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_LEFT))
                        {
                            // The left-turn phase reads the left slot directly with no fallback,
                            // so an empty left slot yields null.
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[(int)HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND))
                        {
                            // For the through phase the through group wins when it is present.
                            // When that slot is null the left group of the same approach is used,
                            // so a leg holding only left and right groups still returns a group
                            // for its through phase.
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_RIGHT))
                        {
                            // The right-turn phase reads only the right slot, so a missing right
                            // group gives null even when other groups exist on the approach.
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }

                        // Returning here keeps the eastbound result from being reassigned by any
                        // later block, whichever of the three slots was used.
                        return currentLaneGroup;
                    }

                    // Southbound phases use the same left, through-with-left-fallback, right
                    // mapping, but against the approach indexed by INDEX_OF_APPROACH_WITH_PHASE_8.
                    if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_LEFT)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_RIGHT))
                    {
                        if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_LEFT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND))
                        {
                            // As for eastbound, the through slot is tried first and the left slot
                            // second. If both are null, the method returns null for this through
                            // phase.
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_RIGHT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }

                        // Early return, so a southbound index ends here whether or not a group was
                        // found.
                        return currentLaneGroup;
                    }

                    // Westbound phases resolve against the approach at
                    // INDEX_OF_APPROACH_WITH_PHASE_2, the same approach the general switch uses
                    // for westbound.
                    if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_LEFT)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_RIGHT))
                    {
                        if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_LEFT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND))
                        {
                            // The through phase prefers its own through group and falls back to
                            // the westbound left group only when the through slot is null.
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_RIGHT))
                        {
                            // The right phase has no fallback, so a westbound approach without a
                            // right group returns null for this index.
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }

                        return currentLaneGroup;
                    }

                    // Northbound phases resolve against the approach at
                    // INDEX_OF_APPROACH_WITH_PHASE_4, completing the four direction blocks for
                    // terminating legs.
                    if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_LEFT)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_RIGHT))
                    {
                        if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_LEFT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND))
                        {
                            // Same through-then-left order as the other directions. A northbound
                            // approach with only a left group therefore returns that left group
                            // for both its left and through phases.
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_RIGHT))
                        {
                            // Right phase maps one-to-one onto the northbound right slot.
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }

                        return currentLaneGroup;
                    }

                    if (flagPhaseSettings)
                    {
                        if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND))
                        {
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND))
                        {
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND))
                        {
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND))
                        {
                            if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_LEFT)
                            ||
                            currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_LEFT)
                            ||
                            currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_LEFT)
                            ||
                            currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_LEFT))
                        {
                            currentLaneGroup = null;
                        }
                        else
                        {
                            if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_RIGHT))
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_RIGHT))
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_RIGHT))
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_RIGHT))
                            {
                                currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        return currentLaneGroup;
                    }

                    if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_LEFT))
                    {
                        if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                    }
                    else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_LEFT))
                    {
                        if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                    }
                    else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_LEFT))
                    {
                        if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                    }
                    else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_LEFT))
                    {
                        if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                    else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND)
                        ||
                        currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND))
                    {
                        currentLaneGroup = null;
                    }
                    else
                    {
                        if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_RIGHT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_RIGHT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_RIGHT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == ((int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_RIGHT))
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }

                    return currentLaneGroup;
                }//HCM6thSignalSupport_ReadGeneralInputs.SignalHCM6thSupportGeneralInputs.IsCurrentNodeThreeLegged()

                // This switch covers the other cases: the node is not three-legged, or the
                // approach is not terminating. Each direction phase maps straight to one slot with
                // no fallback. Left phases read the left array, through phases the through array
                // and right phases the right array, at the approach constant for phase 2
                // (westbound), 4 (northbound), 6 (eastbound) or 8 (southbound). An index matching
                // no case leaves the result null.
                switch (currentPhaseIndex)
                {
                    // Westbound movements here read the approach at
                    // INDEX_OF_APPROACH_WITH_PHASE_2, the same slot index the terminating-leg path
                    // uses.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_LEFT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            break;
                        }
                    // Unlike the terminating-leg path, a null through slot is returned as null
                    // here rather than replaced by the left group.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            break;
                        }
                    // The right slot is read as is, so callers must handle a null result for
                    // approaches without a right group.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_WESTBOUND_RIGHT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2];
                            break;
                        }
                    // Northbound movements all use the approach at INDEX_OF_APPROACH_WITH_PHASE_4.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_LEFT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            break;
                        }
                    // A null through slot on this approach gives null, with no fallback to the
                    // northbound left group.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            break;
                        }
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_NORTHBOUND_RIGHT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4];
                            break;
                        }
                    // Eastbound movements all use the approach at INDEX_OF_APPROACH_WITH_PHASE_6.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_LEFT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            break;
                        }
                    // The through slot is read without a null check, so a missing eastbound
                    // through group comes back as null.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            break;
                        }
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_EASTBOUND_RIGHT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6];
                            break;
                        }
                    // Southbound movements all use the approach at INDEX_OF_APPROACH_WITH_PHASE_8.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_LEFT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localLeftLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        }
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localThruLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        }
                    // The last case ends the twelve direction phases handled here; any other index
                    // falls out of the switch with the result still null.
                    case (int)GrapHelpUnit.HCM6th_PHASES.HCM6th_SOUTHBOUND_RIGHT:
                        {
                            currentLaneGroup = HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_localRightLaneGroup[HCM6thSignalSupport.HCM6thSignalSupportUnit.HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8];
                            break;
                        }
                }
            }
            // Reached after the switch, or with null when the existence check failed. The
            // terminating-leg path never gets here, because every branch inside it returns on its
            // own.
            return currentLaneGroup;
        }

    }
}
