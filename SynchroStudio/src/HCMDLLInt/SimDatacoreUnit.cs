/*
 * Turns timestamped traffic count records into hourly volumes and peak hour factors for
 * intersection nodes. For each record a reader calls StartCount, then AddCount for each movement
 * in it, then DoneCount. TIntCount keeps a rolling window of the last four consecutive 15-minute
 * periods, each day's busiest hour, and running totals across days, split into valid and
 * questionable data. SetIntData then closes the last day and writes one chosen statistic into the
 * node's lane groups through the static helpers, logging a summary on the main form's dispatcher.
 * The static class also maps volume file styles to paths and settings, shows the file and folder
 * pickers, and refills combo boxes.
 */
using System;
using System.IO;

using Microsoft.Win32;

using AdditionalClasses;

using CommonEnumerations;
using DevExpress.Xpf.Editors;
using GrapHelpUnit;
using SimErrorMemoFrm;

using SynchroStudio.Models.V12.Core;

namespace SimDatacoreUnit
{
    /// <summary>
    /// Per-node accumulator whose two-element arrays are indexed by eCntStat, so slot 0 holds valid
    /// data and slot 1 questionable data, as SetIntData reads them; bad data is never written into
    /// them.
    /// </summary>
    public class TIntCount
    {
        /// <summary>
        /// Consecutive 15-minute periods seen since the last gap or date change; DoneCount needs at
        /// least 4 before it treats the window as a full hour.
        /// </summary>
        public int nCounts;

