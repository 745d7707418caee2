/*
 * Picks the lane group whose approach characteristics go with one signal phase index, reading
 * shared left, through and right lane-group arrays, each indexed by the approach that carries
 * phase 2, 4, 6 or 8. A single static method does the work: it first asks the parse-data helper
 * whether a lane group exists for the phase, then chooses a mapping. A three-legged node with a
 * terminating approach gets a mapping in which a missing through group falls back to the left
 * group. Every other case uses a plain one-to-one switch. The result is null when no group exists
 * or the index is not mapped, and it depends on whatever the arrays and approach-index constants
 * hold at the time of the call.
 */
using StreetSimAPI;
using SynchroStudio.Models.V12.Core;
using HCM2010SignalSupport_ParseData;
using HCM2010SignalSupport_ReadGeneralInputs;
using HCM2010SignalSupport;
using static HCM2010SignalSupport.HCM2010SignalSupportUnit;
using Syrolio.BasicLibrary.Logging;
using DevExpress.XtraPrinting.Native;
using SynchroModel = Synchro.Models.V12;
using System.Windows;

namespace HCM2010SignalSupport_ReadApproachCharacteristics
{
    /// <summary>
    /// Holds no instance state; the only member is static and reads the lane-group arrays and
    /// approach-index constants brought in through the static using of HCM2010SignalSupportUnit.
    /// </summary>
    public class HCM2010SignalSupport_ReadApproachCharacteristicsUnit
    {

