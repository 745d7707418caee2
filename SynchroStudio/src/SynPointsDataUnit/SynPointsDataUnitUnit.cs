/*
 * Writes per-node lane geometry as the "[Lanes]" section of a text table, as 96 record types: lane
 * entry points, lane exit points and lane curve Bezier control points, 32 of each. SetRecordNames
 * builds a TTextFilter with those record names and passes it to SetFilter. VAddFields turns i = 0
 * into one call per selected node. VAddRecord takes a node i and record number r, walks link slots
 * 1 to 9 of that node's TSignalized entry in gNetManager, and writes one line per link that yields
 * data. Record IDs come from the shared static counter SynPointsDataUnitUnit.RecCount, so they
 * keep increasing across every node and record written.
 */
using System;
using System.Linq;
using AdditionalClasses;
using GrapHelpUnit;
using LinkLaneUnit;
using LinkUnit;
using NetManagerUnit;
using SignalUnit;
using TextDataUnit;
using SynchroStudio.Models.V12.Core;

namespace SynPointsDataUnit
{
    /// <summary>
    /// Lane-points table: record number r (1..96) picks both the lane index and which point kind
    /// VAddRecord writes for each link of a node.
    /// </summary>
    public class TLaneFilePD : TSmartTextFilePD, IDisposable
    {
        public TLaneFilePD() { }


        /// <summary>
        /// Starts from a cleared filter, so only curI, curZone, the record count and names 1..96
        /// differ from the cleared state; entry 0 of recNames is left as clearFilter set it.
        /// </summary>
        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter lTextFilter = new TTextFilter();
            TextDataUnitUnit.clearFilter(ref lTextFilter);

            lTextFilter.curI = curI;
            lTextFilter.curZone = curZone;


