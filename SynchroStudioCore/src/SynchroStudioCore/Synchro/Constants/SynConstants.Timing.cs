using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudioCore.Synchro.Constants
{
    // The timing window's row lineup (SynTimingFrm.SetupGrid which builds the rows from index 3, after the label, lanes
    // and volume rows, up to RowCounts[0] - 1), and the loop bounds of its phase checks.
    public static partial class SynConstants
    {
        /// <summary>
        /// Range(start, count) with count rowDilemma + 1 gives, with rowLabel at 0, every row
        /// through rowDilemma in enum order.
        /// </summary>
        public static readonly eTimingRow[] RowLineups =
            Enumerable.Range((int)eTimingRow.rowLabel, (int)eTimingRow.rowDilemma + 1).Select(r => (eTimingRow)r).ToArray();

        /// <summary>
        /// RowLineups must stay above this line: static initializers in one file run in text order,
        /// and this reads its Length.
        /// </summary>
        public static readonly int[] RowCounts = { RowLineups.Length, 14, 11 }; // the signing lineups' last rows

        public static readonly int MAX_PHASE = SimConstants.MAX_PHASE;

        public static readonly int MAX_APPR = 9;
    }
}
