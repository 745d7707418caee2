/*
 * Writes and reads turning-movement count tables for intersections, and builds per-intersection
 * statistics from the counts it reads. TVolumeFile fills in TSmartTextFile's virtual hooks.
 * VGetSectionStyle chooses which values are grouped into sections. VAddFields and VAddRecord
 * choose and fill the lane-group columns when writing. The VScanAdd methods register dates, times
 * and comments with DataAcc. VProcessReadRecord sends each row it reads into a TIntCount kept in
 * SynDataCoreUnitUnit.volDat under the node id. For each record, TIntCount needs StartCount, then
 * AddCount per movement, then DoneCount; SetIntData then turns the totals into volumes for one
 * chosen statistic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AdditionalClasses;
using CommonUnit;
using TextDataUnit;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using CommonDate;
using CommonSettings;
using CommonConstants;
using CommonRegionalUnit;
using SynDataListFrm;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static TextDataUnit.TextDataUnitUnit;
using static CommonDate.CommonDateUnit;
using static CommonConstants.CommonConstantsUnit;
using static SynDataListFrm.SynDataListFrmUnit;

namespace SynDataCoreUnit {
    public class TVolumeFile : TSmartTextFile, IDisposable
    {
        public TVolumeFile() {
            
        }

        /// <summary>
        /// Stores the network and marks the table as a volume table, so later hooks can index
        /// net.nodes by node id.
        /// </summary>
        public TVolumeFile(TCNetwork a_net) :
            // Constructor, cause base constructor to be called
            base(a_net) {
            net = a_net;
            tableType = TTableType.ttVolume;
        }

        public override string vGetDescription() {
            // Virtual Description
            return "Turning Movement Count";
        }

        /// <summary>
        /// Only TCIntersection nodes take part in volume tables; every other node type is out of
        /// scope.
        /// </summary>
        public override bool VInScope(int i) {
            // Virtual InScope, determine if node is in scope
            bool result = false;
            if (net.nodes[i] is TCIntersection) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Marks which columns are used. Passing 0 means every selected node; any other value marks
        /// the columns for that one node only.
        /// </summary>
        public override void VAddFields(int i) {
            // Virtual AddFields
            int dir;

            if (i == 0) { // Add fields for all Intersections
                // Each selected id is handled by a recursive call with a nonzero i, so the
                // recursion is one level deep.
                for (i = 1; i <= MAX_NODE_ID; i++) // Unitil last node that could be an Intersection
                {
                    if (mNodeIsSelected[i]) {
                        VAddFields(i);
                    }
                }
                return;
            } // If i is 0

            // Default Items to include
            if (!groupBy.Contains(eGroupBy.grpByInt)) {
                mFieldUseLevel[(int)SIM_FieldEnum.faIntName] = 1; // Include Intersection Name
            }
            if (!groupBy.Contains(eGroupBy.grpByDate)) {
                mFieldUseLevel[(int)SIM_FieldEnum.faDATE] = 1; // Include DATE
            }
            if (!groupBy.Contains(eGroupBy.grpByTime)) {
                mFieldUseLevel[(int)SIM_FieldEnum.faTime] = 1; // Include Time
            }

            TCLaneGroup cLG;
            TCNode nd = net.nodes[i];
            if (nd.IsIntersection()) {
                // Approach indices run from 1 to 9. Even-numbered approaches get the
                // LN_LEFT_TURN..5 columns even when there is no adjacent node or lane group there.
                for (int b = 1; b <= 9; b++) {
                    if ((b & 1) == 0) {
                        // Minor approach between, will have PCE etc with lanes specified
                        for (dir = (int)DirectionEnum.LN_LEFT_TURN; dir <= 5; dir++) {
                            mFieldUseLevel[(int)LaneGroupFieldEnum(b, (DirectionEnum)dir)] = 1;
                        }
                    }
                    if (nd.GetAdjacentNodeId(b) != 0) {
                        for (dir = (int)DirectionEnum.LN_U_TURN; dir <= 6; dir++) {
                            cLG = nd.GetLG(b, (DirectionEnum)dir);
                            if (cLG != null) {
                                // A U-turn column is added only when that lane group has a nonzero
                                // volume or lane count. This keeps empty U-turn columns out of the
                                // table, while every other existing lane group always gets its
                                // column.
                                if ((DirectionEnum)dir != DirectionEnum.LN_U_TURN || cLG.laneGroupScenario.mLaneGroupVolume != 0 || cLG.mLaneGroupLanesNumber != 0) {
                                    mFieldUseLevel[(int)LaneGroupFieldEnum(b, (DirectionEnum)dir)] = 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row for intersection i, plus the network's data time, date and comment. Lane
        /// groups with zero volume are left blank rather than written as 0.
        /// </summary>
        public override void VAddRecord(int i, int r) {
            // Virtual AddRecord, put data fields in record
            int dir;
            TCLaneGroup cLG;
            TCNode nd = net.nodes[i];
            if (nd.IsIntersection()) {
                SetFieldIntFA(SIM_FieldEnum.faIntID, i); // Report Intersection Id
                SetFieldFA(SIM_FieldEnum.faTime, FormatTimeEx(net.networkScenario.dataTime));
                // Truncating the OLE Automation date drops the fractional time of day, so only the
                // calendar day is formatted.
                SetFieldFA(SIM_FieldEnum.faDATE, StandardDateToString(DateTime.FromOADate(Math.Truncate(net.networkScenario.DataDate.ToOADate())), false));
                SetFieldFA(SIM_FieldEnum.faComment, DataAcc.comment);

                for (int b = 1; b <= 9; b++) {
                    if (nd.GetAdjacentNodeId(b) != 0) {
                        for (dir = (int)DirectionEnum.LN_U_TURN; dir <= 6; dir++) {
                            cLG = nd.GetLG(b, (DirectionEnum)dir);
                            if (cLG != null) {
                                var vol = cLG.laneGroupScenario.mLaneGroupVolume;
                                if (vol > 0) {
                                    SetFieldIntFA(LaneGroupFieldEnum(b, (DirectionEnum)dir), vol);
                                }
                            }
                        }
                    }
                }
                // The row is written and counted only for intersections. Any other node produces
                // nothing and leaves recsDone unchanged.
                WriteLine();
                recsDone++;
            }
        }
        /// <summary>
        /// Builds the grouping set. Duration is always grouped. The comment is grouped when one
        /// exists. The date is grouped for both vsByDateCSV and vsTMC, and the intersection is also
        /// grouped for vsTMC. Other styles add nothing more.
        /// </summary>
        public override void VGetSectionStyle() {
            SetOf<eGroupBy> grp = default(SetOf<eGroupBy>);
            grp.Add(eGroupBy.grpByDuration);
            groupBy = grp;
            if (DataAcc.comment != string.Empty) {
                // grp is reset before each Add, so each union adds only the new members.
                grp = default(SetOf<eGroupBy>);
                grp.Add(eGroupBy.grpByComment);
                groupBy = groupBy + grp;
            }
            switch (DataAcc.volStyle) {
                case TVolumeStyle.vsByDateCSV:
                    grp = default(SetOf<eGroupBy>);
                    grp.Add(eGroupBy.grpByDate);
                    groupBy = groupBy + grp;
                    break;
                case TVolumeStyle.vsTMC:
                    grp = default(SetOf<eGroupBy>);
                    grp.Add(eGroupBy.grpByDate);
                    grp.Add(eGroupBy.grpByInt);
                    groupBy = groupBy + grp;
                    break;
            }
        }
        /// <summary>
        /// Turns one read row into counts for intersection i. Values from section headers (timeCur,
        /// dateCur, durationCur) take priority over values in the row.
        /// </summary>
        public override void VProcessReadRecord(int i, string pln) {
            // Virtual Function to process input data record
            eCntStat cs = eCntStat.csValid;

            if (!(net.nodes[i] is TCIntersection)) {
                return;
            }

            string cntText;
            int d;

            int time = timeCur;
            // A negative timeCur means the header gave no time, so the row's time field is parsed,
            // but only when that column is in use.
            if (time < 0 && mFieldUseLevel[(int)SIM_FieldEnum.faTime] > 0) {
                time = StringToTime(GetFieldFA(SIM_FieldEnum.faTime));
            }
            int date = dateCur;
            if (date <= 0) { // No Date per record, assume current date
                date = InterpretDate(GetFieldFA(SIM_FieldEnum.faDATE));
            }
            int dur = durationCur;
            // With no duration in the header, each record is treated as a 15-minute interval. That
            // sends it down DoneCount's rolling-hour path.
            if (dur == 0) {
                dur = 15;
            }

            // The accumulator for an intersection is created on its first record and then kept
            // across records, so day and peak statistics build up over the whole read.
            if (SynDataCoreUnitUnit.volDat[i] == null) {
                SynDataCoreUnitUnit.volDat[i] = new TIntCount();
            }
            // StartCount has to run before the AddCount calls, because it may roll up the previous
            // day and it clears the current slot.
            SynDataCoreUnitUnit.volDat[i].StartCount(date, time, dur);
            for (int b = 1; b <= 9; b++) {
                for (int dir = (int)DirectionEnum.LN_U_TURN; dir <= 6; dir++) {
                    cntText = GetFieldFA(LaneGroupFieldEnum(b, (DirectionEnum)dir));
                    if (cntText != string.Empty) {
                        // Each movement's status starts out valid. A '?' marks it questionable,
                        // and a '*' marks it bad. The '*' loop runs second, so "12?*" becomes 12
                        // with csBad.
                        cs = eCntStat.csValid;
                        while (cntText.IndexOf('?') >= 0) {
                            cntText = cntText.Remove(cntText.IndexOf('?'), 1);
                            cs = eCntStat.csQuestion;
                        }
                        while (cntText.IndexOf('*') >= 0) {
                            cntText = cntText.Remove(cntText.IndexOf('*'), 1);
                            cs = eCntStat.csBad;
                        }
                        // Only non-empty cells are recorded; missing movements keep whatever
                        // StartCount cleared them to.
                        d = dVal(cntText);
                        SynDataCoreUnitUnit.volDat[i].AddCount(b, (DirectionEnum)dir, d, cs);
                    }
                }
            }
            // DoneCount totals the record and feeds the peak and sum logic; it must follow every
            // AddCount for this record.
            SynDataCoreUnitUnit.volDat[i].DoneCount();
            recsDone++;
        }
        /// <summary>
        /// Called for section headers during a scan. It registers the header's date, time (with its
        /// duration) and comment, skipping any that are unset.
        /// </summary>
        public override void VScanAddHeaders() {
            // Virtual function to gather information about intersections
            if (dateCur > 0) {
                DataAcc.AddDate(dateCur);
            }
            if (timeCur > 0) {
                DataAcc.AddTime(timeCur, durationCur);
            }
            if (commentCur != string.Empty) {
                DataAcc.AddComment(commentCur);
            }
        }
        /// <summary>
        /// Does the same for each data row's own date, time and comment fields. The time is
        /// registered with the section's current duration.
        /// </summary>
        public override void VScanAddRecord() {
            // Virtual function to gather information about intersections
            string t = GetFieldFA(SIM_FieldEnum.faDATE);
            if (t != string.Empty) {
                DataAcc.AddDate(InterpretDate(t));
            }
            t = GetFieldFA(SIM_FieldEnum.faTime);
            if (t != string.Empty) {
                DataAcc.AddTime(StringToTime(t), durationCur);
            }
            t = GetFieldFA(SIM_FieldEnum.faComment);
            if (t != string.Empty) {
                DataAcc.AddComment(t);
            }
        }
        // End Virtual Functions
    }
    /// <summary>
    /// Accumulates one intersection's counts. The arrays of length 2 are indexed by (int)eCntStat
    /// over the range csValid..csQuestion, so they hold valid and questionable results separately;
    /// bad data is never indexed into them.
    /// </summary>
    public class TIntCount {
        /// <summary>
        /// Slot 0 is the record being read; slots 1 to 3 hold the three previous consecutive
        /// 15-minute records and form a rolling hour.
        /// </summary>
        public TCount[] curCounts = new TCount[4]; // OnStack, If Time advances 15, new last on stack, dropping first off
        public TCount[] sumAll = new TCount[2]; // 0 Valid Sum
        /// <summary>
        /// The best hour seen so far on the current date, one per status; it is rolled into cntPeak
        /// and cntMaxPeak when the date changes.
        /// </summary>
        public TCount[] cntDayPeak = new TCount[2];
        public bool[] bDayPeak = new bool[2]; // True if cntDayPeak valid
        /// <summary>
        /// The single highest daily peak across all days.
        /// </summary>
        public TCount[] cntMaxPeak = new TCount[2];
        public bool[] bMaxPeak = new bool[2];
        /// <summary>
        /// cntPeak and numPeak hold the sum and count of daily peaks, and sumPeakSquare holds the
        /// sum of their squared totals, which is used for the spread in the percentile cases.
        /// </summary>
        public TCount[] cntPeak = new TCount[2];
        public int[] numPeak = new int[2];
        public double[] sumPeakSquare = new double[2];
        /// <summary>
        /// cntDayPHF holds the PHF data for the current day's peak, while cntPHF and numPHF hold
        /// the sum and count across days.
        /// </summary>
        public TCount[] cntDayPHF = new TCount[2];
        public bool[] bHavePHF = new bool[2];
        public TCount[] cntPHF = new TCount[2];
        public int[] numPHF = new int[2];

        /// <summary>
        /// The number of consecutive 15-minute records in the window; the rolling hour is only
        /// evaluated once it reaches 4.
        /// </summary>
        public int nCounts; // OnStack
        public int curDuration; // Current Duration
        public int curTime;
        public int curDate;

        public TIntCount() {
            Clear();
        }
        /// <summary>
        /// Writes the chosen statistic into the intersection's volumes: 0 is annual average, 1 is
        /// average daily peak, 2 is busiest hour, and 3 or 4 are the 85th or 67th percentile. Valid
        /// data is preferred, questionable data is the fallback, and the result is logged.
        /// </summary>
        public void SetIntData(TCNode @int, int perc, bool bPHF, SynErrorMemoFrm.TErrorCheckBase el) {
            eCntStat cs = eCntStat.csValid;
            int id = @int.mNodeId;

            // A date of -2 differs from any date left by StartCount or Clear, so this forces the
            // last day's peak to be rolled into the totals before they are read.
            StartCount(-2, -2, 0);
            switch (perc) {
                case 0: // Annual Average
                    SynDataCoreUnitUnit.SetVolsMulti(@int, ref sumAll[0], ref sumAll[1], el);
                    break;
                case 1: // Peak Hour
                    if (numPeak[0] > 0) {
                        cs = eCntStat.csValid;
                    }
                    else if (numPeak[1] > 0) {
                        cs = eCntStat.csQuestion;
                    }
                    else {
                        cs = eCntStat.csBad;
                    }
                    if (cs != eCntStat.csBad) {
                        // The summed daily peaks are passed with 1 and the number of days, so the
                        // per-day figure is set, not the raw sum.
                        SynDataCoreUnitUnit.MulDivCountInfo(ref cntPeak[(int)cs], 1, numPeak[(int)cs]);
                        SynDataCoreUnitUnit.SetVols(@int, ref cntPeak[(int)cs], false);
                        if (cs == eCntStat.csValid) {
                            el.AddLogI(SIM_READ_VOLUMES_LOG, 0, dStr(numPeak[(int)cs]) + " peak hours analyzed", id);
                        }
                        else {
                            el.AddLogI(SIM_READ_VOLUMES_LOG, 0, dStr(numPeak[(int)cs]) + " questionable peak hours analyzed", id);
                        }
                    }
                    else {
                        el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "No peak hours", id);
                    }
                    break;
                case 2: // Busiest Hour
                    if (bMaxPeak[0]) {
                        cs = eCntStat.csValid;
                    }
                    else if (bMaxPeak[1]) {
                        cs = eCntStat.csQuestion;
                    }
                    else {
                        cs = eCntStat.csBad;
                    }
                    if (cs != eCntStat.csBad) {
                        SynDataCoreUnitUnit.SetVols(@int, ref cntMaxPeak[(int)cs], false);
                        if (cs == eCntStat.csValid) {
                            el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "Peak hour read", id);
                        }
                        else {
                            el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "Questionable peak hour read", id);
                        }
                    }
                    else {
                        el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "No peak hours", id);
                    }
                    break;
                case 3: // 85th Percentile
                case 4: // 67th Percentile
                    if (numPeak[0] >= 1) {
                        cs = eCntStat.csValid;
                    }
                    else if (numPeak[1] >= 1) {
                        cs = eCntStat.csQuestion;
                    }
                    else {
                        cs = eCntStat.csBad;
                    }
                    if (cs != eCntStat.csBad) {
                        SynDataCoreUnitUnit.MulDivCountInfo(ref cntPeak[(int)cs], 1, numPeak[(int)cs]);
                        int cnt;
                        // The spread comes from mean of squares minus square of the mean. For
                        // example, daily peaks of 100 and 120 give 24400/2 − 110² = 100, so sd is
                        // 10.
                        int sd = (int)Math.Round(Math.Sqrt((sumPeakSquare[(int)cs] / numPeak[(int)cs]) - (cntPeak[(int)cs].Sum * cntPeak[(int)cs].Sum)), MidpointRounding.ToEven);
                        if (perc == 3) {
                            // Mean plus 1.64 sd gives 110 + 16.4 ≈ 126 for the 85th percentile;
                            // with 0.67, the 67th percentile gives 110 + 6.7 ≈ 117.
                            cnt = (int)Math.Round(Convert.ToDouble(cntPeak[(int)cs].Sum + (sd * 1.64)), MidpointRounding.ToEven);
                        }
                        else {
                            cnt = (int)Math.Round(Convert.ToDouble(cntPeak[(int)cs].Sum + (sd * 0.67)), MidpointRounding.ToEven);
                        }
                        // Each movement is rescaled so that the peak's total moves from its Sum to
                        // cnt, keeping the movement shares.
                        SynDataCoreUnitUnit.MulDivCountInfo(ref cntPeak[(int)cs], cnt, cntPeak[(int)cs].Sum);
                        SynDataCoreUnitUnit.SetVols(@int, ref cntPeak[(int)cs], false);
                        if (cs == eCntStat.csValid) {
                            el.AddLogI(SIM_READ_VOLUMES_LOG, 0, dStr(numPeak[(int)cs]) + " peak hours analyzed", id);
                        }
                        else {
                            el.AddLogI(SIM_READ_VOLUMES_LOG, 0, dStr(numPeak[(int)cs]) + " questionable peak hours analyzed", id);
                        }
                    }
                    else {
                        el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "No peak hours", id);
                    }
                    break;
            }

            // The PHF step is separate from perc, and it uses the average of the daily peak PHF
            // data that was collected.
            if (bPHF) {
                if (numPHF[0] >= 1) {
                    cs = eCntStat.csValid;
                }
                else if (numPHF[1] >= 1) {
                    cs = eCntStat.csQuestion;
                }
                else {
                    cs = eCntStat.csBad;
                }
                if (cs != eCntStat.csBad) {
                    SynDataCoreUnitUnit.MulDivCountInfo(ref cntPHF[(int)cs], 1, numPHF[(int)cs]);
                    SynDataCoreUnitUnit.SetVols(@int, ref cntPHF[(int)cs], true);
                    if (cs == eCntStat.csValid) {
                        el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "PHF set", id);
                    }
                    else {
                        el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "Questionable PHF set", id);
                    }
                }
                else {
                    el.AddLogI(SIM_READ_VOLUMES_LOG, 0, "No PHF data", id);
                }
            }
        }


        /// <summary>
        /// Writes one movement into the current slot. The record's Stat keeps the highest status
        /// value, so one questionable or bad movement marks the whole interval.
        /// </summary>
        public void AddCount(int d, DirectionEnum lg, int vol, eCntStat cs) {
            curCounts[0].LGVols[d, (int)lg] = vol;
            curCounts[0].LGStats[d, (int)lg] = cs;
            if (curCounts[0].Stat < cs) {
                curCounts[0].Stat = cs;
            }
        }

        /// <summary>
        /// curDate and curTime start at -1, so the first StartCount for a real date takes the
        /// new-day branch. That branch rolls up nothing, because no day peak is set yet.
        /// </summary>
        private void Clear() {
            eCntStat cs = eCntStat.csValid;
            SynDataCoreUnitUnit.clearCountInfo(ref curCounts[0]);
            SynDataCoreUnitUnit.clearCountInfo(ref curCounts[1]);
            SynDataCoreUnitUnit.clearCountInfo(ref curCounts[2]);
            SynDataCoreUnitUnit.clearCountInfo(ref curCounts[3]);
            nCounts = 0;
            curDuration = 0;
            curTime = -1;
            curDate = -1;
            for (cs = eCntStat.csValid; cs <= eCntStat.csQuestion; cs++) {
                SynDataCoreUnitUnit.clearCountInfo(ref sumAll[(int)cs]);
                SynDataCoreUnitUnit.clearCountInfo(ref cntPeak[(int)cs]);
                numPeak[(int)cs] = 0;
                sumPeakSquare[(int)cs] = 0;
                SynDataCoreUnitUnit.clearCountInfo(ref cntDayPeak[(int)cs]);
                bDayPeak[(int)cs] = false;
                SynDataCoreUnitUnit.clearCountInfo(ref cntMaxPeak[(int)cs]);
                bMaxPeak[(int)cs] = false;
                SynDataCoreUnitUnit.clearCountInfo(ref cntDayPHF[(int)cs]);
                bHavePHF[(int)cs] = false;
                SynDataCoreUnitUnit.clearCountInfo(ref cntPHF[(int)cs]);
                numPHF[(int)cs] = 0;
            }
        }
        /// <summary>
        /// Totals the current record and then handles it by duration. A 60-minute record is a
        /// complete hour. A 15-minute record feeds the rolling hour. Any other multiple of 15 only
        /// adds to the overall sums.
        /// </summary>
        public void DoneCount() {
            int tot;
            eCntStat mainStat = eCntStat.csValid;
            SynDataCoreUnitUnit.SumCountInfo(ref curCounts[0]);
            if (curDuration == 60) { // Annual Average, Daily Average, Peak Hour & Busiest Hour
                                     // May have more than one hour, but record are the same day.
                mainStat = curCounts[0].Stat;
                // Bad hours never become the day peak; a valid or questionable hour replaces the
                // peak of the same status only if its total is larger.
                if (mainStat != eCntStat.csBad && curCounts[0].Sum > cntDayPeak[(int)mainStat].Sum) {
                    cntDayPeak[(int)mainStat] = curCounts[0];
                    bDayPeak[(int)mainStat] = true;
                }
                // curDuration/15 is passed as the multiplier, which gives 4 for an hour record.
                SynDataCoreUnitUnit.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], (curDuration / 15));
            }
            else if (curDuration == 15) { // 85th and 67th Percentile and possibly PHF
                nCounts++;
                // Once four consecutive quarters are stacked, their totals form an hour. For
                // example, quarters of 30, 40, 35 and 25 give 130, which is compared with the day
                // peak.
                if (nCounts >= 4) {
                    tot = curCounts[0].Sum + curCounts[1].Sum + curCounts[2].Sum + curCounts[3].Sum;
                    // The window takes the highest status value among its four quarters, so one
                    // questionable quarter makes the whole hour questionable.
                    mainStat = curCounts[0].Stat;
                    if (curCounts[1].Stat > mainStat) {
                        mainStat = curCounts[1].Stat;
                    }
                    if (curCounts[2].Stat > mainStat) {
                        mainStat = curCounts[2].Stat;
                    }
                    if (curCounts[3].Stat > mainStat) {
                        mainStat = curCounts[3].Stat;
                    }
                    if (mainStat != eCntStat.csBad && tot > cntDayPeak[(int)mainStat].Sum) {
                        SynDataCoreUnitUnit.clearCountInfo(ref cntDayPeak[(int)mainStat]);
                        for (int d = 0; d <= 3; d++) { // Sum Up
                            SynDataCoreUnitUnit.AddCountInfo(ref cntDayPeak[(int)mainStat], ref curCounts[d]);
                        }
                        // PHF data is computed from the new peak hour and its four quarters, which
                        // is why bHavePHF is set alongside bDayPeak.
                        SynDataCoreUnitUnit.CalcPHF(ref cntDayPHF[(int)mainStat], ref cntDayPeak[(int)mainStat], ref curCounts);

                        bDayPeak[(int)mainStat] = true;
                        bHavePHF[(int)mainStat] = true; // We know this from CalcPHF
                    }
                }
                SynDataCoreUnitUnit.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 1);
            }
            else if (curDuration > 0 && (curDuration - ((curDuration / 15) * 15)) == 0) {
                SynDataCoreUnitUnit.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], curDuration / 15);
            }
        }
        /// <summary>
        /// Must be called before each record's AddCount calls. It finishes the previous day when
        /// the date changes, keeps or breaks the rolling window, and clears slot 0.
        /// </summary>
        public void StartCount(int date, int time, int duration) {
            // See if we are in a new day, cleanup at end of last day.
            eCntStat cs = eCntStat.csValid;
            // When the date changes, each status's day peak is folded into the max peak, the peak
            // sum and sum of squares, and the PHF totals. Resetting nCounts keeps a rolling hour
            // from spanning two days.
            if (date != curDate) {
                nCounts = 0;
                for (cs = eCntStat.csValid; cs <= eCntStat.csQuestion; cs++) {
                    if (bDayPeak[(int)cs]) {
                        if (cntDayPeak[(int)cs].Sum > cntMaxPeak[(int)cs].Sum) {
                            cntMaxPeak[(int)cs] = cntDayPeak[(int)cs];
                            bMaxPeak[(int)cs] = true;
                        }
                        SynDataCoreUnitUnit.AddCountInfo(ref cntPeak[(int)cs], ref cntDayPeak[(int)cs]);
                        sumPeakSquare[(int)cs] += (cntDayPeak[(int)cs].Sum * 1.0 * cntDayPeak[(int)cs].Sum);
                        numPeak[(int)cs]++;
                        if (bHavePHF[(int)cs]) {
                            SynDataCoreUnitUnit.AddCountInfo(ref cntPHF[(int)cs], ref cntDayPHF[(int)cs]);
                            numPHF[(int)cs]++;
                        }
                    }
                    SynDataCoreUnitUnit.clearCountInfo(ref cntDayPeak[(int)cs]);
                    bDayPeak[(int)cs] = false;
                    bHavePHF[(int)cs] = false;
                }
            }
            else
            { // In same day, check to see if time of day is next
                // Only a record exactly 15 minutes after the previous one shifts the stack. Any
                // gap resets nCounts, and four new records are then needed, which pushes every
                // stale slot out before the window is used.
                if (time == curTime + 15) { // Continuing day, advance data stash
                    for (int d = 3; d >= 1; d--) {
                        curCounts[d] = curCounts[d - 1];
                    }
                }
                else {
                    nCounts = 0;
                }
            }
            // Slot 0 is cleared after any shift, so the new record starts from empty movements and
            // status.
            SynDataCoreUnitUnit.clearCountInfo(ref curCounts[0]);
            curDate = date;
            curTime = time;
            curDuration = duration;
        }
    }
}
