/*
 * Holds one row of arterial travel statistics for a report. ArtLOSInfoSetData fills delay, travel
 * time and link time from a link's interval statistics, Add sums rows into a total, and outputLine
 * formats the row as delimited text for a TReportImage. Array index 0 holds the link's combined
 * statistics and indexes 1 to runs hold each run's statistics, so runs must not exceed
 * StatsInterval.MAX_MULTI_RUN_INDEX.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.SimTraffic.Helpers
{
    internal class SimTArtLOSInfo
    {
        public string name = string.Empty;
        public bool bMetric;
        public int mArtLOSInfoLinkLength;

        /// <summary>
        /// These hold per-vehicle averages computed in ArtLOSInfoSetData. outputLine treats a link
        /// time of zero as a slot with no data.
        /// </summary>
        public double[] mArtLOSInfoTravelTime = new double[StatsInterval.MAX_MULTI_RUN_INDEX + 1];
        public double[] mArtLOSInfoDelay = new double[StatsInterval.MAX_MULTI_RUN_INDEX + 1];
        public double[] mArtLOSInfoLinkTime = new double[StatsInterval.MAX_MULTI_RUN_INDEX + 1];

        /// <summary>
        /// The node id is shown in the third column, and clear does not reset it.
        /// </summary>
        public int node;

        public void outputLine(TReportImage ri, int runs)
        {
            string s;
            string s1;

            // A node of zero or less leaves the node column blank.
            if (node > 0)
                s1 = GrapHelpUnitUnit.dStr(node);
            else
                s1 = string.Empty;

            if (mArtLOSInfoLinkTime[0] > 0)
            {
                s = name + '\u0006' + '\u0006' +
                    s1 + '\u0006' +
                    GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoDelay[0], 1) + '\u0006' +
                    GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoTravelTime[0], 1) + '\u0006';
            }
            else
                s = name + '\u0006' + '\u0006' + s1 + "\u0006-\u0006-\u0006";

            // Distance and the first speed use the combined slot. In the non-metric branch, a
            // length of 2640 and a link time of 60 give 2640/5280 = 0.5 and 2640*3600/(5280*60) =
            // 30. Speed is based on link time, which excludes the wait-to-enter delay.
            if (bMetric)
            {
                s += GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoLinkLength / 10000.0, 1) + '\u0006';
                //Travel Speed
                if (mArtLOSInfoLinkTime[0] > 0)
                    s += GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoLinkLength * 3600 / (10000.0 * mArtLOSInfoLinkTime[0]), 0);
                else
                    s += "-";
            }
            else
            {
                s += GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoLinkLength / 5280.0, 1) + '\u0006';
                if (mArtLOSInfoLinkTime[0] > 0)
                    s += GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoLinkLength * 3600 / (5280.0 * mArtLOSInfoLinkTime[0]), 0);
                else
                    s += "-";
            }


            // Each run adds two columns, speed then delay, and both show "-" when that run's link
            // time is zero.
            for (int a = 1; a <= runs; a++)
            {
                if (bMetric)
                {
                    if (mArtLOSInfoLinkTime[a] > 0)
                        s = s + '\u0006' + GrapHelpUnitUnit.FormatFloatE(
                            (mArtLOSInfoLinkLength * 3600 / (10000.0 * mArtLOSInfoLinkTime[a])), 0);
                    else
                        s += "\u0006-";
                }
                else
                {
                    if (mArtLOSInfoLinkTime[a] > 0)
                        s = s + '\u0006' + GrapHelpUnitUnit.FormatFloatE(
                            (mArtLOSInfoLinkLength * 3600 / (5280.0 * mArtLOSInfoLinkTime[a])), 0);
                    else
                        s += "\u0006-";
                }
                //Delay 
                if (mArtLOSInfoLinkTime[a] > 0)
                    s = s + '\u0006' + GrapHelpUnitUnit.FormatFloatE(mArtLOSInfoDelay[a], 1);
                else
                    s += "\u0006-";
            }

            ri.AddRowString(s);
        }

        public SimTArtLOSInfo()
        {
        }

        /// <summary>
        /// Resets the units flag, name, length and every array slot, but leaves node unchanged.
        /// </summary>
        public void clear(bool bMet)
        {
            bMetric = bMet;
            name = string.Empty;
            mArtLOSInfoLinkLength = 0;
            for (int p = 0; p <= StatsInterval.MAX_MULTI_RUN_INDEX; p++)
            {
                mArtLOSInfoDelay[p] = 0;
                mArtLOSInfoTravelTime[p] = 0;
                mArtLOSInfoLinkTime[p] = 0;
            }
        }

        public void ArtLOSInfoSetData(bool bMet, CoreNode @int, TLink lnk, int d, DirectionEnum f, DirectionEnum fUp, int iv, int runs)
        {

            TIntvlStatInfo temp;

            // The row is named after the approach's cross link, cut to 20 characters. With no
            // cross link (zero or less), the name stays empty.
            int p = @int.mApproachs[d].CrossLink();
            clear(bMet);
            name = string.Empty;
            node = @int.mNodeId;
            if (p > 0)
                name = @int.GetApproachName(p).SafeSubstring(0, 20);
            mArtLOSInfoLinkLength = @int.mApproachs[d].InputApproachLinkDistance();

            {
                for (int p1 = 0; p1 <= runs; p1++)
                {

                    if (p1 > 0)
                    {
                        // The turn-movement statistics from fUp into f are tried first. If they
                        // served no vehicles, the plain direction statistics for f are used. Slot
                        // 0 reads the link's combined statistics, and slots above 0 read runStats
                        // for that run.
                        temp = lnk.mChangeDirectionsStatInfo[(byte)fUp, (byte)f].runStats[p1].GetInterval(iv);
                        if (temp.mServedVehsNumber == 0)
                            temp = lnk.mDirectionsStatInfo[(byte)f].runStats[p1].GetInterval(iv);
                    }
                    else
                    {
                        temp = lnk.mChangeDirectionsStatInfo[(byte)fUp, (byte)f].GetInterval(iv);
                        if (temp.mServedVehsNumber == 0)
                            temp = lnk.mDirectionsStatInfo[(byte)f].GetInterval(iv);
                    }
                    if (temp.mServedVehsNumber == 0)
                    {
                        mArtLOSInfoDelay[p1] = 0;
                        mArtLOSInfoTravelTime[p1] = 0;
                        mArtLOSInfoLinkTime[p1] = 0;
                    }
                    else
                    {
                        // Totals are divided by ten times the served count. For example, an
                        // interval time of 1200 with 4 vehicles gives 1200/40 = 30, and with 200
                        // of wait-to-enter delay the link time is 1000/40 = 25.
                        mArtLOSInfoDelay[p1] = temp.mIntvlMaxSpeedDelay / (10 * temp.mServedVehsNumber);
                        mArtLOSInfoTravelTime[p1] = temp.mIntvlTime / (10 * temp.mServedVehsNumber);
                        mArtLOSInfoLinkTime[p1] = (temp.mIntvlTime - temp.mIntvlWaitToEnterDelay) / (10 * temp.mServedVehsNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the other row's length and every slot of its three arrays into this row and names
        /// it Total. The node and units flag are left unchanged.
        /// </summary>
        public void Add(SimTArtLOSInfo ai)
        {
            name = "Total";
            mArtLOSInfoLinkLength += ai.mArtLOSInfoLinkLength;
            for (int i = 0; i <= StatsInterval.MAX_MULTI_RUN_INDEX; i++)
            {
                mArtLOSInfoDelay[i] += ai.mArtLOSInfoDelay[i];
                mArtLOSInfoTravelTime[i] += ai.mArtLOSInfoTravelTime[i];
                mArtLOSInfoLinkTime[i] += ai.mArtLOSInfoLinkTime[i];
            }
        }
    }
}