        /// <summary>
        /// Index 0 is the period being filled, and StartCount shifts older ones up when the next
        /// period follows at curTime + 15, so indexes 0 to 3 span one hour.
        /// </summary>
        public TCount[] curCounts = new TCount[4]; // 15 min periods
        /// <summary>
        /// Movement volumes over all periods, with numValid counting how many 15-minute units went
        /// into each cell.
        /// </summary>
        public TCount[] sumAll = new TCount[2]; // all volume
        /// <summary>
        /// The current day's busiest hour; StartCount folds it into cntMaxPeak, cntPeak and the PHF
        /// totals when the date changes.
        /// </summary>
        public TCount[] cntDayPeak = new TCount[2]; // all data, 1 hour
        public bool[] bDayPeak = new bool[2]; // all data, 1 hour
        public TCount[] cntMaxPeak = new TCount[2]; // all data, 1 hour
        public bool[] bMaxPeak = new bool[2]; // all data, 1 hour
        /// <summary>
        /// Sum of the daily peak hours; SetIntData divides it by numPeak to get the mean peak hour.
        /// </summary>
        public TCount[] cntPeak = new TCount[2]; // all data, 1 hour
        public int[] numPeak = new int[2]; // number of 1 hour periods
        /// <summary>
        /// Holds the sum of squared daily peak totals, used with the mean as E[x²] − mean².
        /// </summary>
        public double[] sumPeakSquare = new double[2]; // for calculation of standard deviation
        /// <summary>
        /// PHF percentages per movement for the day's peak hour; these are only set from 15-minute
        /// data.
        /// </summary>
        public TCount[] cntDayPHF = new TCount[2]; // best PHF day
        public bool[] bHavePHF = new bool[2];
        public TCount[] cntPHF = new TCount[2];
        public int[] numPHF = new int[2]; // number of 1 hour periods
        /// <summary>
        /// Length and start of the period StartCount last opened; Clear sets time and date to -1,
        /// so the first real record starts a new day.
        /// </summary>
        public int curDuration;
        public int curTime;
        public int curDate;
        /// <summary>
        /// Records one movement's volume and status in the newest period, with d as the approach
        /// and lg as the direction. The period's Stat is raised to the highest status among its
        /// cells, so one questionable movement makes the whole period questionable.
        /// </summary>
        public void AddCount(int d, DirectionEnum lg, int vol, eCntStat cs)
        {
            curCounts[0].LGVols[d, (byte)lg] = vol;
            curCounts[0].LGStats[d, (byte)lg] = cs;
            if (curCounts[0].Stat < cs)
            {
                curCounts[0].Stat = cs;
            }
        }
        /// <summary>
        /// Closes the period StartCount opened: totals it, adds its movements to sumAll weighted by
        /// its length in 15-minute units, and updates the day's peak hour. A 60-minute record is a
        /// peak candidate on its own but yields no PHF. 15-minute records form a candidate only
        /// once four consecutive ones are in the window. Durations of zero, or not a multiple of
        /// 15, add nothing to sumAll.
        /// </summary>
        public void DoneCount()
        {
            int allCount;
            eCntStat stat = eCntStat.csValid;

            SimDatacoreUnitUnit.SumCountInfo(ref curCounts[0]);
            if (curDuration == 60)
            {
                // Bad hours are never peak candidates, and the strict > keeps the earlier of two
                // equal hours.
                stat = curCounts[0].Stat;
                if (stat != eCntStat.csBad && curCounts[0].Sum > cntDayPeak[(byte)stat].Sum)
                {
                    cntDayPeak[(byte)stat] = curCounts[0];
                    bDayPeak[(byte)stat] = true;
                }
                // Weight 4 counts a one-hour record as four 15-minute units, so SetVolsMulti's
                // MulDiv(vol, 4, units) returns the hourly volume unchanged.
                SimDatacoreUnitUnit.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 4);
            }
            else if (curDuration == 15)
            {
                nCounts++;
                // With four consecutive quarters in the window, their combined total is the hour
                // ending at this period, and its status is the highest of the four; e.g. totals
                // 40, 50, 60 and 50 give a 200-vehicle hour.
                if (nCounts >= 4)
                {
                    allCount = curCounts[0].Sum + curCounts[1].Sum + curCounts[2].Sum + curCounts[3].Sum;
                    stat = curCounts[0].Stat;
                    if (curCounts[1].Stat > stat)
                    {
                        stat = curCounts[1].Stat;
                    }
                    if (curCounts[2].Stat > stat)
                    {
                        stat = curCounts[2].Stat;
                    }
                    if (curCounts[3].Stat > stat)
                    {
                        stat = curCounts[3].Stat;
                    }
                    if (stat != eCntStat.csBad && allCount > cntDayPeak[(byte)stat].Sum)
                    {
                        // The peak is rebuilt from the four quarters, and the PHF is taken from
                        // those same quarters while they are still in the window.
                        SimDatacoreUnitUnit.clearCountInfo(ref cntDayPeak[(byte)stat]);
                        for (int i = 0; i <= 3; i++)
                        {
                            SimDatacoreUnitUnit.AddCountInfo(ref cntDayPeak[(byte)stat], ref curCounts[i]);
                        }
                        SimDatacoreUnitUnit.CalcPHF(ref cntDayPHF[(byte)stat], ref cntDayPeak[(byte)stat], ref curCounts);
                        bDayPeak[(byte)stat] = true;
                        bHavePHF[(byte)stat] = true;
                    }
                }
                SimDatacoreUnitUnit.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 1);
            }
            else if (curDuration > 0 && curDuration % 15 == 0)
            {
                // E.g. a 30-minute record is added with weight 2, its volume being the full
                // 30-minute total.
                SimDatacoreUnitUnit.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], curDuration / 15);
            }
        }
        /// <summary>
        /// Opens a new period. On the same date, a period exactly 15 minutes after the last one
        /// slides the window, and any other time restarts nCounts. A new date first folds each
        /// status's day peak into the cross-day totals and clears it. curCounts[0] is then cleared
        /// for AddCount.
        /// </summary>
        public void StartCount(int date, int time, int duration)
        {
            eCntStat stat = eCntStat.csValid;

            if (date == curDate)
            {
                // E.g. after a period at time 480, one at 495 slides the window, while one at 510
                // leaves a gap and restarts the count.
                if (time == curTime + 15)
                {
                    // Shifting from the top down moves each entry before it is overwritten and
                    // drops the oldest quarter.
                    for (int i = 3; i >= 1; i--)
                    {
                        curCounts[i] = curCounts[i - 1];
                    }
                }
                else
                {
                    nCounts = 0;
                }
            }
            else
            {
                nCounts = 0;
                // On a date change, each status's day peak becomes the new maximum if it is
                // larger, and is added to cntPeak, sumPeakSquare and numPeak for the mean and
                // spread; its PHF joins cntPHF only if one was computed that day.
                for (stat = eCntStat.csValid; stat <= eCntStat.csQuestion; stat++)
                {
                    if (bDayPeak[(byte)stat])
                    {
                        if (cntDayPeak[(byte)stat].Sum > cntMaxPeak[(byte)stat].Sum)
                        {
                            cntMaxPeak[(byte)stat] = cntDayPeak[(byte)stat];
                            bMaxPeak[(byte)stat] = true;
                        }
                        SimDatacoreUnitUnit.AddCountInfo(ref cntPeak[(byte)stat], ref cntDayPeak[(byte)stat]);
                        // The * 1.0 makes the product a double before multiplying, so large hourly
                        // totals cannot overflow int; e.g. peaks of 900 and 1100 add 810000 and
                        // 1210000.
                        sumPeakSquare[(byte)stat] += cntDayPeak[(byte)stat].Sum * 1.0 * (double)cntDayPeak[(byte)stat].Sum;
                        numPeak[(byte)stat]++;
                        if (bHavePHF[(byte)stat])
                        {
                            SimDatacoreUnitUnit.AddCountInfo(ref cntPHF[(byte)stat], ref cntDayPHF[(byte)stat]);
                            numPHF[(byte)stat]++;
                        }
                    }
                    // This runs whether or not the day had a peak, so the next day starts with
                    // zero as the value to beat.
                    SimDatacoreUnitUnit.clearCountInfo(ref cntDayPeak[(byte)stat]);
                    bDayPeak[(byte)stat] = false;
                    bHavePHF[(byte)stat] = false;
                }
            }
            // Reset after any shift, giving AddCount an empty newest period.
            SimDatacoreUnitUnit.clearCountInfo(ref curCounts[0]);
            curDate = date;
            curTime = time;
            curDuration = duration;
        }
        /// <summary>
        /// Resets all state. The -1 date makes the next StartCount take the date-change branch,
        /// where the cleared day peaks add nothing.
        /// </summary>
        public void Clear()
        {
            eCntStat stat = eCntStat.csValid;

            SimDatacoreUnitUnit.clearCountInfo(ref curCounts[0]);
            SimDatacoreUnitUnit.clearCountInfo(ref curCounts[1]);
            SimDatacoreUnitUnit.clearCountInfo(ref curCounts[2]);
            SimDatacoreUnitUnit.clearCountInfo(ref curCounts[3]);
            nCounts = 0;
            curDuration = 0;
            curTime = -1;
            curDate = -1;
            for (stat = eCntStat.csValid; stat <= eCntStat.csQuestion; stat++)
            {
                SimDatacoreUnitUnit.clearCountInfo(ref sumAll[(byte)stat]);
                SimDatacoreUnitUnit.clearCountInfo(ref cntPeak[(byte)stat]);
                numPeak[(byte)stat] = 0;
                sumPeakSquare[(byte)stat] = 0.0;
                SimDatacoreUnitUnit.clearCountInfo(ref cntDayPeak[(byte)stat]);
                bDayPeak[(byte)stat] = false;
                SimDatacoreUnitUnit.clearCountInfo(ref cntMaxPeak[(byte)stat]);
                bMaxPeak[(byte)stat] = false;
                SimDatacoreUnitUnit.clearCountInfo(ref cntDayPHF[(byte)stat]);
                bHavePHF[(byte)stat] = false;
                SimDatacoreUnitUnit.clearCountInfo(ref cntPHF[(byte)stat]);
                numPHF[(byte)stat] = 0;
            }
        }
        /// <summary>
        /// Clear also gives every TCount slot its arrays through clearCountInfo, which AddCount and
        /// the sums rely on.
        /// </summary>
        public TIntCount()
        {
            Clear();
        }
        /// <summary>
        /// Writes one statistic into the node's lane groups: perc 0 is average hourly volume, 1 the
        /// mean daily peak hour, 2 the highest single peak hour, and 3 or 4 the mean peak plus 1.64
        /// or 0.67 standard deviations. Valid data is used when any exists, otherwise questionable
        /// data. With bPHF set, the mean PHF is also written. Call it after the last DoneCount,
        /// because it divides the accumulated totals in place.
        /// </summary>
        public void SetIntData(TCNode @int, int perc, bool bPHF, TErrorCheckBase el)
        {
            eCntStat cs = eCntStat.csValid;
            int nodeId = @int.mNodeId;

            // Date -2 forces the date-change branch unless curDate is already -2, so the last
            // day's peak joins the totals.
            StartCount(-2, -2, 0);

            switch (perc)
            {
                case 0:
                    SimDatacoreUnitUnit.SetVolsMulti(@int, ref sumAll[0], ref sumAll[1], el);
                    break;

                case 1:
                    if (numPeak[0] > 0)
                    {
                        cs = eCntStat.csValid;
                    }
                    else if (numPeak[1] > 0)
                    {
                        cs = eCntStat.csQuestion;
                    }
                    else
                    {
                        cs = eCntStat.csBad;
                    }
                    if (cs != eCntStat.csBad)
                    {
                        // Dividing the summed daily peaks by their count gives the mean peak hour
                        // for each movement.
                        SimDatacoreUnitUnit.MulDivCountInfo(ref cntPeak[(int)cs], 1, numPeak[(int)cs]);
                        SimDatacoreUnitUnit.SetVols(@int, ref cntPeak[(int)cs], false);
                        if (cs == eCntStat.csValid)
                        {
                            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)cs]) + " peak hours analyzed", nodeId));
                        }
                        else
                        {
                            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)cs]) + " questionable peak hours analyzed", nodeId));
                        }
                    }
                    else
                    {
                        CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "No peak hours", nodeId));
                    }
                    break;

                case 2:
                    if (bMaxPeak[0])
                    {
                        cs = eCntStat.csValid;
                    }
                    else if (bMaxPeak[1])
                    {
                        cs = eCntStat.csQuestion;
                    }
                    else
                    {
                        cs = eCntStat.csBad;
                    }
                    if (cs != eCntStat.csBad)
                    {
                        // The single highest hour is written as stored, with no division.
                        SimDatacoreUnitUnit.SetVols(@int, ref cntMaxPeak[(int)cs], false);
                        if (cs == eCntStat.csValid)
                        {
                            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "Peak hour read", nodeId));
                        }
                        else
                        {
                            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "Questionable peak hour read", nodeId));
                        }
                    }
                    else
                    {
                        CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "No peak hours", nodeId));
                    }
                    break;

                case 3:
                case 4:
                    if (numPeak[0] >= 1)
                    {
                        cs = eCntStat.csValid;
                    }
                    else if (numPeak[1] >= 1)
                    {
                        cs = eCntStat.csQuestion;
                    }
                    else
                    {
                        cs = eCntStat.csBad;
                    }
                    if (cs != eCntStat.csBad)
                    {
                        SimDatacoreUnitUnit.MulDivCountInfo(ref cntPeak[(int)cs], 1, numPeak[(int)cs]);
                        // Population standard deviation of the daily peak totals, computed as
                        // sqrt(E[x²] − mean²). The mean is already an integer here, so the
                        // difference can dip below zero, and Max keeps Sqrt from returning NaN.
                        // Example: peaks 900 and 1100 give 2020000 / 2 − 1000² = 10000, so stdDev
                        // is 100.
                        int stdDev = (int)Math.Round(Math.Sqrt(Math.Max(0.0, sumPeakSquare[(int)cs] / numPeak[(int)cs] - (double)cntPeak[(int)cs].Sum * cntPeak[(int)cs].Sum)), MidpointRounding.ToEven);
                        int peakVol;
                        if (perc == 3)
                        {
                            // E.g. mean 1000 and stdDev 100 give 1164 for perc 3 and 1067 for perc
                            // 4.
                            peakVol = (int)Math.Round(cntPeak[(int)cs].Sum + stdDev * 1.64, MidpointRounding.ToEven);
                        }
                        else
                        {
                            peakVol = (int)Math.Round(cntPeak[(int)cs].Sum + stdDev * 0.67, MidpointRounding.ToEven);
                        }
                        // Scales every movement by peakVol / mean, so movements keep their shares
                        // while the total becomes peakVol; e.g. a 300-vehicle movement becomes 349
                        // when the total goes from 1000 to 1164.
                        SimDatacoreUnitUnit.MulDivCountInfo(ref cntPeak[(int)cs], peakVol, cntPeak[(int)cs].Sum);
                        SimDatacoreUnitUnit.SetVols(@int, ref cntPeak[(int)cs], false);
                        if (cs == eCntStat.csValid)
                        {
                            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)cs]) + " peak hours analyzed", nodeId));
                        }
                        else
                        {
                            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)cs]) + " questionable peak hours analyzed", nodeId));
                        }
                    }
                    else
                    {
                        CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "No peak hours", nodeId));
                    }
                    break;
            }
            if (bPHF)
            {
                // PHF has its own counters, since only days with a 15-minute peak hour have one.
                if (numPHF[0] >= 1)
                {
                    cs = eCntStat.csValid;
                }
                else if (numPHF[1] >= 1)
                {
                    cs = eCntStat.csQuestion;
                }
                else
                {
                    cs = eCntStat.csBad;
                }
                if (cs != eCntStat.csBad)
                {
                    // Averages the daily PHF percentages and writes them as the PHF item rather
                    // than as volume.
                    SimDatacoreUnitUnit.MulDivCountInfo(ref cntPHF[(int)cs], 1, numPHF[(int)cs]);
                    SimDatacoreUnitUnit.SetVols(@int, ref cntPHF[(int)cs], true);
                    if (cs == eCntStat.csValid)
                    {
                        CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "PHF set", nodeId));
                    }
                    else
                    {
                        CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "Questionable PHF set", nodeId));
                    }
                }
                else
                {
                    CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "No PHF data", nodeId));
                }
            }
        }
    }

    public class SimDatacoreUnitUnit
    {
        /// <summary>
        /// Builds the path pattern for a volume style: a TMC*.VOL or V*.CSV wildcard under the
        /// configured folder, or the CSV file name with its extension forced to .CSV (e.g.
        /// "counts.txt" becomes "counts.CSV"). An empty folder gives a bare pattern, and an
        /// unlisted style gives an empty string.
        /// </summary>
        public static string VolumeDataFilename(AdditionalClasses.IniFile iniFile, string sect, TVolumeStyle volStyle)
        {
            string result = "";
            switch (volStyle)
            {
                case TVolumeStyle.vsTMC:
                    result = iniFile.ReadString(sect, "VolDir", string.Empty);
                    // A separator is added only when missing, so "C:\Data" and "C:\Data\" both
                    // yield "C:\Data\TMC*.VOL".
                    if (result != string.Empty && result[result.Length - 1] != '\\')
                    {
                        result += "\\";
                    }
                    result += "TMC*.VOL";
                    break;

                case TVolumeStyle.vsCSV:
                    result = iniFile.ReadString(sect, "VolFile", "VOLUME.CSV");
                    // ToUpper makes the extension check case-insensitive, so "volume.csv" is kept
                    // as it is.
                    if (Path.GetExtension(result).ToUpper() != ".CSV")
                    {
                        result = Path.ChangeExtension(result, ".CSV");
                        return result;
                    }
                    break;

                case TVolumeStyle.vsByDateCSV:
                    result = iniFile.ReadString(sect, "VolDir", string.Empty);
                    if (result != string.Empty && result[result.Length - 1] != '\\')
                    {
                        result += "\\";
                    }
                    result += "V*.CSV";
                    break;
            }
            return result;
        }
        /// <summary>
        /// Stores a chosen path back into the ini file. Folder styles keep only the directory plus
        /// a trailing backslash, e.g. "C:\Data\TMC*.VOL" saves "C:\Data\", and the CSV style keeps
        /// the full name. fn is a value parameter, so the caller's string does not change.
        /// </summary>
        public static void VolumeSaveDataFilename(AdditionalClasses.IniFile iniFile, string sect, TVolumeStyle volStyle, string fn)
        {
            switch (volStyle)
            {
                case TVolumeStyle.vsTMC:
                    fn = (string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + "\\");
                    iniFile.WriteString(sect, "VolDir", fn);
                    return;
                default:
                    return;
                case TVolumeStyle.vsCSV:
                    iniFile.WriteString(sect, "VolFile", fn);
                    return;
                case TVolumeStyle.vsByDateCSV:
                    fn = (string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + "\\");
                    iniFile.WriteString(sect, "VolDir", fn);
                    return;
            }
        }
        /// <summary>
        /// One accumulator slot for each node id from 0 to MAX_NODE_ID; entries stay null until
        /// created.
        /// </summary>
        public static TIntCount[] volDat { get; set; } = new TIntCount[GrapHelpUnitUnit.MAX_NODE_ID + 1];
        /// <summary>
        /// Allocates fresh [10,7] arrays, then sets the cells these helpers use (approaches 1 to 9,
        /// directions LN_U_TURN to 6) to zero volume and valid status; approach index 0 is never
        /// visited by these loops.
        /// </summary>
        public static void clearCountInfo(ref TCount ci)
        {
            ci.Sum = 0;
            ci.LGVols = new int[10, 7];
            ci.LGStats = new eCntStat[10, 7];
            ci.numValid = new int[10, 7];
            for (int i = 1; i <= 9; i++)
            {
                for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                {
                    ci.LGVols[i, (byte)b] = 0;
                    ci.LGStats[i, (byte)b] = eCntStat.csValid;
                    ci.numValid[i, (byte)b] = 0;
                }
            }
            ci.Stat = eCntStat.csValid;
        }
        /// <summary>
        /// Recomputes Sum from the movement volumes, since AddCount does not keep it current.
        /// </summary>
        public static void SumCountInfo(ref TCount ci)
        {
            ci.Sum = 0;
            for (int i = 1; i <= 9; i++)
            {
                for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                {
                    ci.Sum += ci.LGVols[i, (byte)b];
                }
            }
        }
        /// <summary>
        /// Only volumes and Sum are added; the statuses and numValid of ci are left unchanged.
        /// </summary>
        public static void AddCountInfo(ref TCount ci, ref TCount ci2)
        {
            ci.Sum += ci2.Sum;
            for (int i = 1; i <= 9; i++)
            {
                for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                {
                    ci.LGVols[i, (byte)b] += ci2.LGVols[i, (byte)b];
                }
            }
        }
        /// <summary>
        /// Routes each movement by its own status: valid volumes go to ciV, questionable ones to
        /// ciQ, and any other status is dropped. dur15, the record's length in 15-minute units, is
        /// added to that movement's numValid; e.g. a 60-minute count of 200 adds 200 with 4 units.
        /// </summary>
        public static void AddCountInfoMulti(ref TCount ciV, ref TCount ciQ, ref TCount ci, int dur15)
        {
            for (int i = 1; i <= 9; i++)
            {
                for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                {
                    switch (ci.LGStats[i, (byte)b])
                    {
                        case eCntStat.csValid:
                            ciV.LGVols[i, (byte)b] += ci.LGVols[i, (byte)b];
                            ciV.numValid[i, (byte)b] += dur15;
                            break;
                        case eCntStat.csQuestion:
                            ciQ.LGVols[i, (byte)b] += ci.LGVols[i, (byte)b];
                            ciQ.numValid[i, (byte)b] += dur15;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Scales Sum and each volume by mul / divd through MulDiv. It is used both to divide by a
        /// day count (mul 1) and to rescale to a new total.
        /// </summary>
        public static void MulDivCountInfo(ref TCount ci, int mul, int divd)
        {
            ci.Sum = DelphiFunctions.MulDiv(ci.Sum, mul, divd);
            for (int i = 1; i <= 9; i++)
            {
                for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                {
                    ci.LGVols[i, (byte)b] = DelphiFunctions.MulDiv(ci.LGVols[i, (byte)b], mul, divd);
                }
            }
        }
        /// <summary>
        /// PHF per movement as a percentage: the hour's volume over four times its largest quarter.
        /// Example: quarters 40, 50, 60 and 50 give 100 × 200 / 240, about 83. A movement with no
        /// volume in any quarter gets 100. Results go into curPHF.LGVols.
        /// </summary>
        public static void CalcPHF(ref TCount curPHF, ref TCount curPeak, ref TCount[] trailCounts)
        {
            for (int i = 1; i <= 9; i++)
            {
                for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                {
                    int num = 0;
                    for (int j = 0; j <= 3; j++)
                    {
                        if (num < trailCounts[j].LGVols[i, (byte)b])
                        {
                            num = trailCounts[j].LGVols[i, (byte)b];
                        }
                    }
                    if (num > 0)
                    {
                        curPHF.LGVols[i, (byte)b] = DelphiFunctions.MulDiv(100, curPeak.LGVols[i, (byte)b], 4 * num);
                    }
                    else
                    {
                        curPHF.LGVols[i, (byte)b] = 100;
                    }
                }
            }
        }
        /// <summary>
        /// Copies volumes or PHF into lane groups that exist, skipping approaches that have no
        /// adjacent node.
        /// </summary>
        public static void SetVols(TCNode @int, ref TCount ci, bool bPHF)
        {
            for (int i = 1; i <= 9; i++)
            {
                if (@int.GetAdjacentNodeId(i) != 0)
                {
                    for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                    {
                        TCLaneGroup lg = @int.GetLG(i, b);
                        if (lg != null)
                        {
                            if (bPHF)
                            {
                                lg.SetData(ci.LGVols[i, (byte)b], eLGItem.itPhf);
                            }
                            else
                            {
                                lg.SetData(ci.LGVols[i, (byte)b], eLGItem.itVolume);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the average hourly volume per movement, where volume × 4 / numValid turns a sum
        /// over numValid quarter-hours into an hourly rate (e.g. 600 over 12 units gives 200).
        /// Valid data wins, and questionable data is used only when a movement has no valid units.
        /// valMin and valMax track the valid units across movements for the log.
        /// </summary>
        public static void SetVolsMulti(TCNode @int, ref TCount ci, ref TCount ciQ, TErrorCheckBase el)
        {
            int valMin = int.MaxValue;
            int valMax = 0;
            int numQ = 0;
            for (int i = 1; i <= 9; i++)
            {
                if (@int.GetAdjacentNodeId(i) != 0)
                {
                    for (DirectionEnum b = DirectionEnum.LN_U_TURN; (byte)b <= 6; b++)
                    {
                        TCLaneGroup lg = @int.GetLG(i, b);
                        if (lg != null)
                        {
                            if (ci.numValid[i, (byte)b] > 0)
                            {
                                lg.SetData(DelphiFunctions.MulDiv(ci.LGVols[i, (byte)b], 4, ci.numValid[i, (byte)b]), eLGItem.itVolume);
                                valMin = Math.Min(ci.numValid[i, (byte)b], valMin);
                                valMax = Math.Max(ci.numValid[i, (byte)b], valMax);
                            }
                            else if (ciQ.numValid[i, (byte)b] > 0)
                            {
                                lg.SetData(DelphiFunctions.MulDiv(ciQ.LGVols[i, (byte)b], 4, ciQ.numValid[i, (byte)b]), eLGItem.itVolume);
                                numQ++;
                            }
                            else
                            {
                                // A movement with no data at all pulls the reported minimum down
                                // to zero.
                                valMin = 0;
                            }
                        }
                    }
                }
            }
            // With no valid movement, valMin is still int.MaxValue; this brings it down to valMax
            // (0), so the log reads 0 minutes.
            if (valMin > valMax)
            {
                valMin = valMax;
            }
            // E.g. units of 8 and 12 log "120 to 180 minutes"; the questionable-movement count is
            // logged only in that range branch.
            if (valMin == valMax)
            {
                CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(valMin * 15) + " minutes of count data", @int.mNodeId));
            }
            else
            {
                CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(valMin * 15) + " to " + GrapHelpUnitUnit.dStr(valMax * 15) + " minutes of count data", @int.mNodeId));
                if (numQ > 0)
                {
                    CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "Only questionable data available for " + GrapHelpUnitUnit.dStr(numQ) + " movements", @int.mNodeId));
                }
            }
            if (valMax == 0 && numQ == 0)
            {
                CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke(() => el.AddLogI(CommonConstants.CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "No valid data", @int.mNodeId));
            }
        }
        /// <summary>
        /// Shows a folder dialog starting at Directory and returns whether the user confirmed. If
        /// that attempt throws, it retries from dir and copies the choice to Directory only on
        /// confirmation. Of Options, only sdShowCreateDir is read.
        /// </summary>
        public static bool SelectDirectoryEx(ref string Directory, ref string dir, SetOf<TSelectDirOpt> Options)
        {
            bool result = false;
            DevExpress.Xpf.Dialogs.DXFolderBrowserDialog Dialog = new DevExpress.Xpf.Dialogs.DXFolderBrowserDialog();
            try
            {
                Dialog.SelectedPath = Directory;
                if (Options.Contains(TSelectDirOpt.sdShowCreateDir))
                {
                    Dialog.ShowNewFolderButton = true;
                }
                else
                {
                    Dialog.ShowNewFolderButton = false;
                }
                result = (Dialog.ShowDialog() == true);
                // Directory takes the dialog's path even when the dialog is cancelled.
                Directory = Dialog.SelectedPath;
                return result;
            }
            catch (Exception)
            {
                Dialog.SelectedPath = dir;
                if (Options.Contains(TSelectDirOpt.sdShowCreateDir))
                {
                    Dialog.ShowNewFolderButton = true;
                }
                else
                {
                    Dialog.ShowNewFolderButton = false;
                }
                result = (Dialog.ShowDialog() == true);
                dir = Dialog.SelectedPath;
                if (result)
                {
                    Directory = dir;
                }
                return result;
            }
        }

        /// <summary>
        /// Lets the user pick the source for a volume style and returns whether they confirmed.
        /// Folder styles start from fn, with the project file name as the fallback, and rebuild fn
        /// as folder plus wildcard even on cancel, so callers should check the result. The CSV
        /// style changes fn only when a file is chosen.
        /// </summary>
        public static bool SelectVolumeFile(ref string fn, TVolumeStyle volStyle)
        {
            bool result = false;
            string s = ((TCProject)CommonConstants.CommonConstantsUnit.gCurrentProject).FileName;
            string Directory = fn;
            switch (volStyle)
            {
                case TVolumeStyle.vsTMC:
                    result = SelectDirectoryEx(ref Directory, ref s, new SetOf<TSelectDirOpt>
                    {
                        TSelectDirOpt.sdShowCreateDir,
                        TSelectDirOpt.sdPromptFileOnly,
                        TSelectDirOpt.sdGotoSelectedDir
                    });
                    fn = Directory;
                    if (fn != string.Empty && fn[fn.Length - 1] != '\\')
                    {
                        fn += "\\";
                    }
                    fn += "TMC*.VOL";
                    break;   

                case TVolumeStyle.vsCSV:
                    OpenFileDialog fdlg = new OpenFileDialog();
                    fdlg.Title = "Select File for Volume Data";
                    fdlg.FileName = fn;
                    fdlg.Filter = "Comma Seperated (*.csv)|*.csv";
                    fdlg.FilterIndex = 1;
                    fdlg.DefaultExt = "csv";

                    if (fdlg.ShowDialog() == true)
                    {
                        fn = fdlg.FileName;
                        result = true;
                    }
                    break;

                case TVolumeStyle.vsByDateCSV:
                    result = SelectDirectoryEx(ref Directory, ref s, new SetOf<TSelectDirOpt>
                    {
                        TSelectDirOpt.sdShowCreateDir,
                        TSelectDirOpt.sdPromptFileOnly,
                        TSelectDirOpt.sdGotoSelectedDir
                    });
                    fn = Directory;
                    if (fn != string.Empty && fn[fn.Length - 1] != '\\')
                    {
                        fn += "\\";
                    }
                    fn += "V*.CSV";
                    break;

            }
            return result;
        }

        /// <summary>
        /// Refills the combo from the list while keeping the text the user had typed.
        /// </summary>
        public static void upStringCombo(ComboBoxEdit cmb, TStringList strList)
        {
            string ctxt = cmb.Text;

            cmb.Items.Clear();
            for (int i = 0; i <= (strList.Count - 1); i++)
            {
                cmb.Items.Add(strList.Get(i));
            }
            cmb.Text = ctxt;
        }

        /// <summary>
        /// Like upStringCombo, but each integer is an OLE Automation date, shown in the current
        /// culture's short date format.
        /// </summary>
        public static void upDateCombo(ComboBoxEdit cmb, TIntegerValuesList timeList)
        {
            string ctxt = cmb.Text;

            cmb.Items.Clear();
            for (int i = 0; i <= (timeList.Len() - 1); i++)
            {
                cmb.Items.Add(DateTime.FromOADate(timeList.GetListIntegerValue(i)).ToString("d"));
            }
            cmb.Text = ctxt;
        }
    }
}