            // The three bands of 32 here must match the decoding in VAddRecord: 1..32 entry,
            // 33..64 exit, 65..96 curve, each band covering lane indexes 0..31.
            lTextFilter.numRecNames = 96;
            lTextFilter.recNames[1] = "Lane Entry Point";
            lTextFilter.recNames[2] = "Lane Entry Point";
            lTextFilter.recNames[3] = "Lane Entry Point";
            lTextFilter.recNames[4] = "Lane Entry Point";
            lTextFilter.recNames[5] = "Lane Entry Point";
            lTextFilter.recNames[6] = "Lane Entry Point";
            lTextFilter.recNames[7] = "Lane Entry Point";
            lTextFilter.recNames[8] = "Lane Entry Point";
            lTextFilter.recNames[9] = "Lane Entry Point";
            lTextFilter.recNames[10] = "Lane Entry Point";
            lTextFilter.recNames[11] = "Lane Entry Point";
            lTextFilter.recNames[12] = "Lane Entry Point";
            lTextFilter.recNames[13] = "Lane Entry Point";
            lTextFilter.recNames[14] = "Lane Entry Point";
            lTextFilter.recNames[15] = "Lane Entry Point";
            lTextFilter.recNames[16] = "Lane Entry Point";
            lTextFilter.recNames[17] = "Lane Entry Point";
            lTextFilter.recNames[18] = "Lane Entry Point";
            lTextFilter.recNames[19] = "Lane Entry Point";
            lTextFilter.recNames[20] = "Lane Entry Point";
            lTextFilter.recNames[21] = "Lane Entry Point";
            lTextFilter.recNames[22] = "Lane Entry Point";
            lTextFilter.recNames[23] = "Lane Entry Point";
            lTextFilter.recNames[24] = "Lane Entry Point";
            lTextFilter.recNames[25] = "Lane Entry Point";
            lTextFilter.recNames[26] = "Lane Entry Point";
            lTextFilter.recNames[27] = "Lane Entry Point";
            lTextFilter.recNames[28] = "Lane Entry Point";
            lTextFilter.recNames[29] = "Lane Entry Point";
            lTextFilter.recNames[30] = "Lane Entry Point";
            lTextFilter.recNames[31] = "Lane Entry Point";
            lTextFilter.recNames[32] = "Lane Entry Point";
            lTextFilter.recNames[33] = "Lane Exit Point";
            lTextFilter.recNames[34] = "Lane Exit Point";
            lTextFilter.recNames[35] = "Lane Exit Point";
            lTextFilter.recNames[36] = "Lane Exit Point";
            lTextFilter.recNames[37] = "Lane Exit Point";
            lTextFilter.recNames[38] = "Lane Exit Point";
            lTextFilter.recNames[39] = "Lane Exit Point";
            lTextFilter.recNames[40] = "Lane Exit Point";
            lTextFilter.recNames[41] = "Lane Exit Point";
            lTextFilter.recNames[42] = "Lane Exit Point";
            lTextFilter.recNames[43] = "Lane Exit Point";
            lTextFilter.recNames[44] = "Lane Exit Point";
            lTextFilter.recNames[45] = "Lane Exit Point";
            lTextFilter.recNames[46] = "Lane Exit Point";
            lTextFilter.recNames[47] = "Lane Exit Point";
            lTextFilter.recNames[48] = "Lane Exit Point";
            lTextFilter.recNames[49] = "Lane Exit Point";
            lTextFilter.recNames[50] = "Lane Exit Point";
            lTextFilter.recNames[51] = "Lane Exit Point";
            lTextFilter.recNames[52] = "Lane Exit Point";
            lTextFilter.recNames[53] = "Lane Exit Point";
            lTextFilter.recNames[54] = "Lane Exit Point";
            lTextFilter.recNames[55] = "Lane Exit Point";
            lTextFilter.recNames[56] = "Lane Exit Point";
            lTextFilter.recNames[57] = "Lane Exit Point";
            lTextFilter.recNames[58] = "Lane Exit Point";
            lTextFilter.recNames[59] = "Lane Exit Point";
            lTextFilter.recNames[60] = "Lane Exit Point";
            lTextFilter.recNames[61] = "Lane Exit Point";
            lTextFilter.recNames[62] = "Lane Exit Point";
            lTextFilter.recNames[63] = "Lane Exit Point";
            lTextFilter.recNames[64] = "Lane Exit Point";
            lTextFilter.recNames[65] = "Lane Curve Bezier Points";
            lTextFilter.recNames[66] = "Lane Curve Bezier Points";
            lTextFilter.recNames[67] = "Lane Curve Bezier Points";
            lTextFilter.recNames[68] = "Lane Curve Bezier Points";
            lTextFilter.recNames[69] = "Lane Curve Bezier Points";
            lTextFilter.recNames[70] = "Lane Curve Bezier Points";
            lTextFilter.recNames[71] = "Lane Curve Bezier Points";
            lTextFilter.recNames[72] = "Lane Curve Bezier Points";
            lTextFilter.recNames[73] = "Lane Curve Bezier Points";
            lTextFilter.recNames[74] = "Lane Curve Bezier Points";
            lTextFilter.recNames[75] = "Lane Curve Bezier Points";
            lTextFilter.recNames[76] = "Lane Curve Bezier Points";
            lTextFilter.recNames[77] = "Lane Curve Bezier Points";
            lTextFilter.recNames[78] = "Lane Curve Bezier Points";
            lTextFilter.recNames[79] = "Lane Curve Bezier Points";
            lTextFilter.recNames[80] = "Lane Curve Bezier Points";
            lTextFilter.recNames[81] = "Lane Curve Bezier Points";
            lTextFilter.recNames[82] = "Lane Curve Bezier Points";
            lTextFilter.recNames[83] = "Lane Curve Bezier Points";
            lTextFilter.recNames[84] = "Lane Curve Bezier Points";
            lTextFilter.recNames[85] = "Lane Curve Bezier Points";
            lTextFilter.recNames[86] = "Lane Curve Bezier Points";
            lTextFilter.recNames[87] = "Lane Curve Bezier Points";
            lTextFilter.recNames[88] = "Lane Curve Bezier Points";
            lTextFilter.recNames[89] = "Lane Curve Bezier Points";
            lTextFilter.recNames[90] = "Lane Curve Bezier Points";
            lTextFilter.recNames[91] = "Lane Curve Bezier Points";
            lTextFilter.recNames[92] = "Lane Curve Bezier Points";
            lTextFilter.recNames[93] = "Lane Curve Bezier Points";
            lTextFilter.recNames[94] = "Lane Curve Bezier Points";
            lTextFilter.recNames[95] = "Lane Curve Bezier Points";
            lTextFilter.recNames[96] = "Lane Curve Bezier Points";
            SetFilter(lTextFilter);

        }

        /// <summary>
        /// Binds the table to the given network and tags it as a lane table.
        /// </summary>
        public TLaneFilePD(TCNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttLane;

        }



