using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models
{
    // The optimization database's files (used by the cycle length and append dialogs): the timing file an optimization
    // writes, and the raw MOE summary of the network (one row per lane group with volume) that the append dialog writes
    // in its four forms (cbxOption: detail, by cycle, by cycle and node, delay).
    public partial class SynMOEModel
    {
        // The prefix of each summary's file name (FilePrefixID); the dialogs cut the first 4 letters of a name to change it.
        private static readonly string[] FilePrefixes = { "Det_", "Cyc_", "CyN_", "Del_" };

        /// <summary>
        /// This order is both the table's column order and the detail file's header.
        /// SetAppendMOERawData adds values by position, so both must change together.
        /// </summary>
        private static readonly string[] RawColumns = { "Cycle", "Node", "Approach", "Movement", "Zone", "Volume", "Delay", "Stops", "RunDate", "RunTime" };

        private TTimingFile _timingFile;

        public string Plan { get; set; } = string.Empty;
        public string TimingFile { get; set; } = string.Empty;
        public bool WriteTiming { get; set; }
        public int FilePrefixID { get; set; }
        public DataTable sqliteTblRawMOESummary { get; private set; }

        public void SetTimeStamp()
        {
            DateTime now = DateTime.Now;
            RunDate = now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            RunTime = now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An out-of-range id is clamped: -1 gives "Det_" and 9 gives "Del_".
        /// </summary>
        public string GetFilePrefix() => FilePrefixes[Math.Clamp(FilePrefixID, 0, FilePrefixes.Length - 1)];

        // Opens the raw MOE summary (its columns) for this session.
        public void Connect()
        {
            // Connect can be called repeatedly; an existing table keeps its rows.
            if (sqliteTblRawMOESummary != null)
            {
                return;
            }
            sqliteTblRawMOESummary = new DataTable("RawMOESummary");
            foreach (string c in RawColumns)
            {
                // Delay and Stops are double; the Run columns, Approach, Movement and Zone are
                // strings; Cycle, Node and Volume are int. WriteGrouped casts to these exact
                // types.
                sqliteTblRawMOESummary.Columns.Add(c, c == "Delay" || c == "Stops" ? typeof(double) : c.StartsWith("Run") || c == "Approach" || c == "Movement" || c == "Zone" ? typeof(string) : typeof(int));
            }
        }

        public void ResetRawSummary()
        {
            Connect();
            // Connect is called first, so this works before any explicit Connect.
            sqliteTblRawMOESummary.Clear();
        }

        // A new optimization: no MOE rows and no timing file left from the last one.
        public void Clear()
        {
            ResetRawSummary();
            // A pending timing file is discarded without being written; only FreeTimingFile writes
            // one.
            _timingFile?.Dispose();
            _timingFile = null;
        }

        // One row per lane group with volume of each signal: its cycle, delay (vehicle-hours in the hour) and stops.
        public void SetAppendMOERawData(SynNetwork net, DataTable table)
        {
            // Node ids run from 1 to mMaxNodeId inclusive. Gaps and nodes that are not signals are
            // skipped.
            for (int i = 1; i <= net.mMaxNodeId; i++)
            {
                if (!(net.NetNode(i) is SynSignal sig))
                {
                    continue;
                }
                // Integer division truncates, so 905 gives 90.
                int cycle = sig.GetTimePlan().timePlanScenario.mTimePlanCycle / 10;
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum g = DirectionEnum.LN_U_TURN; g <= DirectionEnum.LN_RIGHT_TURN_2; g++)
                    {
                        if (!(sig.GetLG(d, g) is SynLaneGroup lg))
                        {
                            continue;
                        }
                        double delay = net.LaneGroupOffsetDelay(lg, out double stops);  // works out the lane group's volume
                        // HCM_Volume is read only after LaneGroupOffsetDelay. Lane groups with no
                        // volume add no row.
                        if (lg.HCM_Volume > 0)
                        {
                            // d runs 1..9, so the label array needs 9 entries. The values follow
                            // RawColumns in order.
                            table.Rows.Add(cycle, i, CoreApproach.APPROACH_WORLD_POINT_LABELS[d - 1], g.ToString(), sig.NodeZoneName(),
                                (int)Math.Round(lg.HCM_Volume), delay, stops, RunDate, RunTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows are written in the order they were added.
        /// </summary>
        public void WriteRawSummaryDetail(string fileName) => WriteRows(fileName, RawColumns, sqliteTblRawMOESummary.Rows.Cast<DataRow>().Select(r => r.ItemArray));

        public void WriteRawSummaryByCycle(string fileName) => WriteGrouped(fileName, "Cycle");

        public void WriteRawSummaryByCycleNode(string fileName) => WriteGrouped(fileName, "Cycle", "Node");

        /// <summary>
        /// Grouped by node only, so rows from every cycle are added together.
        /// </summary>
        public void WriteRawSummaryDelay(string fileName) => WriteGrouped(fileName, "Node");

        // Delay and stops added up over the rows with the same keys.
        private void WriteGrouped(string fileName, params string[] keys)
        {
            // The group key is the key values joined by commas. Two rows for cycle 90 with volumes
            // 100 and 200 become one row of 300.
            var rows = sqliteTblRawMOESummary.Rows.Cast<DataRow>()
                .GroupBy(r => string.Join(",", keys.Select(k => r[k])))
                .Select(g => keys.Select(k => g.First()[k])
                    .Append(g.Sum(r => (int)r["Volume"])).Append(g.Sum(r => (double)r["Delay"])).Append(g.Sum(r => (double)r["Stops"])).ToArray());
            WriteRows(fileName, keys.Concat(new[] { "Volume", "Delay", "Stops" }).ToArray(), rows);
        }

        private static void WriteRows(string fileName, string[] header, System.Collections.Generic.IEnumerable<object[]> rows)
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", header));
            foreach (object[] r in rows)
            {
                // The invariant culture writes decimals with '.', which keeps them apart from the
                // comma separator.
                sb.AppendLine(string.Join(",", r.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))));
            }
            // An existing file is overwritten.
            File.WriteAllText(fileName, sb.ToString());
        }

        // The timing file of an optimization: the timings of the zone's signals under the plan's name, written when freed.
        public void CreateTimingFile(SynNetwork net, string zone, IDataAccView dataView)
        {
            // Any earlier timing file is disposed without being written.
            _timingFile?.Dispose();
            _timingFile = new TTimingFile(net, dataView);
            var filter = default(TTextFilter);
            TextDataUnitUnit.clearFilter(ref filter);
            filter.curZone = zone;
            // The plan id is upper-cased whatever the case of Plan.
            filter.planID = Plan.ToUpper();
            _timingFile.SetFilter(filter);
        }

        public void FreeTimingFile()
        {
            if (_timingFile == null)
            {
                return;
            }
            try
            {
                // The timing file is disposed and cleared even if the write throws; the exception
                // still propagates. A second call then does nothing.
                _timingFile.WriteData(TimingFile);
            }
            finally
            {
                _timingFile.Dispose();
                _timingFile = null;
            }
        }
    }
}
