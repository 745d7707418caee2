using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Structs;
using SynMOECalcUnit;

namespace SynchroStudioCore.Synchro
{
    // The lane group's measures of effectiveness for the MOE, arterial and scenario comparison reports
    // (the report writers total lane groups into approaches, intersections, arterials and the network
    // with TMOEReportInfo.AddMOEReportInfo).
    public partial class SynLaneGroup
    {
        // Fills moe with the lane group's hourly totals: volume, control delay and blocking delay (vehicle-seconds),
        // stops, unserved vehicles and vehicles reaching the stop line in the yellow; with bTravel also the
        // distance (the link distance times the volume, in the network's distance units) and travel time
        // (running time at the link speed plus the delays), fuel (SynMOECalcUnitUnit.CalcFuel) and the
        // emissions (the network's grams per unit of fuel). bAdd adds to moe's values instead of replacing them.
        public void UpdateMoeReportInfo(TMOEReportInfo moe, bool bAdd, bool bTravel)
        {
            var lg = new TMOEReportInfo();
            var di = new DelayInfo();
            CalcLGDelays(ref di);
            // Falls back to the adjusted volume when the HCM volume is zero or less.
            double vol = HCM_Volume > 0 ? HCM_Volume : AdjustedVolume();
            lg.unVolume = (int)Math.Round(vol);
            if (vol > 0)
            {
                // Delay (s/veh) times the hourly volume gives vehicle-seconds.
                lg.delayPerc = HCM_Delay * vol;
                var block = new TBlockingInfo();
                BlockingInfo(ref block);
                // A negative blocking delay counts as 0.
                lg.Blockdelays = Math.Max(0, block.blockingDelay) * vol;

                // Share of vehicles stopping: those arriving in red and those joining the queue before it clears,
                // (1 - g/C) / (1 - min(1, X) g/C); all of them when over capacity.
                double c = di.cyc10 / 10.0;
                // g/C is capped at 1. With no cycle it counts as 1, which gives a stop rate of 0
                // below.
                double gC = c > 0 ? Math.Min(1.0, di.gr10 / 10.0 / c) : 1;
                // For example, C 90 s, g 30 s and X 0.6 give (1 - 0.333) / (1 - 0.2) = 0.833. At X
                // ≥ 1 every vehicle stops, and at g/C = 1 none does.
                double stopRate = di.x >= 1 ? 1 : gC < 1 ? Math.Min(1, (1 - gC) / (1 - di.x * gC)) : 0;
                lg.mMOEStops = (int)Math.Round(vol * stopRate);
                // The volume above capacity. It is 0 when the capacity is 0.
                lg.unservedVehs = di.cap > 0 ? Math.Max(0, vol - di.cap) : 0;

                CoreTimePlan tp = LaneGroupTimePlan();
                if (tp != null && c > 0)
                {
                    double yellow = 0;
                    // The longest yellow among the serving phases is used.
                    foreach (int p in ServingPhases(out _))
                    {
                        CorePhase ph = tp.GetCPhaseObject(p);
                        if (ph != null)
                        {
                            yellow = Math.Max(yellow, ph.mPhaseYellowTime / 10.0);
                        }
                    }
                    // The share of the hour's arrivals that fall in the yellow. For example, 600
                    // veh, a 4 s yellow and a 90 s cycle give 26.7.
                    lg.yellowCutoff = vol * yellow / c;
                }

                CoreApproach app = LaneGroupApproach();
                if (bTravel && app != null)
                {
                    bool metric = Net?.mIsMetric ?? false;
                    int dist = app.InputApproachLinkDistance();
                    int speed = app.GetAdjSpeed();
                    // Vehicle-hours of delay, the unit passed to CalcFuel.
                    double delays = (lg.delayPerc + lg.Blockdelays) / 3600.0;
                    lg.dist = dist * vol;
                    lg.travelTime = lg.delayPerc + lg.Blockdelays;
                    if (speed > 0)
                    {
                        // Running time is the vehicle-distance over the speed, converted to hours
                        // by the divisor and then to seconds. It is skipped when the speed is 0.
                        lg.travelTime += lg.dist / (speed * (metric ? 10000.0 : 5280.0)) * 3600.0;
                    }
                    lg.fuel = Math.Max(0, SynMOECalcUnitUnit.CalcFuel(delays, lg.mMOEStops, lg.unVolume, speed, dist, metric));
                    CoreNetwork net = Net;
                    if (net != null)
                    {
                        lg.CO = lg.fuel * (metric ? net.mEmissionsMetricCO : net.mEmissionsImperialCO);
                        lg.NOX = lg.fuel * (metric ? net.mEmissionsMetricNOX : net.mEmissionsImperialNOX);
                        lg.VOC = lg.fuel * (metric ? net.mEmissionsMetricVOC : net.mEmissionsImperialVOC);
                    }
                }
            }
            // moe is cleared only after lg is complete. With bAdd false, moe ends up holding just
            // this lane group.
            if (!bAdd)
            {
                moe.ClearMOEReportInfo();
            }
            moe.AddMOEReportInfo(lg);
        }
    }
}
