/*
 * Turns one signalized node into the input structure for an HCM 2010 signal analysis, and maps the
 * node's approaches and lane groups onto four local approach slots keyed by phase.
 * ReadSynchroInput runs a fixed chain of readers that each fill part of the by-reference
 * parameters, stopping at the first non-empty message, which it returns as the error text.
 * IdentifyApproachesAndLaneGroupsAtCurrentIntersection fills the static approach array and the
 * left, thru and right lane-group arrays in HCM2010SignalSupportUnit, slots 1 to 4, with slot k
 * tied to thru phase 2k. Most other methods only read those arrays, so they see whatever that
 * method last stored for whichever node it last processed. They translate between lane groups and
 * a phase index in which left phases are 1, 3, 5 and 7, thru phases are 2, 4, 6 and 8, and right
 * turns are the thru phase plus 10.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using System.Xml.Xsl;
using System.Xml.XPath;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.PivotGrid;
using DevExpress.XtraReports.UI;
using System.Collections.Concurrent;
using System.Windows.Threading;
using HCM2010SignalSupport;

namespace HCM2010SignalSupport_ParseData
{
    /// <summary>
    /// Has only static members, so the instance made by the empty constructor carries no state. The
    /// state these methods share lives in the static arrays of HCM2010SignalSupportUnit.
    /// </summary>
    public class SignalHCM2010SupportParseData
    {
        public SignalHCM2010SupportParseData()
        {
        }

        /// <summary>
        /// Fills parameters from currentNode by calling seven readers in a fixed order. Each reader
        /// returns String.Empty on success or a message on failure. The first message ends the
        /// chain, so later readers never run and parameters can be left partly filled. bShowErr is
        /// passed on only to the lanes-and-volumes reader and the phase-settings reader; the others
        /// take no such flag.
        /// </summary>
        public static string ReadSynchroInput(SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters, bool bShowErr = true)
        {
            // String.Empty is the success marker for every step; any other value is treated as an
            // error message and handed back unchanged.
            string ret = String.Empty;            
            // Lanes and volumes are read first, and a failure here skips every remaining reader.
            ret = HCM2010SignalSupport_ReadLanesAndVolumes.SignalHCM2010SupportLanesAndVolumes.GetLanesAndVolumes(currentNode, bShowErr, ref parameters);

            // The same test-and-return pattern follows each reader below, so the order of the
            // calls fixes which error the caller sees when several inputs are bad.
            if (ret != String.Empty)
            {
                return ret;
            }

            ret = HCM2010SignalSupport_ReadGeneralInputs.SignalHCM2010SupportGeneralInputs.GetGeneralInputs(currentNode, ref parameters);

            if (ret != String.Empty)
            {
                return ret;
            }

            ret = HCM2010SignalSupport_ReadPhaseSettings.SignalHCM2010SupportPhaseSettings.GetPhaseSettings(currentNode, ref parameters, bShowErr);

            if (ret != String.Empty)
            {
                return ret;
            }

            ret = HCM2010SignalSupport_ReadTrafficCharacteristics.SignalHCM2010SupportTrafficCharacteristics.GetTrafficCharacteristics(currentNode, ref parameters);

            if (ret != String.Empty)
            {
                return ret;
            }

            ret = HCM2010SignalSupport_ReadApproachCharacteristics.SignalHCM2010SupportApproachCharacteristics.GetApproachCharacteristics(currentNode, ref parameters);

            if (ret != String.Empty)
            {
                return ret;
            }

            ret = HCM2010SignalSupport_ReadCalibrationParameters.SignalHCM2010SupportCalibrationParameters.GetCalibrationParameters(currentNode, ref parameters);

            if (ret != String.Empty)
            {
                return ret;
            }

            // Runs last. It writes defaults into the coordination fields before setting them, so
            // it does not rely on the earlier readers having touched those fields.
            ret = HCM2010SignalSupport_ParseData.
                SignalHCM2010SupportParseData.GetActCoordParameters(currentNode, ref parameters);

            return ret;
        }

        /// <summary>
        /// Builds the local view of the intersection in HCM2010SignalSupportUnit's static arrays.
        /// It returns String.Empty when the layout fits the four-slot model, or a message
        /// otherwise. Slot k gets the one node approach that serves thru phase 2k or, failing that,
        /// its paired left phase. The number of filled slots must then equal the number of node
        /// approaches that have lanes. Finally, the active lane groups of each filled slot are
        /// sorted into the left, thru and right arrays. The lookups below read these arrays, so
        /// this method must run for a node before they are used on it.
        /// </summary>
        public static string IdentifyApproachesAndLaneGroupsAtCurrentIntersection(SynNodeSUnit.TSSignal currentNode)
        {
            string ret = string.Empty;
            int approachesCounter = 0;
            int laneGroupsCounter = 0;
            GrapHelpUnit.DirectionEnum dir;
                    
            // All four approach slots are cleared first, so a node processed earlier cannot leave
            // an approach behind when this node has fewer. The lane-group arrays are cleared only
            // in the last loop, so an early return below leaves them as the previous call set
            // them.
            for (int k = 1; k <= 4; k++)
            {
                HCM2010SignalSupportUnit.HCM2010_localApproaches[k] = null;
            }

            // k walks the thru phases: k = 1, 2, 3, 4 checks phases 2, 4, 6, 8, and the result
            // lands in slot k.
            for (int k = 1; k <= 4; k++)
            {
                // Counts the node approaches on which phase 2k appears in a lane group's protected
                // row. Lane groups of the three excluded turn types are not counted.
                approachesCounter = HowManyApproachesDoesCurrentPhaseOccurOn(2 * k, currentNode);

                // A count of two or more means one phase drives several approaches, which the
                // four-slot model cannot hold.
                if (approachesCounter > 1)//more than one approach for same phase
                {
                    //first stage of checking
                    ret = "HCM 2010 Research does not support Non-NEMA phasing.";
                    return ret;
                }
                else if (approachesCounter == 1)
                {
                    // Exactly one approach carries the phase, so that approach becomes slot k.
                    HCM2010SignalSupportUnit.HCM2010_localApproaches[k] = GetApproachWithCurrentPhase(2 * k, currentNode);
                }
                else
                {
                    // No approach carries the thru phase, so the paired left phase is tried
                    // instead. GetCorrespondingLeft maps 2→5, 4→7, 6→1 and 8→3. For the left
                    // phase, a count of 1 fills the slot, a count of 2 or more is rejected, and 0
                    // leaves the slot null.
                    approachesCounter = HowManyApproachesDoesCurrentPhaseOccurOn(GetCorrespondingLeft(2 * k), currentNode);

                    if (approachesCounter != 0)
                    {
                        if (approachesCounter == 1)
                        {
                            HCM2010SignalSupportUnit.HCM2010_localApproaches[k] = GetApproachWithCurrentPhase(
                                GetCorrespondingLeft(2 * k), currentNode);
                        }
                        else if (approachesCounter >= 2)
                        {
                            //first stage of checking
                            ret = "HCM 2010 Research does not support Non-NEMA phasing.";
                            return ret;
                        }
                    }
                }
            }

            // Second check: the number of filled slots must match the number of node approaches,
            // in slots 1 to 9, that have at least one lane. Example: a node with four laned
            // approaches where neither phase 8 nor phase 3 is found fills only three slots, so 3
            // against 4 returns the message.
            approachesCounter = 0;

            for (int k = 1; k <= 4; k++)
            {
                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k] != null)
                {
                    approachesCounter++;
                }
            }

            laneGroupsCounter = 0;

            // laneGroupsCounter is reused here to count laned node approaches, not lane groups.
            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && currentNode.mApproachs[k].GetNumberOfLanes() > 0)
                {
                    laneGroupsCounter++;
                }
            }

            if (approachesCounter != laneGroupsCounter)
            {
                //second stage of checking
                ret = "HCM 2010 Research does not support Non-NEMA phasing.";
                return ret;
            }


            // The three lane-group entries are cleared for every k, including empty slots, so an
            // empty approach slot always ends with left, thru and right all null.
            for (int k = 1; k <= 4; k++)
            {
                HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] = null;
                HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] = null;
                HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] = null;

                if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k] != null)
                {
                    // A lane group counts as active when it has volume, has lanes, or is flagged
                    // as shared by settings. The active count picks which placement rule below is
                    // used. Directions are walked from LN_LEFT_TURN_2 up to LN_RIGHT_TURN in enum
                    // order, and each enum value is used as the lngrps index.
                    laneGroupsCounter = 0;
                    dir = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;

                    while (dir <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN)
                    {
                        // A null entry in lngrps means the approach has no lane group for that
                        // direction, so it is skipped rather than counted.
                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir].mIsSharedBySettings)
                            {
                                laneGroupsCounter++;
                            }
                        }

                        dir = dir + 1;
                    }

                    // With exactly three active groups, placement follows enum order alone: the
                    // first one found becomes left, the second thru and the third right, whatever
                    // their actual directions.
                    if (laneGroupsCounter == 3)
                    {
                        dir = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;

                        while (dir <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN)
                        {
                            // This uses the same activity test as the counting pass, so the same
                            // three groups are found again in the same order.
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir] != null &&
                                (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir].mIsSharedBySettings))
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] == null)
                                {
                                    HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] == null)
                                {
                                    HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir];
                                }
                                else
                                {
                                    HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)dir];
                                }
                            }
                            dir = dir + 1;
                        }
                    }
                    else if (laneGroupsCounter == 2)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU];
                            }
                        }

                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN];
                            }
                        }

                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE].laneGroupScenario.mLaneGroupVolume > 0 
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE].mIsSharedBySettings)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] == null)
                                {
                                    HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE];
                                }
                                else
                                {
                                    HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE];
                                }
                            }
                        }

                        // LN_RIGHT_TURN is checked before LN_RIGHT_TURN_OPPOSE, so it claims the
                        // right slot first.
                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN];
                            }
                        }

                        // The opposing right turn takes the right slot only if it is still empty.
                        // When both right directions are active, the plain right turn keeps the
                        // right slot and this one moves into thru.
                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE] != null &&(
                             (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE].laneGroupScenario.mLaneGroupVolume > 0) ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE].mLaneGroupLanesNumber > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE].mIsSharedBySettings))
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] == null)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE];
                            }
                            else
                            {
                                HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE];
                            }
                        }
                    }
                    else if (laneGroupsCounter == 1)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN];
                            }
                        }

                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE].laneGroupScenario.mLaneGroupVolume > 0 || 
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_OPPOSE];
                            }
                        }

                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_THRU];
                            }
                        }

                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE] != null)
                        {
                            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE].mIsSharedBySettings)
                            {
                                HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_OPPOSE];
                            }
                        }

                        if (HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN] != null &&(
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume > 0 ||
                                HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mLaneGroupLanesNumber > 0
                                || HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].mIsSharedBySettings))
                        {
                            HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k] = HCM2010SignalSupportUnit.HCM2010_localApproaches[k].lngrps[(byte)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN];
                        }
                    }
                    else if (laneGroupsCounter > 3 || laneGroupsCounter < 0)
                    {
                        ret = "HCM 2010 Research does not support the number of movements on current approach.";
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reverse of GetCurrentLaneGroup: finds which local slot and role hold currentLaneGroup
        /// and returns its phase index. A left match gives the paired left phase, a thru match
        /// gives 2k, and a right match gives 2k + 10. Slots are searched from 1 to 4, and left,
        /// thru, right within each slot, so the first match wins. Returns NOT_DEFINED when
        /// currentNode is null or nothing matches. The node is only tested for null; the search
        /// itself reads the static arrays.
        /// </summary>
        public static int GetCurrentLocalIndex(SynNodeSUnit.TSSignal currentNode, SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            int ret = HCM2010SignalSupportUnit.NOT_DEFINED;

            if (currentNode == null)
            {
                return ret;
            }

            for (int k = 1; k <= 4; k++)
            {
                // AreLaneGroupsEqual compares fields, so a group differing from the stored one in
                // volume or lane count does not match here.
                if (AreLaneGroupsEqual(HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[k], currentLaneGroup))
                {
                    // On a three-legged node whose opposite slot is empty, the left index is
                    // computed directly as (2k + 3) % 8, with 0 turned into 8. Example: k = 3
                    // gives 9 % 8 = 1. This gives the same numbers as GetCorrespondingLeft(2 * k)
                    // in the common case.
                    if (HCM2010SignalSupport_ReadGeneralInputs.SignalHCM2010SupportGeneralInputs.IsCurrentNodeThreeLegged() && HCM2010SignalSupportUnit.HCM2010_localApproaches
                        [GetCorrespondingOppositeLocalApproachIndex(k)] == null)
                    {
                        ret = (2 * k + 3) % 8;

                        if (ret == 0)
                        {
                            ret = 8;
                        }

                        return ret;
                    }

                    //common case
                    ret = GetCorrespondingLeft(2 * k);

                    return ret;
                }

                if (AreLaneGroupsEqual(HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[k], currentLaneGroup))
                {
                    // Thru lane groups use their slot's thru phase, so slot 2 gives 4.
                    ret = 2 * k;

                    return ret;
                }

                if (AreLaneGroupsEqual(HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[k], currentLaneGroup))
                {
                    // Right turns are numbered as the thru phase plus 10, so slots 1 to 4 give 12,
                    // 14, 16 and 18. LookupLocalApproachIndex and GetCurrentLaneGroup use the same
                    // numbers.
                    ret = 2 * k + 10;

                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps a thru phase to its paired left phase with (p + 3) mod 8, turning a zero remainder
        /// into 8: 2→5, 4→7, 6→1 and 8→3. Any input of the form 8n + 5 also reaches the zero case;
        /// for example, 5 gives 8 % 8 = 0, which becomes 8.
        /// </summary>
        public static int GetCorrespondingLeft(int thruPhaseIndex)
        {
            int ret = (thruPhaseIndex + 3) % 8;

            if (ret == 0)
            {
                ret = 8;
            }

            return ret;
        }

        /// <summary>
        /// Two approaches are equal when both are null, or when their source node, destination node
        /// and approach id all match. One null against one non-null is never equal.
        /// LookupCurrentNodeApproachID uses this to find a local slot's approach among the node's
        /// own approaches.
        /// </summary>
        public static bool AreApproachesEqual(SynchroStudio.Models.V12.Core.TCApproach currentNodeApproach, SynchroStudio.Models.V12.Core.TCApproach localApproach)
        {
            if (currentNodeApproach == null && localApproach == null)
            {
                return true;
            }
            else if (currentNodeApproach == null && localApproach != null || currentNodeApproach != null && localApproach == null)
            {
                return false;
            }

            // Only these three ids are compared. Lanes and lane groups play no part, so two
            // approach objects with the same ids count as the same approach.
            if (currentNodeApproach.mAppSourceNodeId == localApproach.mAppSourceNodeId && currentNodeApproach.mAppDestinNodeId == localApproach.mAppDestinNodeId
                && currentNodeApproach.mApproachId == localApproach.mApproachId)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Identity test for lane groups, field by field: node, approach, direction, destination
        /// node, destination approach, volume and lane count must all agree. Unlike
        /// AreApproachesEqual, two nulls compare unequal, so an empty slot never matches a null
        /// argument in GetCurrentLocalIndex.
        /// </summary>
        public static bool AreLaneGroupsEqual(SynchroStudio.Models.V12.Core.TCLaneGroup firstLaneGroup, SynchroStudio.Models.V12.Core.TCLaneGroup secondLaneGroup)
        {
            if (firstLaneGroup == null || secondLaneGroup == null)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
            {
                return false;
            }

            if (firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
            {
                return false;
            }

            if (firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
            {
                return false;
            }

            // Because volume is compared, two groups at the same position but with different
            // demand are treated as different lane groups.
            if (firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
            {
                return false;
            }

            if (firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
            {
                //In HCM2010 there is no such a concept "lane" - they are actually lane groups
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tells whether the movement for a phase index is present in the local lane-group arrays;
        /// GetCurrentLaneGroup calls it before picking a group. There are two regimes. The first
        /// covers a terminating approach on a three-legged node. The second covers every other
        /// case: a left phase checks the left slot of its paired approach, a thru phase checks its
        /// thru slot, and a right index defers to CheckIfRightLaneGroupExist. flagPhaseSettings
        /// matters only in the first regime.
        /// </summary>
        public static bool DoesCurrentLaneGroupExist(int currentPhaseIndex, bool flagPhaseSettings)
        {
            bool ret = false;

            // LookupLocalApproachIndex turns the phase index into the local slot whose terminating
            // status is tested.
            if (HCM2010SignalSupport_ReadGeneralInputs.SignalHCM2010SupportGeneralInputs.IsCurrentNodeThreeLegged() &&
                HCM2010SignalSupport_ReadGeneralInputs.SignalHCM2010SupportGeneralInputs.IsCurrentApproachTerminating(LookupLocalApproachIndex(currentPhaseIndex)))
            {
                // When CurrentApproachIsTerminatingWithThru reports true, the answer is true
                // whatever the flag says.
                if (HCM2010SignalSupport_ParseDataUnit.CurrentApproachIsTerminatingWithThru(currentPhaseIndex))
                {
                    return true;
                }

                // With phase settings, the terminating approach is served by its thru phase. Phase
                // 2, 4, 6 or 8 exists when its approach has a left or a thru group. Left phases
                // give false, and right indexes are not tested, so they also give false.
                if (flagPhaseSettings)
                {
                    if (currentPhaseIndex == 2)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 4)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 6)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 8)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 5 || currentPhaseIndex == 7 || currentPhaseIndex == 1 || currentPhaseIndex == 3)
                    {
                        ret = false;
                    }
                }
                else
                {
                    //no phase settings - "less aggressive" solution
                    if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                    {
                        ret = false;
                    }
                    else if (currentPhaseIndex == 5)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 7)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 1)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 3)
                    {
                        if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null
                            || HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                        {
                            ret = true;
                        }
                    }
                    else if (currentPhaseIndex == 12 || currentPhaseIndex == 14 || currentPhaseIndex == 16 || currentPhaseIndex == 18)
                    {
                        ret = HCM2010SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(currentPhaseIndex);
                    }
                }
            }
            else
            {
                // Common layout: each left phase reads the left slot of the approach it pairs with
                // (1 with phase 6's approach, 3 with 8's, 5 with 2's, 7 with 4's). Each thru phase
                // reads the thru slot of its own approach. Any index not listed gives false.
                if (currentPhaseIndex == 1)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 2)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 3)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 4)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 5)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 6)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 7)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 8)
                {
                    if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                    {
                        ret = true;
                    }
                }
                else if (currentPhaseIndex == 12 || currentPhaseIndex == 14 || currentPhaseIndex == 16 || currentPhaseIndex == 18)
                {
                    // Right indexes 12, 14, 16 and 18 are judged by CheckIfRightLaneGroupExist
                    // rather than by reading the right slot here.
                    ret = HCM2010SignalSupport_ParseDataUnit.CheckIfRightLaneGroupExist(currentPhaseIndex);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the local lane group for a phase index, or null when DoesCurrentLaneGroupExist
        /// reports the movement absent. It uses the same approach grouping as
        /// LookupLocalApproachIndex: 5, 2 and 12 belong to the phase-2 approach, 7, 4 and 14 to
        /// phase 4, 1, 6 and 16 to phase 6, and 3, 8 and 18 to phase 8.
        /// </summary>
        public static SynchroStudio.Models.V12.Core.TCLaneGroup GetCurrentLaneGroup(int currentPhaseIndex, bool flagPhaseSettings)
        {
            SynchroStudio.Models.V12.Core.TCLaneGroup ret = null;

            if (DoesCurrentLaneGroupExist(currentPhaseIndex, flagPhaseSettings))
            {
                // On a terminating approach of a three-legged node, the left index and the thru
                // index of an approach both return that approach's left slot, and the right index
                // returns its right slot.
                if (HCM2010SignalSupport_ReadGeneralInputs.SignalHCM2010SupportGeneralInputs.IsCurrentNodeThreeLegged() &&
                    HCM2010SignalSupport_ReadGeneralInputs.SignalHCM2010SupportGeneralInputs.IsCurrentApproachTerminating(LookupLocalApproachIndex(currentPhaseIndex)))
                {
                    if (currentPhaseIndex == 1 || currentPhaseIndex == 6 || currentPhaseIndex == 16)
                    {
                        if (currentPhaseIndex == 1)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                        else if (currentPhaseIndex == 6)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                            // remember, thru phase is missing
                        }
                        else if (currentPhaseIndex == 16)
                        {
                            // The right index of a terminating approach reads the right slot
                            // directly, like the common layout does.
                            ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                        }
                    }
                    else if (currentPhaseIndex == 3 || currentPhaseIndex == 8 || currentPhaseIndex == 18)
                    {
                        if (currentPhaseIndex == 3)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                        else if (currentPhaseIndex == 8)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];

                        }
                        else if (currentPhaseIndex == 18)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                        }
                    }
                    else if (currentPhaseIndex == 5 || currentPhaseIndex == 2 || currentPhaseIndex == 12)
                    {
                        if (currentPhaseIndex == 5)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 2)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                        else if (currentPhaseIndex == 12)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                        }
                    }
                    else if (currentPhaseIndex == 7 || currentPhaseIndex == 4 || currentPhaseIndex == 14)
                    {
                        if (currentPhaseIndex == 7)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 4)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                        else if (currentPhaseIndex == 14)
                        {
                            ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                        }
                    }
                    else
                    {
                        if (flagPhaseSettings)
                        {
                            if (currentPhaseIndex == 2)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                            }
                            else if (currentPhaseIndex == 4)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                            }
                            else if (currentPhaseIndex == 6)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                            }
                            else if (currentPhaseIndex == 8)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                            else if (currentPhaseIndex == 1 || currentPhaseIndex == 3 || currentPhaseIndex == 5 || currentPhaseIndex == 7)
                            {
                                ret = null;
                            }
                            else if (currentPhaseIndex == 12)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == 14)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == 16)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == 18)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                        else
                        {
                            //less aggressive
                            if (currentPhaseIndex == 5)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                                }
                            }
                            else if (currentPhaseIndex == 7)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                                }
                            }
                            else if (currentPhaseIndex == 1)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                                }
                            }
                            else if (currentPhaseIndex == 3)
                            {
                                if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                                else if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8] != null)
                                {
                                    ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                                }
                            }
                            else if (currentPhaseIndex == 2 || currentPhaseIndex == 4 || currentPhaseIndex == 6 || currentPhaseIndex == 8)
                            {
                                ret = null;
                            }
                            else if (currentPhaseIndex == 12)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2];
                            }
                            else if (currentPhaseIndex == 14)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4];
                            }
                            else if (currentPhaseIndex == 16)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6];
                            }
                            else if (currentPhaseIndex == 18)
                            {
                                ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8];
                            }
                        }
                    }
                }
                else
                {
                    //common alignment
                    switch (currentPhaseIndex)
                    {
                        // Common layout: a direct table from phase index to approach and role. An
                        // index not listed leaves ret null.
                        case 5: ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2]; break;
                        case 2: ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2]; break;
                        case 12: ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2]; break;
                        case 7: ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4]; break;
                        case 4: ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4]; break;
                        case 14: ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4]; break;
                        case 1: ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6]; break;
                        case 6: ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6]; break;
                        case 16: ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6]; break;
                        case 3: ret = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8]; break;
                        case 8: ret = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8]; break;
                        case 18: ret = HCM2010SignalSupportUnit.HCM2010_localRightLaneGroup[HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8]; break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// A null node, or a node without a network, counts as not metric, so callers get the
        /// non-metric answer instead of an exception.
        /// </summary>
        public static bool IsMetric(SynNodeSUnit.TSSignal currentNode)
        {
            bool ret = false;

            if (currentNode == null)
            {
                return false;
            }

            if (currentNode.GetNodeNet() == null)
            {
                return false;
            }

            // GetNodeNet is called again here after the null test above; the flag is read from the
            // network, not from the node itself.
            if (currentNode.GetNodeNet().mIsMetric)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Maps a phase index to the local slot of the approach it belongs to, grouping each
        /// approach's left, thru and right index. Example: 5, 2 and 12 give the slot of the phase-2
        /// approach. Any other value gives NOT_DEFINED. DoesCurrentLaneGroupExist and
        /// GetCurrentLaneGroup pass the result to IsCurrentApproachTerminating.
        /// </summary>
        public static int LookupLocalApproachIndex(int currentIndex)
        {
            int ret = 0;

            if (currentIndex == 5 || currentIndex == 2 || currentIndex == 12)
            {
                ret = HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_2;
            }
            else if (currentIndex == 7 || currentIndex == 4 || currentIndex == 14)
            {
                ret = HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_4;
            }
            else if (currentIndex == 1 || currentIndex == 6 || currentIndex == 16)
            {
                ret = HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_6;
            }
            else if (currentIndex == 3 || currentIndex == 8 || currentIndex == 18)
            {
                ret = HCM2010SignalSupportUnit.INDEX_OF_APPROACH_WITH_PHASE_8;
            }
            else
            {
                ret = HCM2010SignalSupportUnit.NOT_DEFINED; 
            }

            return ret;
        }

        /// <summary>
        /// Finds the node's own approach slot, 1 to 9, that holds the same approach as the local
        /// slot for currentPhaseIndex, comparing with AreApproachesEqual. The first match wins.
        /// Returns NOT_DEFINED for a null node, an empty local slot or no match.
        /// </summary>
        public static int LookupCurrentNodeApproachID(SynNodeSUnit.TSSignal currentNode, int currentPhaseIndex)
        {
            int ret = HCM2010SignalSupportUnit.NOT_DEFINED;
            int localApproachIndex = 0;

            if (currentNode == null)
            {
                return ret;
            }

            localApproachIndex = LookupLocalApproachIndex(currentPhaseIndex);

            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[localApproachIndex] == null)
            {
                return ret;
            }

            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && AreApproachesEqual(currentNode.mApproachs[k], HCM2010SignalSupportUnit.HCM2010_localApproaches[localApproachIndex]))
                {
                    ret = k;
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Copies phase ids from the local lane groups of one approach: for the left group, the
        /// first entry of row 0 and of row 1; for the thru group, the first entry of row 0. Only
        /// column 0 is read. An empty slot leaves the matching ref arguments untouched, so callers
        /// must set them beforehand; IsLocalApproachSplitByDefinition sets them to 0.
        /// </summary>
        public static void AssignPhases(ref int LeftPerm, ref int LeftProt,
                ref int ThruProt, int localApproachIndex)
        {
            if (HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[localApproachIndex] != null)
            {
                LeftProt = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
                LeftPerm = HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[1, 0]; // 1 => Permissive : 0 default
            }

            if (HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[localApproachIndex] != null)
            {
                ThruProt = HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[localApproachIndex].laneGroupScenario.mControlPhaseIds[0, 0];
            }
        }

        /// <summary>
        /// An approach counts as split when its own phasing is split by definition, when the
        /// opposite slot is empty, or when the opposite approach is split by definition. An empty
        /// slot is never split. Example: with slot 4 empty, slot 2 is split because
        /// GetCorrespondingOppositeLocalApproachIndex(2) is 4.
        /// </summary>
        public static bool IsLocalApproachSplit(int localApproachIndex)
        {
            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[localApproachIndex] == null)
            {
                return false;
            }

            if (IsLocalApproachSplitByDefinition(localApproachIndex))
            {
                return true;
            }

            int oppositeLocalApproachIndex = GetCorrespondingOppositeLocalApproachIndex(localApproachIndex);

            if (HCM2010SignalSupportUnit.HCM2010_localApproaches[oppositeLocalApproachIndex] == null)
            {
                return true;
            }

            if (IsLocalApproachSplitByDefinition(oppositeLocalApproachIndex))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Worked values: 4 gives 6 % 4 = 2, and 2 gives 4 % 4 = 0, which the zero test turns into
        /// 4.
        /// </summary>
        public static int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
        {
            // 1 => 3, 2 => 4, 3 => 1 ,4 => 2
            int ret = (localApproachIndex + 2) % 4;

            if (ret == 0)
            {
                ret = 4;
            }

            return ret;
        }

        /// <summary>
        /// Split by definition means the left and thru groups run on the same nonzero protected
        /// phase, and the left group has no permissive phase. Example: left protected 4, thru
        /// protected 4 and permissive 0 give true; a permissive 8 gives false. The locals start at
        /// 0, so a missing left or thru group leaves one side at 0, and a missing pair leaves both
        /// at 0, which the nonzero test rejects.
        /// </summary>
        private static bool IsLocalApproachSplitByDefinition(int localAppraochIndex)
        {
            bool ret = false;

            int leftPerm = 0, leftProt = 0, thruProt = 0;

            AssignPhases(ref leftPerm, ref leftProt, ref thruProt, localAppraochIndex);

            if (leftProt == thruProt && leftPerm == 0)
            {
                if (leftProt != 0 && thruProt != 0)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// True when any lane group on the approach, in directions LN_LEFT_TURN_2 through
        /// LN_RIGHT_TURN, lists the phase in its protected row and does not have one of the three
        /// R_*_OVER turn types on this node. currentNode is used without a null test, so callers
        /// must pass a non-null node.
        /// </summary>
        private static bool DoesPhaseLookingForExistOnThisApproach(SynNodeSUnit.TSSignal currentNode, 
            SynchroStudio.Models.V12.Core.TCApproach currentApproach, int phaseLookingFor)
        {
            GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;

            if (currentApproach == null)
            {
                return false;
            }

            dir = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;

            while (dir <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN)
            {
                // The phase test is evaluated before the turn-type lookups, and && stops at the
                // first false, so GetLaneGroupTurnType is called only for lane groups that already
                // carry the phase.
                if (currentApproach.lngrps[(byte)dir] != null && DoesPhaseExistOnCurrentLaneGroup(phaseLookingFor, currentApproach.lngrps[(byte)dir]) &&
                    currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, dir) != GrapHelpUnit.SIM_TurnTypeEnum.R_PERM_OVER_TURN_TYPE
                    && currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, dir) != GrapHelpUnit.SIM_TurnTypeEnum.R_PROT_OVER_TURN_TYPE
                    && currentNode.GetLaneGroupTurnType(currentApproach.mApproachId, dir) != GrapHelpUnit.SIM_TurnTypeEnum.R_OVER_TURN_TYPE)
                {
                    return true;
                }
                dir = dir + 1;
            }



            return false;
        }

        /// <summary>
        /// Returns the first node approach, in slots 1 to 9, on which the phase is found, or null.
        /// When the caller has already counted exactly one match, the first match is the only one.
        /// </summary>
        private static SynchroStudio.Models.V12.Core.TCApproach GetApproachWithCurrentPhase(int phaseLookingFor, SynNodeSUnit.TSSignal currentNode)
        {
            SynchroStudio.Models.V12.Core.TCApproach ret = null;

            if (currentNode == null)
            {
                return ret;
            }

            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[k], phaseLookingFor))
                {
                    ret = currentNode.mApproachs[k];
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Searches only row 0, columns 0 to 3: the row that AssignPhases reads for protected
        /// phases. A phase listed only in the permissive row therefore does not tie a lane group to
        /// that phase. A null lane group gives false.
        /// </summary>
        private static bool DoesPhaseExistOnCurrentLaneGroup(int phaseLookingFor, SynchroStudio.Models.V12.Core.TCLaneGroup currentLaneGroup)
        {
            if (currentLaneGroup == null)
            {
                return false;
            }

            for (int k = 0; k <= 3; k++)
            {
                if (currentLaneGroup.laneGroupScenario.mControlPhaseIds[0, k] == phaseLookingFor)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts node approach slots 1 to 9 on which the phase is found.
        /// IdentifyApproachesAndLaneGroupsAtCurrentIntersection uses the count to reject a phase
        /// shared by several approaches. currentNode is indexed without a null test, so it must be
        /// non-null.
        /// </summary>
        private static int HowManyApproachesDoesCurrentPhaseOccurOn(int phaseLookedFor, SynNodeSUnit.TSSignal currentNode)
        {
            int ret = 0;

            for (int k = 1; k <= 9; k++)
            {
                if (currentNode.mApproachs[k] != null && DoesPhaseLookingForExistOnThisApproach(currentNode, currentNode.mApproachs[k], phaseLookedFor))
                {
                    ret++;
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes the actuated-coordination fields of parameters and always returns String.Empty.
        /// </summary>
        private static string GetActCoordParameters(SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            string ret = String.Empty;

            // Defaults are written first (flag 0, cycle 0, both reference phases -1). Any other
            // controller type therefore leaves these values, not values from a node processed
            // earlier.
            parameters.IsActCoord = 0;
            parameters.ActCoordCycleLength = 0;
            parameters.RefPhase[0] = -1;
            parameters.RefPhase[1] = -1;

            if (currentNode.GetControlType() == GrapHelpUnit.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                parameters.IsActCoord = 1;
                // The time plan cycle is divided by 10 and rounded half away from zero: 905 gives
                // 90.5, which becomes 91, and 1204 gives 120.4, which becomes 120.
                parameters.ActCoordCycleLength = (Int32)Math.Round(currentNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);
                // The rings array is read at indexes 1 and 2, while RefPhase uses 0 and 1. The
                // reference phase at ring index 1 lands in RefPhase[0], and the one at ring index
                // 2 lands in RefPhase[1].
                parameters.RefPhase[0] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[1];
                parameters.RefPhase[1] = currentNode.GetTimePlan().timePlanScenario.mRingsRefPhaseIds[2];
            }

            return ret;
        }
    }
}
