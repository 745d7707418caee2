/*
 * Reads and writes turning movement count tables for intersection nodes through the TSmartTextFile
 * hooks it overrides. To write a file, VGetSectionStyle picks the section grouping, VAddFields
 * marks the columns in use, and VAddRecord writes one line per intersection from each lane group's
 * scenario volume. To read one, VProcessReadRecord parses a record's movement columns into that
 * node's TIntCount in VolDat. The scan methods pass dates, times and comments to the optional data
 * view.
 */
#region

    using System;

    using SynchroStudioCore.Common.Constants;
    using SynchroStudioCore.Common.Interfaces;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models.V12;
    using SynchroStudioCore.Models.V12.Core;

    #endregion

namespace SynchroStudioCore.Synchro
{
    public class TVolumeFile : TSmartTextFile, IDisposable
    {
        /// <summary>
        /// Optional data view. It supplies the comment and volume style when writing and receives
        /// scanned dates, times and comments; every use here allows it to be null.
        /// </summary>
        private readonly IDataAccView _dataView;

        /// <summary>
        /// Counts read back from a file, indexed by node id. A node's entry is created on the first
        /// record read for it and reused for later records.
        /// </summary>
        public TIntCount[] VolDat { get; } = new TIntCount[GrapHelpUnitUnit.MAX_NODE_ID + 1];

        public TVolumeFile(TCNetwork aNet, IDataAccView dataView) : base(aNet)
        {
            net = aNet;
            tableType = TTableType.ttVolume;
            _dataView = dataView;
        }

        public override string vGetDescription()
        {
            return "Turning Movement Count";
        }

        public override bool VInScope(int i)
        {
            var b = false;
            if (net.nodes[i] is TCIntersection) b = true;

            return b;
        }

        public override void VAddFields(int i)
        {
            byte k;
            int j;

            TCLaneGroup a = null;

            // An index of 0 stands for all selected nodes. Each selected id from 1 to MAX_NODE_ID
            // gets a recursive call, so the union of their columns is marked.
            if (i == 0)
            {
                for (j = 1; j <= GrapHelpUnitUnit.MAX_NODE_ID; j++)
                    if (mNodeIsSelected[j])
                        VAddFields(j);

                return;
            }

            var b = net.nodes[i];
            // A column already covered by the section grouping is left out of the records; for
            // example, with grpByDate set the date column is not marked.
            if (!groupBy.Contains(eGroupBy.grpByInt)) mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;

            if (!groupBy.Contains(eGroupBy.grpByDate)) mFieldUseLevel[(int)SIM_FieldEnum.faDATE] = 1;

            if (!groupBy.Contains(eGroupBy.grpByTime)) mFieldUseLevel[(int)SIM_FieldEnum.faTime] = 1;

            if (b.IsIntersection())
                for (j = 1; j <= 9; j++)
                {
                    // On the even slots 2, 4, 6 and 8, the columns from left turn through thru are
                    // marked whether or not a node is adjacent.
                    if ((j & 1) == 0)
                        for (k = (int)DirectionEnum.LN_LEFT_TURN; k <= (int)DirectionEnum.LN_THRU; k++)
                            mFieldUseLevel[
                                    (int)
                                    TextDataUnitUnit.LaneGroupFieldEnum(j, (DirectionEnum)k)]
                                = 1;

                    // On slots that lead to a node, each movement that has a lane group gets a
                    // column. A U-turn is the exception: it gets one only when it has a volume or
                    // lanes, so a U-turn lane group with volume 0 and 0 lanes is left out.
                    if (b.GetAdjacentNodeId(j) != 0)
                        for (k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k++)
                        {
                            a = b.GetLG(j, (DirectionEnum)k);
                            if (a != null)
                                if ((k != (int)DirectionEnum.LN_U_TURN) ||
                                    (a.laneGroupScenario.mLaneGroupVolume != 0) ||
                                    (a.mLaneGroupLanesNumber != 0))
                                    mFieldUseLevel[
                                            (int)
                                            TextDataUnitUnit.LaneGroupFieldEnum(j, (DirectionEnum)k)
                                        ] = 1;
                        }
                }
        }

        public override void VAddRecord(int i, int r)
        {
            TCLaneGroup a;
            var b = net.nodes[i];
            if (b.IsIntersection())
            {
                SetFieldIntFA(SIM_FieldEnum.faIntID, i);
                SetFieldFA(SIM_FieldEnum.faTime, GrapHelpUnitUnit.FormatTimeEx(net.networkScenario.dataTime));
                // Truncating the OLE Automation value cuts the date to a whole day, dropping any
                // time of day before formatting.
                SetFieldFA(SIM_FieldEnum.faDATE,
                           CommonDateConversions.StandardDateToString(
                               DateTime.FromOADate(Math.Truncate(net.networkScenario.DataDate.ToOADate())), false));

                if (_dataView != null)
                    SetFieldFA(SIM_FieldEnum.faComment, _dataView.GetComment());
                else
                    SetFieldFA(SIM_FieldEnum.faComment, string.Empty);

                // Only volumes above zero are written, so a movement with zero volume leaves its
                // column unset on this line.
                for (var j = 1; j <= 9; j++)
                    if (b.GetAdjacentNodeId(j) != 0)
                        for (var k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k++)
                        {
                            a = b.GetLG(j, (DirectionEnum)k);
                            if (a != null)
                            {
                                var l = a.laneGroupScenario.mLaneGroupVolume;
                                if (l > 0)
                                    SetFieldIntFA(
                                        TextDataUnitUnit.LaneGroupFieldEnum(j, (DirectionEnum)k),
                                        l);
                            }
                        }

                WriteLine();
                recsDone++;
            }
        }