        /// <summary>
        /// Section header written for this table in the text file.
        /// </summary>
        public override string sectionName()
        {
            return "[Lanes]";
        }

        /// <summary>
        /// When i is 0 the method calls itself for each node from 1 to MAX_NODE_ID whose
        /// mNodeIsSelected flag is set; those inner calls have i at least 1, so the recursion is
        /// one level deep.
        /// </summary>
        public override void VAddFields(int i)
        {
            int Idx;
            if (i == 0)
            {
                for (Idx = 1; Idx <= GrapHelpUnitUnit.MAX_NODE_ID; Idx++)
                {
                    if (mNodeIsSelected[Idx])
                        VAddFields(Idx);
                }
            }
            else
            {
                // Use level 3 is set to 1 only when groupBy lacks grpByInt, and level 2 only when
                // it lacks grpByRec; otherwise the existing levels stay.
                if (!groupBy.Contains(eGroupBy.grpByInt))
                    mFieldUseLevel[3] = 1;
                if (!groupBy.Contains(eGroupBy.grpByRec))
                    mFieldUseLevel[2] = 1;
            }
        }

        /// <summary>
        /// Writes the rows for node i and record r: at most one line per link slot, each with a
        /// fresh RecCount ID; record numbers outside 1..96 or unmatched node types write no lines
        /// but still count in recsDone.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {
            TCNode lNode = default;
            TLink lLink = default;
            TLane lLane = default;
            int nodeType = 0;
            int LinkID = 0;
            int sourceA = 0;
            int Idx = 0;
            int sourceB = 0;
            int laneIdx = 0;
            int pointIdx = 0;
            SIM_FieldEnumPD laneIdField = SIM_FieldEnumPD.faRecID_PD;
            SIM_FieldEnumPD xField = SIM_FieldEnumPD.faRecID_PD;
            SIM_FieldEnumPD yField = SIM_FieldEnumPD.faRecID_PD;
            SIM_FieldEnumPD zField = SIM_FieldEnumPD.faRecID_PD;
            DirectionEnum lDir = DirectionEnum.LN_NONE;
            SetOf<DirectionEnum> dirs = new SetOf<DirectionEnum>();
            bool hasData = false;


            // A missing node returns before recsDone is incremented.
            lNode = net.nodes[i];
            if (lNode == null)
                return;

            // The intersection ID and record name fields, and the approach field below, are set
            // only when the record has a non-empty name.
            if (recNames[r] != string.Empty)
            {
                SetFieldIntFA(SIM_FieldEnumPD.faIntID_PD, i);
                SetFieldFA(SIM_FieldEnumPD.faRecordName_PD, recNames[r]);
            }


