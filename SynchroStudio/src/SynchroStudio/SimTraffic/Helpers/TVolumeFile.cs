/*
 * Reads and writes turning movement count tables for intersection nodes by overriding hooks of the
 * TSmartTextFile base class. When writing, VGetSectionStyle fills groupBy, VAddFields consults it
 * to mark which columns are used in mFieldUseLevel, and VAddRecord writes one row per intersection
 * holding its positive lane group volumes. When reading, VScanAddHeaders and VScanAddRecord
 * collect dates, times and comments into DataAcc, while VProcessReadRecord parses each row's
 * counts into the node's volDat entry. The class shares net, groupBy, mFieldUseLevel and recsDone
 * with its base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using static SynchroStudioCore.Common.SupportClasses.TextDataUnitUnit;
using static SynchroStudio.SimTraffic.Helpers.SimDatalistUnitUnit;
using static SynchroStudio.SimTraffic.Helpers.SimDatacoreHelper;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class TVolumeFile : TSmartTextFile, IDisposable
    {
        public TVolumeFile(CoreNetwork a_net)
            : base(a_net)
        {
                net = a_net;
            tableType = TTableType.TableIn;
        }

        public override string vGetDescription()
        {
            return "Turning Movement Count";
        }

        /// <summary>
        /// Returns true only when the node at index i is a CoreIntersection, so every other node
        /// type is out of scope.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool a = false;

            if (net.nodes[i] is CoreIntersection)
                a = true;
            return a;
        }

        public override void VAddFields(int i)
        {
            CoreNode nod;
            CoreLaneGroup lg;

            // An index of 0 stands for all selected nodes. The loop reuses i to call this method
            // again for each selected id from 1 to MAX_NODE_ID, so the recursion is only one level
            // deep.
            if (i == 0)
            {
                for (i = 1; i <= MAX_NODE_ID; i++)
                {
                    if (mNodeIsSelected[i])
                    {
                        VAddFields(i);
                    }
                }
            }
            else
            {
                // Station, date and time become per-row columns only when groupBy, which
                // VGetSectionStyle fills, does not already cover them at section level.
                if (!groupBy.Contains(eGroupBy.stat))
                    mFieldUseLevel[(int)SIM_FieldEnum.simfStat] = 1;

                if (!groupBy.Contains(eGroupBy.date))
                    mFieldUseLevel[(int)SIM_FieldEnum.simfDate] = 1;

                if (!groupBy.Contains(eGroupBy.time))
                    mFieldUseLevel[(int)SIM_FieldEnum.simfTime] = 1;

                nod = net.nodes[i];
                if (nod.IsIntersection())
                {
                    for (int dirIndex = 1; dirIndex <= 9; dirIndex++)
                    {
                        // For even direction indexes, the dirL through dirLL columns are turned on
                        // whether or not that approach has an adjacent node.
                        if ((dirIndex & 1) == 0)
                        {
                            for (DirectionEnum a = DirectionEnum.dirL; a <= DirectionEnum.dirLL; a++)
                            {
                                mFieldUseLevel[(int)LaneGroupFieldEnum(dirIndex, a)] = 1;

                            }

                        }
                        if (nod.GetAdjacentNodeId(dirIndex) != 0)
                            for (DirectionEnum a = DirectionEnum.dirT; a <= DirectionEnum.dirX; a++)
                            {
                                lg = nod.GetLG(dirIndex, a);
                                if (lg != null)
                                {
                                    // A through movement (dirT) column is added only when its lane
                                    // group has a nonzero volume or lane count. Other movements
                                    // are added whenever their lane group exists.
                                    if ((a != DirectionEnum.dirT) || lg.laneGroupScenario.mLaneGroupVolume != 0 || lg.mLaneGroupLanesNumber != 0)
                                    {
                                        mFieldUseLevel[(int)LaneGroupFieldEnum(dirIndex, a)] = 1;
                                    }
                                }
                            }
                    }
                }
            }
        }

        public override void VAddRecord(int i, int r)
        {
            CoreNode nod;
            CoreLaneGroup lg;
            int k;

            nod = net.nodes[i];
            if (nod.IsIntersection())

            {
                // The station field holds the node index i.
                SetFieldIntFA(SIM_FieldEnum.simfStat, i);
                SetFieldFA(SIM_FieldEnum.simfTime, GrapHelpUnitUnit.FormatTimeEx(net.networkScenario.dataTime));
                // Any fractional part of the date is dropped, so a value of 12345.75 is written as
                // "12345".
                SetFieldFA(SIM_FieldEnum.simfDate, Math.Truncate(Convert.ToDecimal(net.networkScenario.DataDate)).ToString());

                SetFieldFA(SIM_FieldEnum.simfComment, DataAcc.comment);
                for (int dirIndex = 1; dirIndex <= 9; dirIndex++)
                    if (nod.GetAdjacentNodeId(dirIndex) != 0)

                        for (DirectionEnum a = DirectionEnum.dirT; a <= DirectionEnum.dirX; a++)
                        {
                            lg = nod.GetLG(dirIndex, a);
                            if (lg != null)
                            {
                                k = lg.laneGroupScenario.mLaneGroupVolume;
                                // Only positive volumes are written. A zero or negative volume
                                // leaves its field unset.
                                if (k > 0)
                                {
                                    SetFieldIntFA(LaneGroupFieldEnum(dirIndex, a), k);
                                }
                            }
                        }
                // Non-intersection nodes skip this block, so they write no line and add nothing to
                // recsDone.
                WriteLine();
                this.recsDone++;
            }
        }

        public override void VGetSectionStyle()
        {
            // groupBy is rebuilt from scratch and always includes volume. It adds comnt when a
            // comment exists, date for JmcNoLanes, and both date and stat for JmcWithLanes. Other
            // styles add nothing further.
            groupBy = new SetOf<eGroupBy> { eGroupBy.volume };
            if (DataAcc.comment != string.Empty)
                groupBy = groupBy + new SetOf<eGroupBy> { eGroupBy.comnt };

            switch (DataAcc.volStyle)
            {
                case TVolumeStyle.JmcNoLanes:
                    groupBy = groupBy + new SetOf<eGroupBy> { eGroupBy.date };
                    break;
                case TVolumeStyle.JmcWithLanes:
                    groupBy = groupBy + new SetOf<eGroupBy> { eGroupBy.date, eGroupBy.stat };
                    break;
            }
        }

        public override void VProcessReadRecord(int i, String pln)
        {
            TIntCount tg;
            eCntStat cs = eCntStat.exact;
            string a;
            int st;
            long dt;
            int dr;


            // Rows for non-intersection nodes are ignored and do not add to recsDone.
            if (!(net.nodes[i] is CoreIntersection))
            {
                return;
            }

            // A nonnegative timeCur is used as is. A negative one falls back to parsing the row's
            // time field, but only when that column is in use.
            st = timeCur;
            if ((st < 0) && (mFieldUseLevel[(int)SIM_FieldEnum.simfTime] > 0))
                st = StringToTime(GetFieldFA(SIM_FieldEnum.simfTime));

            // Likewise, a dateCur of zero or less falls back to the row's date field, provided the
            // field is not empty.
            dt = dateCur;
            if (dt <= 0)
            {
                a = GetFieldFA(SIM_FieldEnum.simfDate);
                if (!string.IsNullOrEmpty(a))
                    dt = InterpretDate(a);
            }
            dr = durationCur;
            // A duration of zero defaults to 15.
            if (dr == 0) dr = 15;

            // The count object for a node is created the first time it is needed and then reused.
            // StartCount and DoneCount bracket the AddCount calls for this row.
            if (volDat[i] == null)
                volDat[i] = new TIntCount();
            tg = volDat[i];
            tg.StartCount(dt, st, dr);

            for (int n = 1; n <= 9; n++)
                for (DirectionEnum d = DirectionEnum.dirT; d <= DirectionEnum.dirX; d++)
                {
                    a = GetFieldFA(LaneGroupFieldEnum(n, d));
                    if (a != string.Empty)
                    {
                        // Each field starts as exact. Every "?" is stripped and marks the value as
                        // a minimum, and every "*" is stripped and marks it as a maximum. Because
                        // "*" is checked second, "12?*" ends up as a maximum of 12.
                        cs = eCntStat.exact;
                        while (a.IndexOf("?") + 1 > 0)
                        {
                            cs = eCntStat.minimum;
                            a = a.Remove(a.IndexOf("?"), 1);
                        }

                        while (a.IndexOf("*") + 1 > 0)
                        {
                            cs = eCntStat.maximum;
                            a = a.Remove(a.IndexOf("*"), 1);
                        }

                        // st now holds the parsed count, since its time value was already passed
                        // to StartCount.
                        st = dVal(a);
                        tg.AddCount(n, d, st, cs);

                    }
                }
            tg.DoneCount();
            recsDone++;
        }

        public override void VScanAddHeaders()
        {

            // Only a positive date and time and a non-empty comment are registered with DataAcc.
            if (dateCur > 0)
            {
                DataAcc.AddDate(dateCur);
            }

            if (timeCur > 0)
            {
                DataAcc.AddTime(timeCur, durationCur);
            }

            if (commentCur != string.Empty)
            {
                DataAcc.AddComment(commentCur);
            }
        }

        /// <summary>
        /// Registers with DataAcc the date, time and comment found in the current row, skipping any
        /// field that is empty.
        /// </summary>
        public override void VScanAddRecord()
        {
            string a;
            long dt;
            int tm;

            a = GetFieldFA(SIM_FieldEnum.simfDate);
            if (a != string.Empty)
            {
                dt = InterpretDate(a);
                DataAcc.AddDate(dt);
            }

            a = GetFieldFA(SIM_FieldEnum.simfTime);
            if (a != string.Empty)
            {
                // durationCur is passed here unchanged, whereas VProcessReadRecord replaces a zero
                // duration with 15.
                tm = StringToTime(a);
                DataAcc.AddTime(tm, durationCur);
            }

            a = GetFieldFA(SIM_FieldEnum.simfComment);
            if (a != string.Empty)
                DataAcc.AddComment(a);
        }
    }
}