        public override void VGetSectionStyle()
        {
            // Duration grouping is always on. With no data view, nothing else is added.
            groupBy = new SetOf<eGroupBy> { eGroupBy.grpByDuration };

            if (_dataView == null) return;

            if (_dataView.GetComment() != string.Empty)
                groupBy += new SetOf<eGroupBy> { eGroupBy.grpByComment };

            // vsByDateCSV adds date grouping, and vsTMC adds date and intersection grouping. Any
            // other style keeps only what is set above.
            switch (_dataView.GetVolumeStyle())
            {
                case TVolumeStyle.vsByDateCSV:
                    groupBy += new SetOf<eGroupBy> { eGroupBy.grpByDate };
                    break;

                case TVolumeStyle.vsTMC:
                    groupBy += new SetOf<eGroupBy> { eGroupBy.grpByDate, eGroupBy.grpByInt };
                    break;
            }
        }

        public override void VProcessReadRecord(int i, string pln)
        {
            var ckStat = eCntStat.csValid;
            if (!(net.nodes[i] is TCIntersection))
                return;

            // The section header values come first. The record's own time column is parsed only
            // when no header time is set (negative) and the column is in use.
            var timeRef = timeCur;
            if ((timeRef < 0) && (mFieldUseLevel[(int)SIM_FieldEnum.faTime] > 0))
                timeRef = GrapHelpUnitUnit.StringToTime(GetFieldFA(SIM_FieldEnum.faTime));

            // When the header date is zero or less, the record's date column is used instead; if
            // that column is empty, the header value is kept.
            var dateRef = dateCur;
            if (dateRef <= 0)
            {
                var dateString = GetFieldFA(SIM_FieldEnum.faDATE);

                if (!string.IsNullOrEmpty(dateString))
                    dateRef = TextDataUnitUnit.InterpretDate(dateString);
            }

            var durRef = durationCur;
            if (durRef == 0) durRef = 15;

            if (VolDat[i] == null)
                VolDat[i] = new TIntCount();

            VolDat[i].StartCount(dateRef, timeRef, durRef);

            for (var j = 1; j <= 9; j++)
                for (var k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k++)
                {
                    var fld = GetFieldFA(TextDataUnitUnit.LaneGroupFieldEnum(j, (DirectionEnum)k));
                    // An empty column adds no count. ckStat starts as csValid again for each
                    // column.
                    if (fld != string.Empty)
                    {
                        ckStat = eCntStat.csValid;
                        // A "?" anywhere marks the count csQuestion and a "*" marks it csBad, and
                        // both are stripped before parsing. Since "*" is checked last, "12?*"
                        // gives 12 with csBad.
                        while ((fld.IndexOf("?") + 1) > 0)
                        {
                            fld = fld.Remove(fld.IndexOf("?") + 1 - 1, 1);
                            ckStat = eCntStat.csQuestion;
                        }

                        while ((fld.IndexOf("*") + 1) > 0)
                        {
                            fld = fld.Remove(fld.IndexOf("*") + 1 - 1, 1);
                            ckStat = eCntStat.csBad;
                        }

                        // timeRef is reused to hold the parsed count; the start time was already
                        // passed to StartCount.
                        timeRef = GrapHelpUnitUnit.dVal(fld);
                        VolDat[i].AddCount(j, (DirectionEnum)k, timeRef, ckStat);
                    }
                }

            VolDat[i].DoneCount();
            recsDone++;
        }

        /// <summary>
        /// Header values are passed on only when they are set: a date or time above zero, or a
        /// comment that is not empty.
        /// </summary>
        public override void VScanAddHeaders()
        {
            if (dateCur > 0) _dataView?.AddDate(dateCur);

            if (timeCur > 0) _dataView?.AddTime(timeCur, durationCur);

            if (commentCur != string.Empty) _dataView?.AddComment(commentCur);
        }

        /// <summary>
        /// Each record column that is not empty goes to the data view, and the time is paired with
        /// the current section duration.
        /// </summary>
        public override void VScanAddRecord()
        {
            var fld = GetFieldFA(SIM_FieldEnum.faDATE);
            if (fld != string.Empty) _dataView?.AddDate(TextDataUnitUnit.InterpretDate(fld));

            fld = GetFieldFA(SIM_FieldEnum.faTime);
            if (fld != string.Empty) _dataView?.AddTime(GrapHelpUnitUnit.StringToTime(fld), durationCur);

            fld = GetFieldFA(SIM_FieldEnum.faComment);
            if (fld != string.Empty) _dataView?.AddComment(fld);
        }
    }
}
