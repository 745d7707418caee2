using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // One line of the arterial level of service report (the report writer's DoRunReport_DoArterials, and the
    // report's column titles): a segment of the arterial, the link into a signal and the delay of the arterial
    // movement there, or, with Add, their total. Columns: cross street, arterial class, flow speed (the link
    // speed), running time (the link's travel time at that speed), signal delay (the lane group's control delay),
    // travel time, distance, arterial speed and LOS by the HCM 2000 urban street classes (Exhibit 15-2).
    public class SynTArtLOSInfo
    {
        // Exhibit 15-2: the lowest average travel speed of LOS A..E for arterial classes I..IV (mph, km/h)
        private static readonly int[,] LOS_SPEEDS_MPH = { { 42, 34, 27, 21, 16 }, { 35, 28, 22, 17, 13 }, { 30, 24, 18, 14, 10 }, { 25, 19, 13, 9, 7 } };
        private static readonly int[,] LOS_SPEEDS_KMH = { { 67, 54, 43, 34, 26 }, { 56, 45, 35, 27, 21 }, { 48, 38, 29, 22, 16 }, { 40, 30, 21, 14, 11 } };
        private static readonly string[] ARTERIAL_CLASS_NAMES = { "I", "II", "III", "IV" };

        // HCM 2000 urban street classes by the average speed the arterial's links allow: IV up to 29 mph, III up to
        // 35 (IV with signals closer than 660 ft, 200 m), II up to 45, else I.
        public static int FindArterialClass(int dist, int time, int segs, bool bMetric)
        {
            int speed = 0;
            if (time != 0)
            {
                // Metric km/h is divided by 1.6 so that both branches compare mph. Example: 2640
                // ft in 300 tenths gives 2640 / 300 * 36000 / 5280 = 60 mph.
                speed = bMetric
                    ? Convert.ToInt32(Math.Round(dist / (double)time * 36000d / 10000d / 1.6d, MidpointRounding.AwayFromZero))
                    : Convert.ToInt32(Math.Round(dist / (double)time * 36000d / 5280d, MidpointRounding.AwayFromZero));
            }
            // Zero segments count as one, so the spacing test never divides by zero.
            if (segs == 0)
            {
                segs = 1;
            }

            if (speed <= 29)
            {
                return 4;
            }
            if (speed <= 35)
            {
                // Average spacing in link units: 2000 tenths of a metre is 200 m.
                return dist / segs < (bMetric ? 2000 : 660) ? 4 : 3;
            }
            // Bounds are inclusive: 45 mph is class II and 46 is class I.
            return speed <= 45 ? 2 : 1;
        }

        public string name = string.Empty;
        public bool bMetric;
        public int cls;
        public int flowSpeed;
        // tenths of a second
        public int runningTime10;
        public int signalDelay10;
        // feet, tenths of a metre on metric networks (as the link distances)
        public int distance;

        public void clear(bool bMet)
        {
            bMetric = bMet;
            name = string.Empty;
            cls = 0;
            flowSpeed = 0;
            runningTime10 = 0;
            signalDelay10 = 0;
            distance = 0;
        }

        // The segment that ends at node on leg appId, the arterial moving with direction dir there.
        public void SetData(bool bMet, CoreNode node, int appId, DirectionEnum dir, int arterialClass)
        {
            clear(bMet);
            cls = arterialClass;
            // Named by the cross street when the leg has a cross link, else by the leg itself.
            int cross = node.mApproachs[appId]?.CrossLink() ?? 0;
            name = cross > 0 ? node.GetApproachName(cross) : node.GetApproachName(appId);
            flowSpeed = node.GetSpeedEx(appId, false);
            // Returns the time in tenths and fills distance through the ref.
            runningTime10 = node.GetTimeDistEx(appId, ref distance, false);
            if (node.GetLG(appId, dir) is SynLaneGroup lg)
            {
                var di = new DelayInfo();
                lg.CalcLGDelays(ref di);
                // Seconds to tenths: 12.34 s becomes 123.
                signalDelay10 = (int)Math.Round(di.mTotalDelay * 10);
            }
        }

        // Adds a segment to the arterial's total.
        public void Add(SynTArtLOSInfo segment)
        {
            // The total takes the class of the last segment added; flow speed is not summed.
            name = "Total";
            cls = segment.cls;
            runningTime10 += segment.runningTime10;
            signalDelay10 += segment.signalDelay10;
            distance += segment.distance;
        }

        public int TravelTime10()
        {
            return runningTime10 + signalDelay10;
        }

        // The average travel speed over the segment(s), mph (km/h on metric networks).
        public double ArterialSpeed()
        {
            int time10 = TravelTime10();
            if (time10 <= 0)
            {
                return 0;
            }
            // Example: 5280 ft in 1200 tenths gives 5280 * 36000 / 1200 / 5280 = 30 mph.
            double perHour = distance * 36000.0 / time10;
            return bMetric ? perHour / 10000.0 : perHour / 5280.0;
        }

        public string ArterialLOS()
        {
            // An unknown class or no travel time gives a dash instead of a grade.
            if (cls < 1 || cls > 4 || TravelTime10() <= 0)
            {
                return "-";
            }
            double speed = ArterialSpeed();
            for (int los = 0; los < 5; los++)
            {
                int limit = bMetric ? LOS_SPEEDS_KMH[cls - 1, los] : LOS_SPEEDS_MPH[cls - 1, los];
                if (speed > limit)
                {
                    return ((char)('A' + los)).ToString();
                }
            }
            return "F";
        }

        public void outputLine(SIM_ReportRows ri)
        {
            string className = cls >= 1 && cls <= 4 ? ARTERIAL_CLASS_NAMES[cls - 1] : string.Empty;
            // The total line leaves flow speed blank.
            string speed = name == "Total" ? string.Empty : GrapHelpUnitUnit.dStr(flowSpeed);
            double dist = bMetric ? distance / 10000.0 : distance / 5280.0;
            // The separators must stay in step with the report's column titles.
            ri.AddRowString(name + "\t\t" + className + "\u0006\u0006" + speed + "\u0006"
                + GrapHelpUnitUnit.formatDec10(runningTime10) + "\u0006" + GrapHelpUnitUnit.formatDec10(signalDelay10) + "\u0006"
                + GrapHelpUnitUnit.formatDec10(TravelTime10()) + "\u0006" + dist.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "\u0006"
                + ArterialSpeed().ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + "\u0006" + ArterialLOS());
        }
    }
}
