/*
 * Exports and imports turning movement counts per intersection as text table rows on top of
 * TSmartTextFile. VGetSectionStyle picks the grouping from DataAcc settings, VAddFields marks the
 * date, time, intersection and lane group columns that grouping leaves open, and VAddRecord writes
 * one row of positive lane group volumes. On import, VProcessReadRecord opens a count in the
 * node's SimDatacoreUnitUnit.volDat entry, adds each non-empty cell with a validity flag and
 * closes it. The scan methods only register dates, times and comments in DataAcc.
 */
using System;
using AdditionalClasses;
using CommonEnumerations;
using GrapHelpUnit;
using SimDatalistUnit;
using TextDataUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Helper;

namespace SimDatacoreUnit
{
    public class TVolumeFile : TSmartTextFile
    {
        public TVolumeFile() : base()
        {

        }

        /// <summary>
        /// Stores the network whose nodes are indexed by ID and tags the table as a volume table.
        /// </summary>
        public TVolumeFile(TCNetwork a_net) : base(a_net)
        {
            net = a_net;
            tableType = TextDataUnit.TTableType.ttVolume;
        }

        public override string vGetDescription()
        {
            return "Turning Movement Count";
        }

        /// <summary>
        /// Only TCIntersection nodes are in scope; an empty slot fails the type test and gives
        /// false.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool Result = false;

            if (net.nodes[i] is TCIntersection)
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// With i equal to 0 it recurses for each selected node ID; otherwise it marks slots 5, 1
        /// and 2 when the grouping does not cover intersection, date or time, then the lane group
        /// columns.
        /// </summary>
        public override void VAddFields(int i)
        {
            if (i == 0)
            {
                for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (this.mNodeIsSelected[i])
                    {
                        this.VAddFields(i);
                    }
                }
                return;
            }
            if (!groupBy.Contains(eGroupBy.grpByInt))
            {
                this.mFieldUseLevel[5] = 1;
            }

            if (!groupBy.Contains(eGroupBy.grpByDate))
            {
                this.mFieldUseLevel[1] = 1;
            }

