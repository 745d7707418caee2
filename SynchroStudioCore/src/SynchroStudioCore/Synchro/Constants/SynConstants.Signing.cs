using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Constants
{
    // The signing window's two row lineups (SynSigningFrm.SetSigningFormRows which builds its rows from index 3 up to
    // RowCounts[option + 1]): option 0 the stop-controlled node (HCM 2000 signing: medians, gaps, delays), option 1 the
    // roundabout (exit lanes instead of the median and the gap rows).
    public static partial class SynConstants
    {
        /// <summary>
        /// A rectangular array needs rows of equal length, so the roundabout lineup is padded with
        /// rowNone to 15. RowCounts[1] = 14 and RowCounts[2] = 11 are the lineups' last real
        /// indexes, so a row added here must be matched there.
        /// </summary>
        public static readonly eSigningRow[,] SigningRowLineups =
        {
            {
                eSigningRow.rowLabel, eSigningRow.rowLane, eSigningRow.rowVolume, eSigningRow.rowFutureVol, eSigningRow.rowSignControl,
                eSigningRow.rowMedianWidth, eSigningRow.rowTWLTL, eSigningRow.rowChannel, eSigningRow.rowCritGap,
                eSigningRow.rowFollowUp, eSigningRow.rowVolCap, eSigningRow.rowControlDelay, eSigningRow.rowLOS,
                eSigningRow.rowQueue95, eSigningRow.rowAppDelay
            },
            {
                eSigningRow.rowLabel, eSigningRow.rowLane, eSigningRow.rowVolume, eSigningRow.rowFutureVol, eSigningRow.rowSignControl,
                eSigningRow.rowChannel, eSigningRow.rowExitLanes, eSigningRow.rowVolCap, eSigningRow.rowControlDelay,
                eSigningRow.rowLOS, eSigningRow.rowQueue95, eSigningRow.rowAppDelay, eSigningRow.rowNone,
                eSigningRow.rowNone, eSigningRow.rowNone
            }
        };
    }
}
