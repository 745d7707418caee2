/*
 * Moves lane-group data for intersection nodes between the network and a "[Lanes]" text section.
 * The section is laid out as numbered rows, record names 1 to 87, with one column per leg and turn
 * direction. On export, VAddFields marks which columns are used, and VAddRecord writes one row per
 * record number for a node, dropping rows with nothing to show. On import, VProcessReadRecord
 * works out the row number and writes most values straight into lane groups and approaches. Phase,
 * extend, switch, ped and hold numbers are buffered in TempDat by node id, and DoTempDat must run
 * after reading to apply them.
 */
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SynchroStudioCore.Synchro
{
    /// <summary>
    /// Lane-table variant of TSmartTextFile. The state it works through is inherited: net, TempDat,
    /// recNames, mFieldUseLevel, groupBy, mNodeIsSelected, the current record number and the
    /// recsDone counter.
    /// </summary>
    public class TLaneFile : TSmartTextFile
    {
        /// <summary>
        /// Tags the table as ttLane. The rest of the section's behaviour comes from the overrides
        /// below.
        /// </summary>
        public TLaneFile(TCNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttLane;
        }


        /// <summary>
        /// Header that marks this table's section in the text file.
        /// </summary>
        public override string sectionName()
        {
            return "[Lanes]";
        }

        public override string vGetDescription()
        {
            return "Lane Group Data";
        }
        /// <summary>
        /// Only intersection nodes take part in this table; every other node id is out of scope.
        /// The node is taken from net.nodes by index and dereferenced at once, so i must name an
        /// existing node.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool isInScope = false;
            isInScope = false;
            TCNode curSecured = net.nodes[i];
            if (curSecured.IsIntersection())
            {
                isInScope = true;
            }
            return isInScope;
        }

        #region Temp.DAT

        /// <summary>
        /// Applies the phase data that VProcessReadRecord buffered in TempDat. It has to run after
        /// all rows are read, because phases are held back until the links exist. Node ids run from
        /// 1 to net.mMaxNodeId inclusive. A node is changed only when it has a TempDat entry
        /// flagged bDoPhases, resolves through NetNode, and has a time plan whose scenario is not
        /// locked. A locked plan leaves the buffered phases unapplied, and nothing else clears them
        /// here.
        /// </summary>
        public void DoTempDat()
        {
            TSLaneGroup curLnGp;
            DirectionEnum CurLeft = DirectionEnum.LN_NONE;
            int i = 0, n = 0;
            TSTimePlan curPlan;
            TCNode curNode;

            i = 1;
            while (i <= net.mMaxNodeId)
            {
                // bDoPhases is set only by the phase, perm-phase and ped/hold rows (11–18). Rows
                // 47–52 create an entry without setting it, so an extend or switch value read on
                // its own never reaches the network through this loop.
                if (TempDat[i] != null && TempDat[i].bDoPhases)
                {
                    curNode = net.NetNode(i);
                    if (curNode != null)
                    {
                        curPlan = (TSTimePlan)curNode.GetTimePlan();
                        if (curPlan != null && !curPlan.timePlanScenario.mTimePlanIsLocked)
                        {
                            // The undo snapshot is taken once per node, before any lane group or
                            // the plan is changed, so a single undo restores the whole node.
                            curNode.SaveForUndo();
                            // Legs are numbered 1 to 9, as everywhere in this table. A leg is
                            // visited only when it has an adjacent node.
                            n = 1;
                            while (n <= 9)
                            {
                                if (curNode.GetAdjacentNodeId(n) != 0)
                                {
                                    // Directions are walked in enum order from LN_U_TURN through
                                    // LN_RIGHT_TURN. Directions without a lane group are skipped
                                    // without touching the buffer.
                                    CurLeft = DirectionEnum.LN_U_TURN;
                                    while (CurLeft <= DirectionEnum.LN_RIGHT_TURN)
                                    {
                                        curLnGp = (TSLaneGroup)curNode.GetLG(n, CurLeft);
                                        if (curLnGp != null)
                                        {
                                            // GetRow cuts this leg and direction's protected and
                                            // permitted phase lists out of the buffered
                                            // three-dimensional arrays. The slots filled from rows
                                            // 11–14 and rows 15–18 therefore arrive in the same
                                            // call.
                                            curLnGp.SetPhases(
                                                ArrayExtensions.GetRow(TempDat[i].phases, n, (int)CurLeft),
                                                ArrayExtensions.GetRow(TempDat[i].permphases, n, (int)CurLeft), false
                                            );
                                            // Slot 0 of the buffered extend block decides the
                                            // source. A value of zero or more copies the whole
                                            // block together with the buffered switch phase. A
                                            // negative value ignores both and calls
                                            // SetExtendPhases instead. A switch phase from row 52
                                            // is therefore used only when slot 0 for the same lane
                                            // group also holds zero or more.
                                            if (TempDat[i].extendPhases[n, (int)CurLeft, 0] >= 0)
                                            {
                                                curLnGp.laneGroupScenario.mExtendPhaseIdsBlock = ArrayExtensions.GetRow(TempDat[i].extendPhases, n, (int)CurLeft);
                                                curLnGp.laneGroupScenario.mLGSwitchPhase = TempDat[i].switchPhase[n, (int)CurLeft];
                                            }
                                            else
                                            {    // Use defaults.
                                                curLnGp.SetExtendPhases();
                                            }
                                        }
                                        CurLeft++;
                                    }
                                }
                                n++;
                            }
                            // Ped and hold phases belong to the plan, not to a lane group. They
                            // are set once per node after all legs, each from the four slots
                            // filled by rows 11–14.
                            curPlan.SetPedHoldPhases(SIM_PedHoldEnum.PED_PHASE, TempDat[i].mPedPhases);
                            curPlan.SetPedHoldPhases(SIM_PedHoldEnum.HOLD_PHASE, TempDat[i].mHoldPhases);
                            // Records a dirTiming change on the node once its lane-group and
                            // ped/hold phases have been replaced.
                            curNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirTiming });
                        }
                    }
                }
                i++;
            }
        }
        #endregion
        /// <summary>
        /// Builds the filter that names this table's 87 rows. Slot 0 of the 100-slot array stays
        /// unused, so record number r maps straight to recNames[r]. VAddRecord and
        /// VProcessReadRecord switch on these same numbers, so a name's index here and the case
        /// that handles it must agree. Detector rows 54–83 form five blocks of six names each.
        /// </summary>
        public void SetRecordNames(int curI, string curZone)
        {
            // The filter starts from a cleared value, so every setting not assigned below keeps
            // what clearFilter gives it.
            TTextFilter aFilter = default;
            TextDataUnitUnit.clearFilter(ref aFilter);

            aFilter.curI = curI;
            aFilter.curZone = curZone;
            // The count matches the highest index filled below; the array has room up to index 99.
            aFilter.numRecNames = 87;
            aFilter.recNames = new string[100];
            // Rows 1 and 2 hold node ids: the source node of the lane group's approach and the
            // lane group's destination node.
            aFilter.recNames[1] = "Up Node";
            aFilter.recNames[2] = "Dest Node";
            aFilter.recNames[3] = "Lanes";
            // Row 4 carries a small bit code rather than a flag; see the export and import cases
            // for row 4.
            aFilter.recNames[4] = "Shared";
            aFilter.recNames[5] = "Width";
            aFilter.recNames[6] = "Storage";
            aFilter.recNames[7] = "Taper";
            aFilter.recNames[8] = "StLanes";
            aFilter.recNames[9] = "Grade";
            aFilter.recNames[10] = "Speed";
            // Rows 11–14 hold the first to fourth protected phase of each lane group. On export
            // the same rows also fill the ped and hold columns.
            aFilter.recNames[11] = "Phase1";
            aFilter.recNames[12] = "Phase2";
            aFilter.recNames[13] = "Phase3";
            aFilter.recNames[14] = "Phase4";
            // Rows 15–18 are the permitted counterparts, taken from row 1 of mControlPhaseIds.
            aFilter.recNames[15] = "PermPhase1";
            aFilter.recNames[16] = "PermPhase2";
            aFilter.recNames[17] = "PermPhase3";
            aFilter.recNames[18] = "PermPhase4";
            aFilter.recNames[19] = "LostTime";
            aFilter.recNames[20] = "Lost Time Adjust";
            aFilter.recNames[21] = "SignControl";
            aFilter.recNames[22] = "IdealFlow";
            aFilter.recNames[23] = "SatFlow";
            aFilter.recNames[24] = "SatFlowPerm";
            // Row 25 is exported as 1 when mNoRTOR is false and 0 when it is true.
            aFilter.recNames[25] = "Allow RTOR";
            aFilter.recNames[26] = "SatFlowRTOR";
            aFilter.recNames[27] = "Volume";
            aFilter.recNames[28] = "Peds";
            aFilter.recNames[29] = "Bicycles";
            aFilter.recNames[30] = "PHF";
            aFilter.recNames[31] = "Growth";
            aFilter.recNames[32] = "HeavyVehicles";
            aFilter.recNames[33] = "BusStops";
            aFilter.recNames[34] = "Parking";
            aFilter.recNames[35] = "Midblock";
            aFilter.recNames[36] = "Distance";
            aFilter.recNames[37] = "TravelTime";
            aFilter.recNames[38] = "Right Channeled";
            aFilter.recNames[39] = "Right Radius";
            aFilter.recNames[40] = "Add Lanes";
            aFilter.recNames[41] = "Alignment";
            aFilter.recNames[42] = "Enter Blocked";
            aFilter.recNames[43] = "HeadwayFact";
            aFilter.recNames[44] = "Turning Speed";
            aFilter.recNames[45] = "FirstDetect";
            aFilter.recNames[46] = "LastDetect";
            // Rows 47–50 feed the four slots of the extend block. On import, row 51 writes the
            // same slot 0 as row 47, so whichever of the two is read later wins.
            aFilter.recNames[47] = "DetectPhase1";
            aFilter.recNames[48] = "DetectPhase2";
            aFilter.recNames[49] = "DetectPhase3";
            aFilter.recNames[50] = "DetectPhase4";
            aFilter.recNames[51] = "ExtendPhase";
            aFilter.recNames[52] = "SwitchPhase";
            // From here each detector uses six consecutive rows. Detector k (1 to 5) starts at row
            // 54 + 6·(k−1), so detector 3 begins at row 66 and detector 5 at row 78.
            aFilter.recNames[53] = "numDetects";
            aFilter.recNames[54] = "DetectPos1";
            aFilter.recNames[55] = "DetectSize1";
            aFilter.recNames[56] = "DetectType1";
            aFilter.recNames[57] = "DetectExtend1";
            aFilter.recNames[58] = "DetectQueue1";
            aFilter.recNames[59] = "DetectDelay1";
            aFilter.recNames[60] = "DetectPos2";
            aFilter.recNames[61] = "DetectSize2";
            aFilter.recNames[62] = "DetectType2";
            aFilter.recNames[63] = "DetectExtend2";
            aFilter.recNames[64] = "DetectQueue2";
            aFilter.recNames[65] = "DetectDelay2";
            aFilter.recNames[66] = "DetectPos3";
            aFilter.recNames[67] = "DetectSize3";
            aFilter.recNames[68] = "DetectType3";
            aFilter.recNames[69] = "DetectExtend3";
            aFilter.recNames[70] = "DetectQueue3";
            aFilter.recNames[71] = "DetectDelay3";
            aFilter.recNames[72] = "DetectPos4";
            aFilter.recNames[73] = "DetectSize4";
            aFilter.recNames[74] = "DetectType4";
            aFilter.recNames[75] = "DetectExtend4";
            aFilter.recNames[76] = "DetectQueue4";
            aFilter.recNames[77] = "DetectDelay4";
            aFilter.recNames[78] = "DetectPos5";
            aFilter.recNames[79] = "DetectSize5";
            aFilter.recNames[80] = "DetectType5";
            aFilter.recNames[81] = "DetectExtend5";
            aFilter.recNames[82] = "DetectQueue5";
            aFilter.recNames[83] = "DetectDelay5";
            aFilter.recNames[84] = "Exit Lanes";
            aFilter.recNames[85] = "CBD";
            aFilter.recNames[86] = "Traffic in shared lane";
            aFilter.recNames[87] = "Lane Group Flow";
            
            // The filter is applied only here, after every name is in place.
            SetFilter(aFilter);
        }

        #region AddFields
        /// <summary>
        /// Marks the columns the export will use by setting mFieldUseLevel entries to 1; entries
        /// are only ever switched on here, never off. Passing 0 means every selected node. The
        /// method then calls itself for each id from 1 to GrapHelpUnitUnit.MAX_NODE_ID whose
        /// mNodeIsSelected flag is set, so the columns end up as the union over those nodes.
        /// </summary>
        public override void VAddFields(int i)
        {
            int j = 0;
            TCLaneGroup curLG;
            TCNode curNode;
            DirectionEnum curLeft = DirectionEnum.LN_NONE;

            if (i == 0)
            {
                // forms all instances as a single table with multiple records
                i = 1;
                // i is reused as the node id. Each recursive call has a non-zero i, so it takes
                // the else branch and does not recurse again.
                while (i <= GrapHelpUnitUnit.MAX_NODE_ID)
                {
                    if (mNodeIsSelected[i])
                    {
                        VAddFields(i);
                    }
                    i++;
                }
            }
            else
            {
                // The intersection-id and record-name columns are needed unless the section is
                // grouped by them. VGetSectionStyle leaves groupBy empty, so for this table both
                // columns are switched on.
                if (!groupBy.Contains(eGroupBy.grpByInt))
                {
                    mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;
                }
                if (!groupBy.Contains(eGroupBy.grpByRec))
                {
                    mFieldUseLevel[(int)SIM_FieldEnum.faRecordName] = 1;
                }
                curNode = net.nodes[i];
                if (curNode.IsIntersection())
                {
                    /***** Fields *****/
                    j = 1;
                    while (j <= 9)
                    {
                        // Even-numbered legs get columns from LN_LEFT_TURN up to, but not
                        // including, LN_RIGHT_TURN. This happens whether or not the leg has a
                        // neighbour or lane groups, so those columns exist for any intersection
                        // processed.
                        if (j % 2 == 0)
                        {
                            curLeft = DirectionEnum.LN_LEFT_TURN;
                            while (curLeft < DirectionEnum.LN_RIGHT_TURN)
                            {
                                mFieldUseLevel[(int)TextDataUnitUnit.LaneGroupFieldEnum(j, curLeft)] = 1;
                                curLeft++;
                            }
                        }

                        // Columns for the leg's actual lane groups. Every existing lane group from
                        // U-turn to right turn is included, except a U-turn group, which needs a
                        // non-zero lane count or volume.
                        if (curNode.GetAdjacentNodeId(j) != 0)
                        {
                            curLeft = DirectionEnum.LN_U_TURN;
                            while ((curLeft <= DirectionEnum.LN_RIGHT_TURN))
                            {
                                curLG = curNode.GetLG(j, curLeft);
                                if (curLG != null)
                                {
                                    // The | operators evaluate all three operands. The test is
                                    // false only for a U-turn group with zero lanes and zero
                                    // volume; a U-turn group with 0 lanes and 120 volume is still
                                    // included.
                                    if (curLeft != DirectionEnum.LN_U_TURN | curLG.mLaneGroupLanesNumber != 0 | curLG.laneGroupScenario.mLaneGroupVolume != 0)
                                    {
                                        mFieldUseLevel[(int)TextDataUnitUnit.LaneGroupFieldEnum(j, curLeft)] = 1;
                                    }
                                }
                                curLeft++;
                            }
                        }
                        j++;
                    }
                }
                // These two lines sit outside the IsIntersection test, so the ped and hold columns
                // are switched on for every non-zero id passed in, intersection or not.
                mFieldUseLevel[(int)SIM_FieldEnum.faPedMovement] = 1;
                mFieldUseLevel[(int)SIM_FieldEnum.faHoldMovement] = 1;
            }
        }

        #endregion

        /// <summary>
        /// Writes row r of the names set by SetRecordNames for node i. Each existing lane group
        /// gets one value, in the column from LaneGroupFieldEnum(leg, direction); rows 11–14 also
        /// fill the ped and hold columns. Missing and non-intersection nodes produce nothing. The
        /// row is written with WriteLine and counted in recsDone only when some case set oneDone.
        /// Many cases write only under conditions such as signal, phaseable movement, prime
        /// direction or a non-zero phase, so a whole row can be dropped.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {
            int numDetects = 0;
            TCApproach Appr;
            SIM_StorageType curStoreType = SIM_StorageType.STORAGE_NONE;
            DirectionEnum sharedDir1 = DirectionEnum.LN_NONE, sharedDir2 = DirectionEnum.LN_NONE;
            DirectionEnum CurLeft = DirectionEnum.LN_NONE;
            TSLaneGroup curLG = null;
            TCNode curNode;
            bool oneDone = false;
            int curShareOp = 0;
            bool roundTotalShown = false;
            int pedHoldId = 0;
            // Filled by GetPrimePhaseId after the main loop. Only row 0 is read, one slot for each
            // of rows 11–14.
            int[,] pedHoldPhases = new int[2, 4] { { 0, 0, 0, 0 }, { 0, 0, 0, 0 } };
            SIM_ProtPermPhaseType protPermPhase = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool permOpposes = false;
            bool trafficControlled = false;

            curNode = net.nodes[i];
            // Null and non-intersection nodes return before any field is set, so no line is
            // written and recsDone does not change.
            if (curNode == null)
            {
                return;
            }
            if (!(curNode is TCIntersection))
            {
                return;
            }
            // Starts true so that row 85 (CBD) writes the node-level flag only at the first
            // prime-direction lane group found. The other legs stay blank for that row.
            roundTotalShown = true;
            // The id and record-name columns are set before it is known whether the row has
            // content. If oneDone stays false, no WriteLine follows for this row.
            SetFieldIntFA(SIM_FieldEnum.faIntID, i);
            SetFieldFA(SIM_FieldEnum.faRecordName, recNames[r]);
            oneDone = false;
            // Zero-based detector index for rows 54–83, computed as (r − 54) / 6 with integer
            // division. Rows 54–59 give 0 and rows 78–83 give 4; row 67 (DetectSize3) gives 13 / 6
            // = 2. For rows below 54 the value is negative, but only the detector cases read it.
            numDetects = (r - 54) / 6;
            /***** Fields *****/

            for (var leg = 1; leg <= 9; leg++)
            {
                // Legs without an adjacent node are skipped. Appr is fetched only for legs that
                // have one, and rows 35–40 read it.
                if (curNode.GetAdjacentNodeId(leg) != 0)
                {
                    Appr = curNode.GetApproach(leg);
                    CurLeft = DirectionEnum.LN_U_TURN;
                    while (CurLeft <= DirectionEnum.LN_RIGHT_TURN)
                    {
                        curLG = (TSLaneGroup)curNode.GetLG(leg, CurLeft);
                        if (curLG != null)
                        {
                            // Whether the approach can phase this direction. Phase, extend, switch
                            // and detector cells are written only for movements that can be
                            // phased, and only at signals.
                            trafficControlled = Appr.IsPhaseable(CurLeft);
                            switch (r)
                            {
                                case 1:
                                    oneDone = true;
                                    // Row 1 takes the source node from the lane group's approach,
                                    // while row 2 below uses the lane group's own destination.
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.SLaneGroupSApproach().mAppSourceNodeId);
                                    break;
                                case 2:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mDestinationNodeId);
                                    break;
                                case 3:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mLaneGroupLanesNumber);
                                    break;
                                case 4:
                                    oneDone = true;
                                    // Shared is exported as a bit code: 2 when the lane group in
                                    // sharedDir1 has mIsSharedBySettings, 1 for sharedDir2, 3 for
                                    // both, and 0 when neither is flagged. If GetShareDirections
                                    // yields no direction at all, the cell stays unset, although
                                    // oneDone is already true.
                                    curLG.SLaneGroupSApproach().GetShareDirections(CurLeft, ref sharedDir1, ref sharedDir2);
                                    curShareOp = 0;
                                    if (sharedDir1 == 0 & sharedDir2 == 0)
                                    {
                                        break;
                                    }
                                    if (sharedDir1 != 0)
                                    {
                                        // The result of GetLG is dereferenced directly, so each
                                        // returned share direction must name an existing lane
                                        // group on this leg.
                                        if (curNode.GetLG(leg, sharedDir1).mIsSharedBySettings)
                                        {
                                            curShareOp = curShareOp | 2;
                                        }
                                    }
                                    if (sharedDir2 != 0)
                                    {
                                        if (curNode.GetLG(leg, sharedDir2).mIsSharedBySettings)
                                        {
                                            curShareOp = curShareOp | 1;
                                        }
                                    }
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curShareOp);
                                    break;
                                case 5:
                                    oneDone = true;
                                    // Width goes through net.FormatDist, the same distance
                                    // formatting used for storage, taper, radius and detector
                                    // values below.
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.mLaneWidth));
                                    break;
                                case 6:
                                    oneDone = true;
                                    // Storage, taper and storage lanes all depend on StorageType
                                    // for this direction. Left storage reads index 0 of the
                                    // approach arrays, right storage reads index 1, and any other
                                    // type writes nothing. A cell is filled only when that side's
                                    // storage length is above zero.
                                    curStoreType = curLG.SLaneGroupSApproach().StorageType(CurLeft);
                                    if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                    {
                                        if (curLG.SLaneGroupSApproach().mStorageLength[0] > 0)
                                        {
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.SLaneGroupSApproach().mStorageLength[0]));
                                        }
                                    }
                                    else if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                    {
                                        if (curLG.SLaneGroupSApproach().mStorageLength[1] > 0)
                                        {
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.SLaneGroupSApproach().mStorageLength[1]));
                                        }
                                    }
                                    break;
                                case 7:
                                    oneDone = true;
                                    // Taper is gated on the storage length, not on the taper
                                    // itself, so a taper without a storage length is not exported.
                                    curStoreType = curLG.SLaneGroupSApproach().StorageType(CurLeft);
                                    if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                    {
                                        if (curLG.SLaneGroupSApproach().mStorageLength[0] > 0)
                                        {
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.SLaneGroupSApproach().mTaper[0]));
                                        }
                                    }
                                    else if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                    {
                                        if (curLG.SLaneGroupSApproach().mStorageLength[1] > 0)
                                        {
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.SLaneGroupSApproach().mTaper[1]));
                                        }
                                    }
                                    break;
                                case 8:
                                    oneDone = true;
                                    // Storage lanes go through OverridableToString, and
                                    // VProcessReadRecord row 8 reads them back with
                                    // StringToOverridable. Both sides need the same text form.
                                    curStoreType = curLG.SLaneGroupSApproach().StorageType(CurLeft);
                                    if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                    {
                                        if (curLG.SLaneGroupSApproach().mStorageLength[0] > 0)
                                        {
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.SLaneGroupSApproach().mFStorageLanes[0], 0));
                                        }
                                    }
                                    else if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                    {
                                        if (curLG.SLaneGroupSApproach().mStorageLength[1] > 0)
                                        {
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.SLaneGroupSApproach().mFStorageLanes[1], 0));
                                        }
                                    }
                                    break;
                                case 9:
                                    oneDone = true;
                                    // Grade is written once per approach, at its prime direction.
                                    // It goes into the leg column from FADir(leg) rather than a
                                    // lane-group column.
                                    if (CurLeft == curLG.SLaneGroupSApproach().FindPrimeDirection())
                                    {
                                        SetFieldIntFA(TextDataUnitUnit.FADir(leg), curLG.SLaneGroupSApproach().mGrade);
                                    }
                                    break;
                                case 10:
                                    oneDone = true;
                                    // Approach speed likewise appears only in the prime
                                    // direction's column, taken from the approach of this leg.
                                    if (CurLeft == curLG.SLaneGroupSApproach().FindPrimeDirection())
                                    {
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curNode.mApproachs[leg].approachScenario.mApproachSpeed);
                                    }
                                    break;
                                case 11:
                                case 12:
                                case 13:
                                // r − 11 picks the slot: row 11 is slot 0 and row 14 is slot 3 of
                                // row 0 in mControlPhaseIds. A zero slot leaves the cell blank and
                                // does not count as content.
                                case 14: // Phases
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (curLG.laneGroupScenario.mControlPhaseIds[0, r - 11] != 0)
                                        {
                                            oneDone = true;
                                            SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mControlPhaseIds[0, r - 11]);
                                        }
                                    }
                                    break;
                                case 15:
                                case 16:
                                case 17:
                                // The same mapping applies to row 1 of mControlPhaseIds: row 15 is
                                // slot 0 and row 18 is slot 3.
                                case 18:    // Perm phases
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (curLG.laneGroupScenario.mControlPhaseIds[1, r - 15] != 0)
                                        {
                                            oneDone = true;
                                            SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mControlPhaseIds[1, r - 15]);
                                        }
                                    }
                                    break;
                                case 19:
                                    // Lost time and its adjustment are exported only at signals,
                                    // for every lane group there, whether or not it can be phased.
                                    if (curNode is TCSignal)
                                    {
                                        oneDone = true;
                                        SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.GetLostTime10());
                                    }
                                    break;
                                case 20:
                                    if (curNode is TCSignal)
                                    {
                                        oneDone = true;
                                        SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mLostTimeAdjust);
                                    }
                                    break;
                                case 21:
                                    // The unsignalized control type is written only at
                                    // intersections that are not TCSignal, and only at the
                                    // approach's prime direction, as the integer of
                                    // mApproachUnsigType.
                                    if (!(curNode is TCSignal) && CurLeft == curLG.SLaneGroupSApproach().FindPrimeDirection())
                                    {
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), (int)curNode.mApproachs[leg].approachScenario.mApproachUnsigType);
                                    }
                                    break;
                                case 22:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mIdealSatFlow);
                                    break;
                                case 23:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.laneGroupScenario.FSatFlowRateProt, 0));
                                    break;
                                case 24:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.laneGroupScenario.FSatFlowRatePerm, 0));
                                    break;
                                case 25:
                                    oneDone = true;
                                    // The value is inverted from mNoRTOR, so import reads 1 as
                                    // allowed.
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), Convert.ToInt32(!curLG.mNoRTOR));
                                    break;
                                case 26:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.mSatFlowRateRTOR, 0));
                                    break;
                                case 27:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mLaneGroupVolume);
                                    break;
                                case 28:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mLaneGroupConflictPeds);
                                    break;
                                case 29:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mLGConflictingBicycles);
                                    break;
                                case 30:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.formatDecL(curLG.laneGroupScenario.mPeakHourFactor, 2));
                                    break;
                                case 31:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.formatDecL(curLG.laneGroupScenario.growthFactor, 0));
                                    break;
                                case 32:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.formatDecL(curLG.laneGroupScenario.mHeavyVehicles, 0));
                                    break;
                                case 33:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.formatDecL(curLG.laneGroupScenario.mBusStops, 0));
                                    break;
                                case 34:
                                    // Parking is exported only when mIsParking is set. On import
                                    // an empty cell clears parking, so a blank cell and the flag
                                    // correspond in both directions.
                                    if (curLG.laneGroupScenario.mIsParking)
                                    {
                                        oneDone = true;
                                        SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.formatDecL(curLG.laneGroupScenario.mParkingNumber, 0));
                                    }
                                    break;
                                case 35:
                                    // Rows 35–37 are approach-level values written once, at the
                                    // approach's prime direction. The link distance is formatted
                                    // with net.MetDec() decimals.
                                    if (CurLeft == Appr.FindPrimeDirection())
                                    {
                                        oneDone = true;
                                        SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), (GrapHelpUnitUnit.formatDecL(Appr.approachScenario.PercMidBlock, 0)));
                                    }
                                    break;
                                case 36:
                                    if (CurLeft == Appr.FindPrimeDirection())
                                    {
                                        oneDone = true;
                                        SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), (GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, Appr.mInputApproachLinkDistance, net.MetDec())));
                                    }
                                    break;
                                case 37:
                                    if (CurLeft == Appr.FindPrimeDirection())
                                    {
                                        oneDone = true;
                                        SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), (GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, Appr.approachScenario.FTravelTime, 1)));
                                    }
                                    break;
                                case 38:
                                    // The channel type goes on the rightmost direction only.
                                    // Radius and added lanes go on any lane group that
                                    // LaneGroupIsRightChannel accepts.
                                    if (CurLeft == Appr.FindRightestDirection())
                                    {
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), Appr.mRightChannelType);
                                    }
                                    break;
                                case 39:
                                    if (Appr.LaneGroupIsRightChannel(CurLeft))
                                    {
                                        oneDone = true;
                                        SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(Appr.RightRadius));
                                    }
                                    break;
                                case 40:
                                    if (Appr.LaneGroupIsRightChannel(CurLeft))
                                    {
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), Appr.mRightTurnAddedLanesNumber);
                                    }
                                    break;
                                case 41:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mLaneGroupAlignment);
                                    break;
                                case 42:
                                    oneDone = true;
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mEnterBlockedIntersection);
                                    break;
                                case 43:
                                    oneDone = true;
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.mFheadwayFact, 2));
                                    break;
                                case 44:
                                    // Turning speed is set for every lane group, but a through
                                    // group alone does not count as content. A node whose lane
                                    // groups are all LN_THRU therefore emits no Turning Speed row.
                                    if (CurLeft != DirectionEnum.LN_THRU)
                                    {
                                        oneDone = true;
                                    }
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mTurnSpeed);
                                    break;
                                case 45:
                                    // Detector range rows count as content even for movements that
                                    // cannot be phased, but their cells are written only for those
                                    // that can.
                                    oneDone = true;
                                    if (!trafficControlled)
                                    {
                                        break;
                                    }
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.mLeadingDetectorPositionPlusSize));
                                    break;
                                case 46:
                                    oneDone = true;
                                    if (!trafficControlled)
                                    {
                                        break;
                                    }
                                    SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.mTrailingDetectorPosition));
                                    break;
                                case 47:
                                case 48:
                                case 49:
                                case 50:
                                    // Rows 47–50 map to slots 0–3 of mExtendPhaseIdsBlock. Unlike
                                    // the phase rows, a zero slot is still written and counts as
                                    // content.
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mExtendPhaseIdsBlock[r - 47]);
                                    }
                                    break;
                                case 52:
                                    // Switch phase and detector count use the same
                                    // signal-and-phaseable gate as the phase rows.
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mLGSwitchPhase);
                                    }
                                    break;
                                case 53:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mDetectsNumber);
                                    }
                                    break;
                                case 54:
                                case 60:
                                case 66:
                                case 72:
                                case 78:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        // A detector cell is written only when the row's detector
                                        // index is below mDetectsNumber. With two detectors, rows
                                        // 54–65 are filled and rows 66–83 stay blank for that lane
                                        // group.
                                        if (numDetects < curLG.mDetectsNumber)
                                        {
                                            oneDone = true;
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.mLaneGroupDetects[numDetects].mDetectorPosition));
                                        }
                                    }
                                    break;
                                case 55:
                                case 61:
                                case 67:
                                case 73:
                                case 79:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (numDetects < curLG.mDetectsNumber)
                                        {
                                            oneDone = true;
                                            SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), net.FormatDist(curLG.mLaneGroupDetects[numDetects].mDetectorSize));
                                        }
                                    }
                                    break;
                                case 56:
                                case 62:
                                case 68:
                                case 74:
                                case 80:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (numDetects < curLG.mDetectsNumber)
                                        {
                                            oneDone = true;
                                            // The detector type is written as its integer value
                                            // through ToInt32.
                                            SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mLaneGroupDetects[numDetects].mDetectorType.ToInt32());
                                        }
                                    }
                                    break;
                                case 57:
                                case 63:
                                case 69:
                                case 75:
                                case 81:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (numDetects < curLG.mDetectsNumber)
                                        {
                                            oneDone = true;
                                            // Extend, queue and delay use SetFieldInt10FA, the
                                            // same call used for lost time.
                                            SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mLaneGroupDetects[numDetects].mDetectorExtendTicks);
                                        }
                                    }
                                    break;
                                case 58:
                                case 64:
                                case 70:
                                case 76:
                                case 82:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (numDetects < curLG.mDetectsNumber)
                                        {
                                            oneDone = true;
                                            SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mLaneGroupDetects[numDetects].queue);
                                        }
                                    }
                                    break;
                                case 59:
                                case 65:
                                case 71:
                                case 77:
                                case 83:
                                    if (curNode is TCSignal & trafficControlled)
                                    {
                                        if (numDetects < curLG.mDetectsNumber)
                                        {
                                            oneDone = true;
                                            SetFieldInt10FA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.mLaneGroupDetects[numDetects].Delay);
                                        }
                                    }
                                    break;
                                case 84:
                                    if (CurLeft == curLG.SLaneGroupSApproach().FindPrimeDirection())
                                    {
                                        oneDone = true;
                                        // Exit lanes come from the approach of this leg and are
                                        // written at its prime direction only.
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curNode.mApproachs[leg].mRoundaboutMaxExitLaneId);
                                    }
                                    break;
                                case 85:
                                    // After the first prime-direction group writes CBD,
                                    // roundTotalShown turns false. The node-level flag then
                                    // appears in exactly one column of the row.
                                    if (CurLeft == curLG.SLaneGroupSApproach().FindPrimeDirection() && roundTotalShown)
                                    {
                                        roundTotalShown = false;
                                        oneDone = true;
                                        SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), Convert.ToInt32(curNode.bCBD));
                                    }
                                    break;
                                case 86:
                                    // The cell needs lanes and a lane group for which
                                    // LaneGroupIsSharedWithMain holds. Otherwise it stays blank
                                    // and does not count as content.
                                    if (curLG.mLaneGroupLanesNumber > 0 && (Appr.LaneGroupIsSharedWithMain(CurLeft)))
                                    {
                                        SetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), GrapHelpUnitUnit.OverridableToString(net.project.ProjectModel, curLG.laneGroupScenario.FPercShared, 0));
                                        oneDone = true;
                                    }
                                    break;
                                case 87:
                                    // Total volume is written for every existing lane group. Any
                                    // intersection with at least one lane group on a connected leg
                                    // therefore emits this row.
                                    SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(leg, CurLeft), curLG.laneGroupScenario.mLGTotalVolume);
                                    oneDone = true;
                                    break;
                            } //  END, select
                        } //  END, if
                        CurLeft++;
                    } //  END, for
                }
            }//   END, for

            /* Signal phases */
            if (r >= 11 && r <= 14)
            {
                // For rows 11–14 at signals, the ped phase list and then the hold phase list are
                // fetched through GetPrimePhaseId, using the approach ids from PedHoldApproachId.
                // Slot r − 11 of row 0 goes into faPedMovement or faHoldMovement when it is
                // non-zero. The same pedHoldPhases array and curLG reference serve both calls.
                if ((curNode is TCSignal))
                {
                    /* Get ped phases */
                    pedHoldId = GrapHelpUnitUnit.PedHoldApproachId(SIM_PedHoldEnum.PED_PHASE);
                    ((TSSignal)(curNode)).GetPrimePhaseId(pedHoldId, DirectionEnum.LN_NONE, ref curLG, ref pedHoldPhases, ref protPermPhase, ref permOpposes);
                    if (pedHoldPhases[0, r - 11] != 0)
                    {
                        oneDone = true;
                        SetFieldIntFA(SIM_FieldEnum.faPedMovement, pedHoldPhases[0, r - 11]);
                    }
                    /* Get holds */
                    pedHoldId = GrapHelpUnitUnit.PedHoldApproachId(SIM_PedHoldEnum.HOLD_PHASE);
                    ((TSSignal)(curNode)).GetPrimePhaseId(pedHoldId, DirectionEnum.LN_NONE, ref curLG, ref pedHoldPhases, ref protPermPhase, ref permOpposes);
                    if (pedHoldPhases[0, r - 11] != 0)
                    {
                        oneDone = true;
                        SetFieldIntFA(SIM_FieldEnum.faHoldMovement, pedHoldPhases[0, r - 11]);
                    }
                }
            }
            // Rows where no case found anything to show are dropped: no line is written and
            // recsDone is not incremented.
            if (!oneDone)
            {
                return;
            }
            WriteLine(); recsDone++;

        }
        /// <summary>
        /// Sets an empty groupBy, so neither intersection nor record grouping is in effect.
        /// VAddFields then turns on both the id and record-name columns.
        /// </summary>
        public override void VGetSectionStyle()
        {
            SetOf<eGroupBy> groupBy;
            groupBy = new SetOf<eGroupBy>();
            this.groupBy = groupBy;
        }
        /// <summary>
        /// Applies one read row to node id. Most rows write straight into the lane group or its
        /// approach through SetData. Phase-related rows are stored in TempDat[id] for DoTempDat to
        /// apply later. Each row that reaches the end increments recsDone, including rows with no
        /// case below.
        /// </summary>
        public override void VProcessReadRecord(int id, string pln)
        {
            DirectionEnum appDir = DirectionEnum.LN_NONE;
            TSLaneGroup curLG;
            TSLaneGroup curSharedLG;
            TCNode curNode;
            int i, j;
            int curRec = 0;
            int curSpeed = 0, newGradeValue = 0;
            SIM_StorageType curStoreType = SIM_StorageType.STORAGE_NONE;
            DirectionEnum CurLeft = DirectionEnum.LN_NONE;
            string curFieldStr = string.Empty;
            int curShareOp = 0;

            // When the base class already knows the row number it is used directly; a value of 0
            // means the row must be identified by its record-name cell.
            curRec = mSmartTextFileCurRecord;
            if (curRec == 0)
            {
                curFieldStr = GetFieldFA(SIM_FieldEnum.faRecordName);  // This is the record name
                // The row number is found by matching the name cell against
                // recNames[1..mRecordNamesNumber]. The loop does not stop at the first hit, so
                // with repeated names the last matching index wins.
                for (j = 1; j <= mRecordNamesNumber; j++)
                {
                    if (recNames[j] == curFieldStr)
                    {
                        curRec = j;
                    }
                }
                // An unknown record name ends the call without counting the row.
                if (curRec == 0)
                {
                    return;
                }
            }
            curNode = net.nodes[id];
            // Non-intersection nodes return before recsDone is incremented.
            if (!curNode.IsIntersection())
            {
                return;
            }
            for (i = 1; i <= 9; i++)
            {
                if (curNode.GetAdjacentNodeId(i) != 0)
                {
                    // Row 2 has no case in the switch. It only resets IT_SHARED to 0 on every lane
                    // group of each connected leg. Row 4 later sets flags on top of that reset, so
                    // the Dest Node row must be read before the Shared row for stale flags to be
                    // cleared.
                    if (curRec == 2)
                    {    // Clear the shared lane group settings
                        for (CurLeft = DirectionEnum.LN_U_TURN; CurLeft <= DirectionEnum.LN_RIGHT_TURN; CurLeft++)
                        {
                            curLG = (TSLaneGroup)curNode.GetLG(i, CurLeft);
                            if (curLG != null)
                            {
                                curLG.SetData(0, eLGItem.IT_SHARED);
                            }
                        }
                    }
                    for (CurLeft = DirectionEnum.LN_U_TURN; CurLeft <= DirectionEnum.LN_RIGHT_TURN; CurLeft++)
                    {

                        curLG = (TSLaneGroup)curNode.GetLG(i, CurLeft);
                        if (curLG != null)
                        {

                            switch (curRec)
                            {
                                case 3:
                                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.IT_LANE_GROUP_LANES);
                                    break;
                                case 4:
                                    // Decodes the bit code that export row 4 writes. Bit 2 flags
                                    // the nearest existing lane group after the current direction
                                    // in enum order, and bit 1 the nearest one before it. The
                                    // current direction itself is skipped, and each search stops
                                    // at the first group found. Code 3 flags one neighbour on each
                                    // side; code 0 flags none.
                                    curShareOp = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if ((curShareOp & 2) != 0)
                                    {
                                        for (appDir = CurLeft; appDir <= DirectionEnum.LN_RIGHT_TURN; appDir++)
                                        {
                                            if (appDir != CurLeft)
                                            {
                                                curSharedLG = (TSLaneGroup)curNode.GetLG(i, appDir);
                                                if (curSharedLG != null)
                                                {
                                                    curSharedLG.SetData(1, eLGItem.IT_SHARED);
                                                    // This break leaves only the appDir loop, not the
                                                    // switch, so bit 1 is still checked afterwards.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if ((curShareOp & 1) != 0)
                                    {
                                        for (appDir = CurLeft; appDir >= DirectionEnum.LN_U_TURN; appDir--)
                                        {
                                            if (appDir != CurLeft)
                                            {
                                                curSharedLG = (TSLaneGroup)curNode.GetLG(i, appDir);
                                                if (curSharedLG != null)
                                                {
                                                    curSharedLG.SetData(1, eLGItem.IT_SHARED);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 5:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // An empty cell leaves the width unchanged; otherwise the text
                                    // is parsed with net.GetDist.
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(net.GetDist(curFieldStr), eLGItem.itLaneWidth);
                                    }
                                    break;
                                case 6:
                                    // Storage length and taper go to the left or right approach
                                    // fields depending on StorageType, matching indexes 0 and 1 on
                                    // export. Unlike width, an empty cell is still passed to
                                    // GetDist.
                                    curStoreType = curLG.SLaneGroupSApproach().StorageType(CurLeft);
                                    if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft))), eAprItem.itStorageLength);
                                    }
                                    else if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft))), eAprItem.itStorageLengthRt);
                                    }
                                    break;
                                case 7:
                                    curStoreType = curLG.SLaneGroupSApproach().StorageType(CurLeft);
                                    if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft))), eAprItem.itTaper);
                                    }
                                    else if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(net.GetDist(GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft))), eAprItem.itTaperRt);
                                    }
                                    break;

                                case 8:
                                    curStoreType = curLG.SLaneGroupSApproach().StorageType(CurLeft);
                                    curLG.SLaneGroupSApproach().UpdateAppMembers();  // update members to current lane group settings
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // curSpeed is used as the int buffer for every overridable
                                    // parse in this method, not only for speed. If the text does
                                    // not parse, -9999 is passed for the side in use instead of
                                    // keeping the old value.
                                    if (GrapHelpUnitUnit.StringToOverridable(curFieldStr, 0, ref curSpeed))
                                    {
                                        if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                        {
                                            curLG.SLaneGroupSApproach().SetData(curSpeed, eAprItem.itStorageLanesRt);
                                        }
                                        else if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                        {
                                            curLG.SLaneGroupSApproach().SetData(curSpeed, eAprItem.itStorageLanes);
                                        }
                                    }
                                    else
                                    {
                                        if (curStoreType == SIM_StorageType.STORAGE_RIGHT)
                                        {
                                            curLG.SLaneGroupSApproach().SetData(-9999, eAprItem.itStorageLanesRt);
                                        }
                                        else if (curStoreType == SIM_StorageType.STORAGE_LEFT)
                                        {
                                            curLG.SLaneGroupSApproach().SetData(-9999, eAprItem.itStorageLanes);
                                        }
                                    }
                                    break;
                                case 9:
                                    // The int is read before the emptiness test but stored only
                                    // when the cell has text, so a blank grade cell leaves the
                                    // approach's grade as it was.
                                    newGradeValue = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(newGradeValue, eAprItem.itGrade);
                                    }
                                    break;
                                case 10:
                                    curSpeed = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(curSpeed, eAprItem.itSpeed);
                                    }
                                    break;
                                case 11:
                                case 12:
                                case 13:
                                case 14:
                                    // Don't set phase since links may not exist yet.
                                    if (TempDat[id] == null)
                                    {
                                        TempDat[id] = new TTempDat();
                                    }
                                    TempDat[id].phases[i, (int)CurLeft, curRec - 11] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));

                                    TempDat[id].bDoPhases = true;
                                    break;
                                case 15:
                                case 16:
                                case 17:
                                case 18:
                                    // Don't set phase since links may not exist yet.
                                    if (TempDat[id] == null)
                                    {
                                        TempDat[id] = new TTempDat();
                                    }
                                    // Permitted phases are buffered in permphases in the same way,
                                    // using slot row − 15.
                                    TempDat[id].permphases[i, (int)CurLeft, curRec - 15] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));

                                    TempDat[id].bDoPhases = true;
                                    break;
                                case 20:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        bool val1;
                                        // The lost-time adjustment is read through GetLong with
                                        // the bounds -40 and 40 passed in, and only when the cell
                                        // has text.
                                        curLG.SetData(GrapHelpUnitUnit.GetLong(curFieldStr, 1, -40, 40, out val1), eLGItem.itLostAdjust);
                                    }
                                    break;

                                case 21:
                                    // At a signal this returns from the whole method, not just the
                                    // switch. The row is then not counted in recsDone, and later
                                    // legs are not visited.
                                    if (curNode is TCSignal)
                                    {
                                        return;
                                    }
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(curFieldStr), eAprItem.itUnsig);
                                    }
                                    break;
                                case 22:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr), eLGItem.itIdealFlow);
                                    }
                                    break;
                                case 23:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // A parsed value is passed twice, first plus one and then as
                                    // parsed, so the last call carries the parsed number. Text
                                    // that does not parse passes -9999. Rows 24, 26 and 43 follow
                                    // the same pattern.
                                    if (GrapHelpUnitUnit.StringToOverridable(curFieldStr, 0, ref curSpeed))
                                    {
                                        curLG.SetData(curSpeed + 1, eLGItem.itProtSat);
                                        curLG.SetData(curSpeed, eLGItem.itProtSat);
                                    }
                                    else
                                    {
                                        curLG.SetData(-9999, eLGItem.itProtSat);
                                    }
                                    break;
                                case 24:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (GrapHelpUnitUnit.StringToOverridable(curFieldStr, 0, ref curSpeed))
                                    {
                                        curLG.SetData(curSpeed + 1, eLGItem.itPermSat);
                                        curLG.SetData(curSpeed, eLGItem.itPermSat);
                                    }
                                    else
                                    {
                                        curLG.SetData(-9999, eLGItem.itPermSat);
                                    }
                                    break;
                                case 25:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        // The 1 or 0 written on export under Allow RTOR is passed
                                        // straight to itRTOR.
                                        curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr), eLGItem.itRTOR);
                                    }
                                    break;
                                case 26:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (GrapHelpUnitUnit.StringToOverridable(curFieldStr, 0, ref curSpeed))
                                    {
                                        curLG.SetData(curSpeed + 1, eLGItem.itRTORSat);
                                        curLG.SetData(curSpeed, eLGItem.itRTORSat);
                                    }
                                    else
                                    {
                                        curLG.SetData(-9999, eLGItem.itRTORSat);
                                    }
                                    break;
                                case 27:
                                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itVolume);
                                    break;
                                case 28:
                                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itPeds);
                                    break;
                                case 29:
                                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itBikes);
                                    break;
                                case 30:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        // PHF is read as a decimal with 2 places, matching its
                                        // two-decimal export.
                                        curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft), 2), eLGItem.itPhf);
                                    }
                                    break;
                                case 31:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itGrowth);
                                    }
                                    break;
                                case 32:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itHeavyVehicles);
                                    }
                                    break;
                                case 33:
                                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itBusStops);
                                    break;
                                case 34:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // An empty cell turns parking off. Any text turns it on, and
                                    // dVal of that text becomes the parking number.
                                    if (curFieldStr == string.Empty)
                                    {
                                        curLG.SetData(0, eLGItem.itIsParking);
                                    }
                                    else
                                    {
                                        curLG.SetData(Convert.ToInt32(true), eLGItem.itIsParking);
                                        curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr), eLGItem.itNumParking);
                                    }
                                    break;
                                case 35:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(curFieldStr), eAprItem.itMidBlock);
                                    }
                                    break;
                                case 38:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(curFieldStr), eAprItem.itChannel);
                                    }
                                    break;
                                case 39:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(net.GetDist(curFieldStr), eAprItem.itCurbRadius);
                                    }
                                    break;
                                case 40:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SLaneGroupSApproach().SetData(GrapHelpUnitUnit.dVal(curFieldStr), eAprItem.itAddLane);
                                    }
                                    break;
                                case 41:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr), eLGItem.itAlignment);
                                    }
                                    break;
                                case 42:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr), eLGItem.itGridlock);
                                    }
                                    break;
                                case 43:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // Headway factor is parsed with 2 as the StringToOverridable
                                    // argument, matching the 2 given to OverridableToString on
                                    // export.
                                    if (GrapHelpUnitUnit.StringToOverridable(curFieldStr, 2, ref curSpeed))
                                    {
                                        curLG.SetData(curSpeed + 1, eLGItem.itHeadwayFact);
                                        curLG.SetData(curSpeed, eLGItem.itHeadwayFact);
                                    }
                                    else
                                    {
                                        curLG.SetData(-9999, eLGItem.itHeadwayFact);
                                    }
                                    break;
                                case 44:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr), eLGItem.itTurnSpeed);
                                    }
                                    break;
                                case 45:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        // Detector ranges go back through GetDist. On export they
                                        // came from mLeadingDetectorPositionPlusSize and
                                        // mTrailingDetectorPosition.
                                        curLG.SetData(net.GetDist(curFieldStr), eLGItem.itDetectMax);
                                    }
                                    break;
                                case 46:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        curLG.SetData(net.GetDist(curFieldStr), eLGItem.itDetectLast);
                                    }
                                    break;
                                case 47:
                                case 48:
                                case 49:
                                case 50:
                                    // Rows 47–52 create the buffer entry but leave bDoPhases
                                    // alone, and store only non-empty cells. Slots without input
                                    // keep whatever TTempDat starts with, and DoTempDat decides on
                                    // defaults from slot 0.
                                    if (TempDat[id] == null)
                                    {
                                        TempDat[id] = new TTempDat();
                                    }
                                    if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)) != string.Empty)
                                    {    // Only override defaults if a value is entered
                                        TempDat[id].extendPhases[i, (int)CurLeft, curRec - 47] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    }
                                    break;
                                case 51:
                                    if (TempDat[id] == null)
                                    {
                                        TempDat[id] = new TTempDat();
                                    }
                                    if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)) != string.Empty)
                                    {    // Only override defaults if a value is entered
                                        TempDat[id].extendPhases[i, (int)CurLeft, 0] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    }
                                    break;
                                case 52:
                                    if (TempDat[id] == null)
                                    {
                                        TempDat[id] = new TTempDat();
                                    }
                                    if (GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)) != string.Empty)
                                    {    // Only override defaults if a value is entered
                                        TempDat[id].switchPhase[i, (int)CurLeft] = GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    }
                                    break;
                                case 53:
                                    // The detector count is set directly, not through TempDat,
                                    // before the detector property rows that follow it.
                                    curLG.SetData(GetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft)), eLGItem.itNumDetects);
                                    break;
                                case 54:
                                case 60:
                                case 66:
                                case 72:
                                case 78:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // The zero-based detector index times 10000 is added before
                                    // SetData. For DetectPos3 (row 66), (66 − 54) / 6 = 2, so
                                    // 20000 is added to the parsed distance. Each property row
                                    // uses its own offset base, so all six rows of one detector
                                    // give the same index.
                                    curLG.SetData(net.GetDist(curFieldStr) + (curRec - 54) / 6 * 10000, eLGItem.itDetectPosition);
                                    break;
                                case 55:
                                case 61:
                                case 67:
                                case 73:
                                case 79:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    curLG.SetData(net.GetDist(curFieldStr) + (curRec - 55) / 6 * 10000, eLGItem.itDetectSize);
                                    break;
                                case 56:
                                case 62:
                                case 68:
                                case 74:
                                case 80:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    curLG.SetData(GrapHelpUnitUnit.dVal(curFieldStr) + (curRec - 56) / 6 * 10000, eLGItem.itDetectFlags);
                                    break;
                                case 57:
                                case 63:
                                case 69:
                                case 75:
                                case 81:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft), 1) + (curRec - 57) / 6 * 10000, eLGItem.itExtend);
                                    break;
                                case 58:
                                case 64:
                                case 70:
                                case 76:
                                case 82:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // Queue and delay subtract 57 like extend, and integer
                                    // division still gives the detector's index. Row 64 gives 7 /
                                    // 6 = 1, and row 83 gives 26 / 6 = 4.
                                    curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft), 1) + (curRec - 57) / 6 * 10000, eLGItem.itQueue);
                                    break;
                                case 59:
                                case 65:
                                case 71:
                                case 77:
                                case 83:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    curLG.SetData(GetFieldDecFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft), 1) + (curRec - 57) / 6 * 10000, eLGItem.itDelay);
                                    break;
                                case 84:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        // Exit lanes are stored on the approach of leg i, so every
                                        // lane-group column of that leg writes the same field, and
                                        // the last non-empty one wins.
                                        curNode.mApproachs[i].SetData(GrapHelpUnitUnit.dVal(curFieldStr), eAprItem.itExitlanes);
                                    }
                                    break;
                                case 85:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    if (curFieldStr != string.Empty)
                                    {
                                        // CBD is node-level. Any non-empty cell in the row sets
                                        // it, with non-zero text giving true.
                                        curNode.bCBD = Convert.ToBoolean(GrapHelpUnitUnit.dVal(curFieldStr));
                                    }
                                    break;
                                case 86:
                                    curFieldStr = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(i, CurLeft));
                                    // A share that does not parse passes -9999, as the other
                                    // overridable rows do.
                                    if (GrapHelpUnitUnit.StringToOverridable(curFieldStr, 0, ref curSpeed))
                                    {
                                        curLG.SetData(curSpeed, eLGItem.itPercShared);
                                    }
                                    else
                                    {
                                        curLG.SetData(-9999, eLGItem.itPercShared);
                                    }
                                    break;
                            }  // END, switch
                        }  // END, if
                    }  // END, for
                }
            }  // END, for
            // Ped and hold phases come from their own columns once per row, after the legs, using
            // slot row − 11. Row 12 therefore fills mPedPhases[1] and mHoldPhases[1] and flags the
            // node for DoTempDat.
            if (curRec >= 11 && curRec <= 14)
            {
                if (TempDat[id] == null)
                {
                    TempDat[id] = new TTempDat();
                }

                TempDat[id].mPedPhases[curRec - 11] = GetFieldIntFA(SIM_FieldEnum.faPedMovement);
                TempDat[id].mHoldPhases[curRec - 11] = GetFieldIntFA(SIM_FieldEnum.faHoldMovement);
                TempDat[id].bDoPhases = true;
            }

            // Counted only when the method reaches this point. The exits for an unknown name, a
            // non-intersection node, and row 21 at a signal skip it.
            recsDone++;
        }
    }
}