        /// <summary>
        /// Left-turn phases 1, 3, 5 and 7 pair with the approaches of through phases 6, 8, 2 and 4.
        /// Right-turn indices are the through phase plus 10 (12, 14, 16, 18). flagPhaseSettings is
        /// passed to the existence check and picks between phase-setting and volume handling in the
        /// terminating-approach path.
        /// </summary>
        public static TCLaneGroup GetApproachCharacteristicsCurrentLaneGroup(int currentPhaseIndex, bool flagPhaseSettings)
        {
            // Starts as null so that every path that assigns nothing returns null, including the
            // case where the existence check fails.
            TCLaneGroup TCLanegroupForCurrentPhase = null;

            // When this check is false, no branch runs and the method falls straight to the final
            // return with null.
            if (HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.DoesCurrentLaneGroupExist(currentPhaseIndex, flagPhaseSettings))
            {
                //special case for 3 leg intersection to fix phase assignment for east-west street order
                //NOTE: once again west approach takes the role of north approach for phasing
                //In this case however west is a terminating approach
                //For this case we want to mimic a four-leg (with uncontrolled north approach) phasing scheme
                //and "turn" as much of the volume onto the "scheduled to be uncontrolled approach"
                //The field SignalBaseHasNoNorthApproach must evaluate true
                //The flow option HCM 2010 Intersection Mode must evaluate to Force No Control on the Synchro UI.
                //The field HCM2010Approach controlling the West ---> East pathway must evaluate to Uncontrolled
                if (SignalHCM2010SupportGeneralInputs.IsCurrentNodeThreeLegged() == true && SignalHCM2010SupportGeneralInputs.IsCurrentApproachTerminating(SignalHCM2010SupportParseData.LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    // Indices 1, 6 and 16 all read from the approach that carries phase 6: its
                    // left, through and right lane groups respectively. Indices that are not in
                    // any of the four sets skip all four blocks and reach the flagPhaseSettings
                    // code below.
                    if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
                    {
                        if (currentPhaseIndex == 1)
                        {
                            // The left-turn phase takes the left group directly, with no fallback,
                            // so a null left entry is returned as null.
                            TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            // If the phase-6 approach has no separate through group, the through
                            // phase takes the left group instead, so that movement still gets
                            // characteristics. For example, with a null through entry and a
                            // non-null left entry, index 6 returns that left group here, while the
                            // four-leg switch below would return null for the same input.
                            if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else //currentPhase == 16
                        {
                            // The right-turn index takes the right group directly. If the entry is
                            // null, the method returns null without trying another group.
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        // Returns at once, so none of the later branches for this node type are
                        // consulted for these three indices.
                        return TCLanegroupForCurrentPhase;
                    }
                    // Same pattern for the approach carrying phase 8: 3 is its left-turn phase, 8
                    // is through with a left fallback, and 18 is right.
                    if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
                    {
                        if (currentPhaseIndex == 3)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            // The through-to-left fallback works the same way as for phase 6,
                            // keyed on the phase-8 approach.
                            if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else //currentPhase == 18
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        return TCLanegroupForCurrentPhase;
                    }
                    // Same pattern for the approach carrying phase 2: 5 is its left-turn phase, 2
                    // is through with a left fallback, and 12 is right.
                    if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
                    {
                        if (currentPhaseIndex == 5)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 2)
                        {
                            if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else //currentPhase == 12
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        return TCLanegroupForCurrentPhase;
                    }
                    // Same pattern for the approach carrying phase 4: 7 is its left-turn phase, 4
                    // is through with a left fallback, and 14 is right.
                    if (currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
                    {
                        if (currentPhaseIndex == 7)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else //currentPhase == 14
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        return TCLanegroupForCurrentPhase;
                    }
                    //this is a special case for splitting out the northbound phases when the north approach terminates.
                    //Because of the split we want to get the appropriate laneGroup for 
                    //the northbound lane.
                    //This only applies to a HCM 2010 ringBarrier calculation and would apply to either a NB or a SB approach with the 
                    //HCM 2010 option set to "Force North/South Mode."
                    //This expression handles the Force mode for phase settings and not volumes.
                    if (flagPhaseSettings)
                    {
                        // In this phase-settings chain, the even through-phase indices try the
                        // left group first and the through group second, the reverse of the order
                        // used in the blocks above. If both are null, the variable stays null.
                        if (currentPhaseIndex == 2)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        //halt all volumes after here since we are focused only on phase assignment
                        else if (currentPhaseIndex == 1 || currentPhaseIndex == 3 || currentPhaseIndex == 5 || currentPhaseIndex == 7)
                        {
                            // Left-turn phase indices are given null explicitly in this chain, so
                            // the caller gets no lane group for them.
                            TCLanegroupForCurrentPhase = null;
                        }
                        else if (currentPhaseIndex == 12)
                        {
                            // Right-turn indices map directly to the right group of the paired
                            // approach, exactly as in the earlier blocks.
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 18)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                        }

                        // Returns whatever the chain selected. The result is null when no listed
                        // index matched or the chosen entries were null.
                        return TCLanegroupForCurrentPhase;
                    }

                    //NOTE
                    //Left and thru components are now included because volume is an allowed field to update for term approach
                    else //process for volumes - include left and thru movements
                    {
                        //This expression handles the Force mode for volumes and not phases.
                        if (currentPhaseIndex == 5)
                        {
                            // In the volume chain, the roles swap: left-turn indices take the
                            // paired approach's left group, falling back to its through group.
                            // Index 5 reads the approach carrying phase 2, 7 reads phase 4, 1
                            // reads phase 6, and 3 reads phase 8.
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                        }
                        else if (currentPhaseIndex == 7)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                        }
                        else if (currentPhaseIndex == 1)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                        }
                        else if (currentPhaseIndex == 3)
                        {
                            if (HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                            else if (HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                        {
                            // The through-phase indices get null in the volume chain, the opposite
                            // of the phase-settings chain, where the left-turn indices are the
                            // ones set to null.
                            TCLanegroupForCurrentPhase = null;
                        }
                        else if (currentPhaseIndex == 12)
                        {
                            // The right-turn indices keep the same direct right-group mapping as
                            // in every other chain.
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 18)
                        {
                            TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                        }

                        // Returns the volume chain's selection, null when nothing matched.
                        return TCLanegroupForCurrentPhase;
                    }
                }
                //normal process for 4-leg
                else
                {
                    // This branch runs whenever the node is not three-legged or the looked-up
                    // approach is not terminating, so it also covers the non-terminating
                    // approaches of a three-legged node. It is a strict one-to-one lookup with no
                    // fallback between groups. A null array entry is returned as is, and any index
                    // other than the twelve cases leaves the result null.
                    switch (currentPhaseIndex)
                    {
                        // Index 5 is the left-turn phase that pairs with the approach carrying
                        // phase 2, so it reads that approach's left group.
                        case 5:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                                break;
                            }
                        case 2:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                                break;
                            }
                        // Right-turn index 12 is through phase 2 plus 10, so it reads the right
                        // group of the same approach.
                        case 12:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_2];
                                break;
                            }
                        // Index 7 pairs with the approach carrying phase 4.
                        case 7:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                                break;
                            }
                        case 4:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                                break;
                            }
                        case 14:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_4];
                                break;
                            }
                        // Index 1 pairs with the approach carrying phase 6.
                        case 1:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                                break;
                            }
                        case 6:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                                break;
                            }
                        case 16:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_6];
                                break;
                            }
                        // Index 3 pairs with the approach carrying phase 8.
                        case 3:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localLeftLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                                break;
                            }
                        case 8:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localThruLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                                break;
                            }
                        case 18:
                            {
                                TCLanegroupForCurrentPhase = HCM2010_localRightLaneGroup[INDEX_OF_APPROACH_WITH_PHASE_8];
                                break;
                            }
                    }
                }
            }
            // Reached by the four-leg switch and by a failed existence check. In the second case
            // the result is still the initial null.
            return TCLanegroupForCurrentPhase;
        }
    }
}