            // Link slots 1 to 9 are scanned; an empty slot, or a node missing from gNetManager,
            // writes nothing for that slot.
            for (Idx = 1; Idx <= 9; Idx++)
            {
                hasData = false;
                if (NetManagerUnitUnit.gNetManager.mNodes[i] != null)
                {
                    // The manager's node is cast to TSignalized, so a node entry of another type
                    // throws InvalidCastException here.
                    lLink = ((TSignalized)NetManagerUnitUnit.gNetManager.mNodes[i]).mNodeLinks[Idx];
                    if (lLink != null)
                    {
                        LinkID = lLink.mLinkApproachId;
                        if (recNames[r] != string.Empty)
                            SetFieldIntFA(SIM_FieldEnumPD.faApproach_PD, LinkID);
                        nodeType = SynPointsDataUnitUnit.GetNodeType(lNode);
                        // The lane-ID and coordinate fields are reset for every link, because the
                        // curve branch below advances the coordinate fields with PD_Pos after each
                        // control point.
                        laneIdField = TextDataUnitUnit.FAID(7);
                        xField = TextDataUnitUnit.FAID(20);
                        yField = TextDataUnitUnit.FAID(21);
                        zField = TextDataUnitUnit.FAID(22);

                        // Records 1-32: entry points, 33-64: exit points, 65-96: curve points of lanes 0-31
                        if (r >= 1 && r <= 96 && new[] { 0, 1, 2, 3 }.Contains(nodeType))
                        {
                            // Lane index repeats every 32 records: r = 40 gives (40 - 1) % 32 = 7,
                            // the exit point of lane 7; r = 65 gives lane 0's curve.
                            laneIdx = (r - 1) % 32;
                            lLane = lLink.mLanes[laneIdx];

                            if (r <= 64)
                            {
                                // A missing lane skips to the next link slot without WriteLine,
                                // since hasData is still false.
                                if (lLane == null)
                                    continue;

                                sourceA = lLink.mLinkApproach.mAppSourceNodeId;

                                dirs = lLane.mLaneDirectionsSet;

                                // -1 is written as the destination when the lane has no direction
                                // in the checked range.
                                sourceB = -1;

                                // Each direction present in the lane's set overwrites sourceB, so
                                // the match with the highest value up to 6 supplies the
                                // destination node.
                                for (lDir = DirectionEnum.LN_U_TURN; (int)lDir <= 6; lDir++)
                                {
                                    if (dirs.Contains(lDir))
                                        sourceB = lLane.mDestNodeId[(int)lDir];
                                }

                                // One record ID is taken per written row, shared with every other
                                // caller of RecCount.
                                SynPointsDataUnitUnit.RecCount += 1;
                                SetFieldIntFA(SIM_FieldEnumPD.faRecID_PD, SynPointsDataUnitUnit.RecCount);

                                SetFieldIntFA(SIM_FieldEnumPD.faSrcNode_PD, sourceA);
                                SetFieldIntFA(SIM_FieldEnumPD.faDesNode_PD, sourceB);
                                SetFieldIntFA(laneIdField, lLane.mLaneId);
                                // Records 1..32 write the entry point and 33..64 the exit point,
                                // both as x, y and z.
                                if (r <= 32)
                                {
                                    SetFieldIntFA(xField, lLane.mLaneEntryPoint.x);
                                    SetFieldIntFA(yField, lLane.mLaneEntryPoint.y);
                                    SetFieldIntFA(zField, lLane.mLaneEntryPoint.z);
                                }
                                else
                                {
                                    SetFieldIntFA(xField, lLane.mLaneExitPoint.x);
                                    SetFieldIntFA(yField, lLane.mLaneExitPoint.y);
                                    SetFieldIntFA(zField, lLane.mLaneExitPoint.z);
                                }

                                hasData = true;
                            }
                            else
                            {
                                // The curve path is read from mLaneEntryNodePaths using the same
                                // index as the lane, and a missing path skips the link like a
                                // missing lane.
                                if (lLane == null || lLane.mLaneEntryNodePaths[laneIdx] == null)
                                    continue;

                                // A curve uses one record ID for all four control points, which
                                // share a single line.
                                SynPointsDataUnitUnit.RecCount += 1;
                                for (pointIdx = 0; pointIdx <= 3; pointIdx++)
                                {
                                    SetFieldIntFA(SIM_FieldEnumPD.faRecID_PD, SynPointsDataUnitUnit.RecCount);

                                    SetFieldIntFA(laneIdField, lLane.mLaneId);
                                    SetFieldIntFA(xField, lLane.mLaneEntryNodePaths[laneIdx].mLaneCurveBezPts[pointIdx].x);
                                    SetFieldIntFA(yField, lLane.mLaneEntryNodePaths[laneIdx].mLaneCurveBezPts[pointIdx].y);
                                    SetFieldIntFA(zField, lLane.mLaneEntryNodePaths[laneIdx].mLaneCurveBezPts[pointIdx].z);
                                    // After each point, every coordinate field is replaced by the
                                    // field that PD_Pos returns for it, so points 0 to 3 fill four
                                    // successive groups of x, y and z fields starting from
                                    // FAID(20), FAID(21) and FAID(22).
                                    xField = SynPointsDataUnitUnit.PD_Pos(xField);
                                    yField = SynPointsDataUnitUnit.PD_Pos(yField);
                                    zField = SynPointsDataUnitUnit.PD_Pos(zField);
                                    hasData = true;
                                }
                            }
                        }

                        // A line is written only for links that set data, so skipped lanes produce
                        // no empty rows.
                        if (hasData)
                            WriteLine();
                    }

                }
            }

            // Counted once per node and record, however many lines were written.
            recsDone += 1;
        }

        /// <summary>
        /// Display name for this table.
        /// </summary>
        public override string vGetDescription()
        {
            return "Lane Points Data";
        }

        /// <summary>
        /// Every node index is reported as in scope; node selection is handled by mNodeIsSelected
        /// in VAddFields instead.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool result = default;
            result = true;
            return result;
        }

    }
}