            if (!groupBy.Contains(eGroupBy.grpByTime))
            {
                this.mFieldUseLevel[2] = 1;
            }
            TCLaneGroup lg;
            TCNode node = net.nodes[i];
            if (node.IsIntersection())
            {
                // For even j the LN_LEFT_TURN to LN_RIGHT_TURN range is marked even without a
                // neighbour; the U-turn to through range needs an adjacent node for j and an
                // existing lane group, and a U-turn column appears only when its lane group has
                // volume or lanes.
                for (int j = 1; j <= 9; j++)
                {
                    if ((j & 1) == 0)
                    {
                        for (DirectionEnum k = DirectionEnum.LN_LEFT_TURN; k <= DirectionEnum.LN_RIGHT_TURN; k++)
                        {
                            this.mFieldUseLevel[(int)TextDataUnitUnit.LaneGroupFieldEnum(j, k)] = 1;
                        }
                    }
                    if (node.GetAdjacentNodeId(j) != 0)
                    {
                        for (DirectionEnum k = DirectionEnum.LN_U_TURN; k <= DirectionEnum.LN_THRU; k++)
                        {
                            lg = node.GetLG(j, k);
                            if (lg != null)
                            {
                                if ((k != DirectionEnum.LN_U_TURN) || (lg.laneGroupScenario.mLaneGroupVolume != 0) || (lg.mLaneGroupLanesNumber != 0))
                                {
                                    this.mFieldUseLevel[(int)TextDataUnitUnit.LaneGroupFieldEnum(j, k)] = 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row for an intersection: ID, data time and date from the network scenario,
        /// the DataAcc comment, then lane group volumes; r is unused. The date is truncated to a
        /// whole number through decimal, so 45123.6 is written as 45123.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {
            TCLaneGroup lg;
            TCNode node;

            node = net.nodes[i];
            if (node.IsIntersection())
            {
                this.SetFieldIntFA(SIM_FieldEnum.faIntID, i);
                this.SetFieldFA(SIM_FieldEnum.faTime, GrapHelpUnitUnit.FormatTimeEx(net.networkScenario.dataTime));
                this.SetFieldFA(SIM_FieldEnum.faDATE, Math.Truncate(Convert.ToDecimal(net.networkScenario.DataDate)).ToString());
                this.SetFieldFA(SIM_FieldEnum.faComment, SimDatalistUnitUnit.DataAcc.comment);

                for (int j = 1; j <= 9; j++)
                {
                    if (node.GetAdjacentNodeId(j) != 0)
                    {
                        for (DirectionEnum k = DirectionEnum.LN_U_TURN; k <= DirectionEnum.LN_THRU; k++)
                        {
                            lg = node.GetLG(j, k);
                            if (lg != null)
                            {
                                int x;
                                x = lg.laneGroupScenario.mLaneGroupVolume;
                                // Only positive volumes are written, so a zero count leaves the
                                // cell empty and the reader skips it.
                                if (x > 0)
                                {
                                    this.SetFieldIntFA(TextDataUnitUnit.LaneGroupFieldEnum(j, k), x);
                                }
                            }
                        }
                    }
                }
                this.WriteLine();
                this.recsDone++;
            }
        }

        /// <summary>
        /// Always groups by duration, adds comment when DataAcc has one, date for the by-date CSV
        /// style and date plus intersection for the TMC style; VAddFields marks per-row columns
        /// only for items not grouped here.
        /// </summary>
        public override void VGetSectionStyle()
        {
            this.groupBy = new SetOf<eGroupBy> { eGroupBy.grpByDuration };
            if (SimDatalistUnitUnit.DataAcc.comment != string.Empty)
            {
                this.groupBy += new SetOf<eGroupBy> { eGroupBy.grpByComment };
            }
            switch (SimDatalistUnitUnit.DataAcc.volStyle)
            {
                case TVolumeStyle.vsByDateCSV:
                    this.groupBy += new SetOf<eGroupBy> { eGroupBy.grpByDate };
                    break;
                case TVolumeStyle.vsTMC:
                    this.groupBy += new SetOf<eGroupBy> { eGroupBy.grpByDate, eGroupBy.grpByInt };
                    break;
            }
        }

        /// <summary>
        /// Turns one row into a count for intersection i. Time comes from timeCur, or from the time
        /// column when timeCur is negative and that column is in use; date from dateCur, or parsed
        /// from the row when not positive; duration defaults to 15 when the section gives 0.
        /// </summary>
        public override void VProcessReadRecord(int i, string pln)
        {
            TCNode node;

            node = net.nodes[i];
            if (!(node is TCIntersection))
            {
                return;
            }

            string s = string.Empty;
            int x = 0;
            eCntStat cntStat = eCntStat.csValid;

            x = timeCur;
            if (x < 0 && this.mFieldUseLevel[2] > 0)
            {
                x = GrapHelpUnitUnit.StringToTime(GetFieldFA(SIM_FieldEnum.faTime));
            }
            int date = dateCur;
            if (date <= 0)
            {
                date = TextDataUnitUnit.InterpretDate(GetFieldFA(SIM_FieldEnum.faDATE));
            }
            int duration = durationCur;
            if (duration == 0)
            {
                duration = 15;
            }
            // The volDat entry is created on first use and reused later; StartCount precedes the
            // AddCount calls and DoneCount follows them.
            if (SimDatacoreUnitUnit.volDat[i] == null)
            {
                SimDatacoreUnitUnit.volDat[i] = new TIntCount();
            }
            SimDatacoreUnitUnit.volDat[i].StartCount(date, x, duration);

            for (int j = 1; j <= 9; j++)
            {
                for (DirectionEnum k = DirectionEnum.LN_U_TURN; k <= DirectionEnum.LN_THRU; k++)
                {
                    s = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(j, k));
                    if (s != string.Empty)
                    {
                        cntStat = eCntStat.csValid;
                        // Markers are stripped before parsing: any '?' turns a valid status into a
                        // question, and any '*' makes it bad regardless. Example: "12?" adds 12 as
                        // a question, "12?*" adds 12 as bad, "12" stays valid.
                        while (s.IndexOf("?") + 1 > 0)
                        {
                            cntStat = cntStat == eCntStat.csValid ? eCntStat.csQuestion : cntStat;
                            // change to question mark or clarification needed
                            s = s.Remove(s.IndexOf("?") + 1 - 1, 1);
                        }
                        while (s.IndexOf("*") + 1 > 0)
                        {
                            cntStat = eCntStat.csBad; // add obvious errors flag.
                            s = s.Remove(s.IndexOf("*") + 1 - 1, 1);
                        }
                        x = GrapHelpUnitUnit.dVal(s);
                        SimDatacoreUnitUnit.volDat[i].AddCount(j, k, x, cntStat);
                    }
                }
            }
            SimDatacoreUnitUnit.volDat[i].DoneCount();
            this.recsDone++;
        }

        /// <summary>
        /// Registers the section date and time only when positive, the time paired with
        /// durationCur, plus a non-empty comment.
        /// </summary>
        public override void VScanAddHeaders()
        {
            if (dateCur > 0)
            {
                SimDatalistUnitUnit.DataAcc.AddDate(dateCur);
            }
            if (timeCur > 0)
            {
                SimDatalistUnitUnit.DataAcc.AddTime(timeCur, durationCur);
            }
            if (commentCur != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddComment(commentCur);
            }
        }

        /// <summary>
        /// Registers the date, time and comment of each row that has them; times are paired with
        /// the section's durationCur.
        /// </summary>
        public override void VScanAddRecord()
        {
            string s;
            s = GetFieldFA(SIM_FieldEnum.faDATE);
            if (s != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddDate(TextDataUnitUnit.InterpretDate(s));
            }
            s = GetFieldFA(SIM_FieldEnum.faTime);
            if (s != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddTime(GrapHelpUnitUnit.StringToTime(s), durationCur);
            }
            s = GetFieldFA(SIM_FieldEnum.faComment);
            if (s != string.Empty)
            {
                SimDatalistUnitUnit.DataAcc.AddComment(s);
            }
        }
    }
}
