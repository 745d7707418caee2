/*
 * Builds and draws vehicle trajectories for a time-space diagram. CreatePaths fills a reusable
 * pool of TVehPath objects for one approach: it spaces vehicles entering at the upstream distance
 * by the arrival flow pattern and, when the destination is a signal, stacks them behind earlier
 * vehicles and releases them by the green discharge pattern; CreateBandwidthPaths instead places
 * one line at each edge of a bandwidth band. Render scales each path's times and positions into a
 * rectangle and repeats it once per cycle. The flow patterns are static properties of
 * SynVehPathsUnitUnit, so every instance shares them and each build refills them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro
{
    public class TPathList : IDisposable
    {
        #region CLASS VARS
        /// <summary>
        /// Width-1 pen built by SetColor; Render calls SetColor first, so its color is the last
        /// crCol passed.
        /// </summary>
        internal Pen canvPen;
        #endregion

        #region GLOBAL VARS
        private bool disposedValue;
        /// <summary>
        /// Path length in position units, clamped to 50..32000 by both builders; position dist is
        /// the upstream end of a path and 0 the downstream end, drawn at topLeft.Y and
        /// rightBottom.Y by Render.
        /// </summary>
        internal int dist;
        public bool downActuated;
        /// <summary>
        /// Destination signal's cycle in flow-pattern time units; path times are these units times
        /// 10, hence the *10 conversions throughout.
        /// </summary>
        public int downCycle10;
        /// <summary>
        /// Index of the first path Render draws; without repetition it skips warm-up paths that end
        /// before time 0.
        /// </summary>
        internal int FirstIn;
        internal SynNetwork net;
        /// <summary>
        /// Pool of TVehPath objects; only the first VehsUsed entries are live, the rest wait for
        /// reuse by AddVehicle.
        /// </summary>
        internal List<object> PathList;
        /// <summary>
        /// Cycle after which the drawn paths repeat, in flow-pattern units; 0 means each path is
        /// drawn once.
        /// </summary>
        internal int RepeatCycle10;
        public bool upActuated;
        public int upCycle10;
        /// <summary>
        /// Render draws one path out of every VehsPerLine to thin heavy flows.
        /// </summary>
        internal int VehsPerLine;
        internal int VehsUsed;
        #endregion

        /// <summary>
        /// Leaves net and PathList null, so CreatePaths, AddVehicle and ClearVehicles need the
        /// SynNetwork constructor instead.
        /// </summary>
        public TPathList()
        {
            // Empty Constructor
        }

        public TPathList(SynNetwork a_net)
        {
            net = a_net;
            PathList = new List<object>();
            VehsUsed = 0;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void SetColor(DrawingContext canv, Color col)
        {
            #region DESCRIPTION
            // Sets the pen color.
            // col: Color to use.
            #endregion

            canvPen = new Pen(new SolidColorBrush(col), 1);
        }

        /// <summary>
        /// Output goes to PathList[0..VehsUsed-1], and maxTime is scaled by 100 to path time when
        /// the paths do not repeat. With no volume VehsUsed ends at 0 and FirstIn keeps its old
        /// value, so Render draws nothing. For a signal destination lg must index app.lngrps.
        /// </summary>
        public void CreatePaths(SynApproach app, DirectionEnum lg, int maxTime)
        {
            #region DESCRIPTION
            // Computes paths with passing times and positions for a specified lane group
            #endregion

            SIM_ActuatedPercentile percentile;
            SynTimePlan timeplan;
            int arrVol;
            bool finiteq;
            SynTimePlan destinTimeplan;
            CoreNode destinNode;
            int nhp;
            int hptime;
            bool loop;
            int nlofus;
            int rtime;
            int redqdone;
            int nProc;
            TVehPath vehpath = new TVehPath();
            TVehPath vehpath1 = new TVehPath();
            int maxtime1;
            int maxtime;
            int nlfst;
            int nlgto;
            int time;
            int time1;
            int acttime;
            int intervalEnd = 0;
            int accumbw;
            int flowrate;
            int interval;
            int num;
            int pt;
            int npts;
            int zzzinterval_last;
            SynLaneGroup lg1 = null;

            // Percentiles above the 90th fall back to the 50th for the cycle and green lookups.
            percentile = NetworkUnitUnit.TC_PERCENT_TO_PERCENTILE[(int)net.TSPercent];
            if (percentile > SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE)
            {
                percentile = SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE;
            }

            // Outputs are reset first so a call that finds no volume leaves no cycle or actuated
            // flag from an earlier call.
            var destinationNode = net.NetNode(app.mAppDestinNodeId);
            downCycle10 = 0;
            downActuated = false;
            VehsUsed = 0;
            upCycle10 = 0;
            upActuated = false;

            if (destinationNode is CoreSignal)
            {
                lg1 = (SynLaneGroup)app.lngrps[(byte)lg];
                timeplan = (SynTimePlan)destinationNode.GetTimePlan();
                downCycle10 = timeplan.timePlanScenario.mTimePlanCycle;
                arrVol = lg1.laneGroupScenario.mLGTotalVolume;
                if (arrVol != 0)
                {
                    // TSPercent values up to 4 use the percentile's actuated cycle and green
                    // pattern; above 4 the shared departure pattern is cleared instead.
                    if ((int)net.TSPercent <= 4)
                    {
                        downCycle10 = timeplan.actCycles[(int)percentile];
                        lg1.MakeGreenArrayAct(SynVehPathsUnitUnit.depArray, percentile, SIM_RecallTypeEnum.MIN_RECALL);
                    }
                    else
                    {
                        SynVehPathsUnitUnit.depArray.ClearFlowPattern(800);
                    }

                    // A departure pattern with no volume leaves nothing to discharge, so
                    // downCycle10 = 0 sends the rest down the branch where paths get no stops.
                    if (SynVehPathsUnitUnit.depArray.FindFlowPatternTotalVolume() == 0)
                    {
                        downCycle10 = 0;
                    }

                    if (timeplan.TimePlanControlTypeIsActuated())
                    {
                        downActuated = true;
                    }
                }
            }
            else
            {
                // Non-signal destinations use the whole link volume and are treated as one through
                // movement.
                arrVol = app.LinkVol();
                lg = DirectionEnum.LN_THRU;
            }

            if (arrVol != 0)
            {
                finiteq = false;
                // Gathers upstream inputs into the shared inpFlowTemp; FindMax then returns a node
                // whose time plan supplies the upstream cycle, or null, and sets upActuated.
                SynVehPathsUnitUnit.inpFlowTemp.FindInputs(net, 0, app, lg, true, ref finiteq);
                destinNode = SynVehPathsUnitUnit.inpFlowTemp.FindMax(net, ref upActuated);
                if (destinNode is not null)
                {
                    destinTimeplan = (SynTimePlan)destinNode.GetTimePlan();
                    upCycle10 = destinTimeplan.actCycles[(int)percentile];
                    if (upActuated && (int)net.TSPercent > 4)
                    {
                        upCycle10 = 0;
                    }
                }

                // When IsDouble reports true the upstream cycle is doubled before the inputs are
                // filtered against it.
                if (SynVehPathsUnitUnit.inpFlowTemp.IsDouble(upCycle10, percentile, SynConstants.SIM_MAX_ITER))
                {
                    upCycle10 *= 2;
                }

                SynVehPathsUnitUnit.inpFlowTemp.FilterInputs(net, upCycle10, upActuated, percentile);
                // Fallback chain: upstream cycle, else downstream cycle, else 600, so upCycle10 is
                // positive from here on and only downCycle10 can still be 0.
                if (upCycle10 == 0)
                {
                    upCycle10 = downCycle10;
                }

                if (upCycle10 == 0)
                {
                    upCycle10 = 600;
                }

                SynVehPathsUnitUnit.inpFlowTemp.GetArrivalFlow(arrVol, percentile, upCycle10, SynVehPathsUnitUnit.arrArray, false, true, SynConstants.SIM_MAX_ITER);

                // set up for repeat / non-repeat
                this.RepeatCycle10 = 0;
                // Equal cycles (900, 900) repeat at 900; up 1200 with down 600 doubles the
                // departure pattern so both become 1200; up 600 with down 1200 doubles the arrival
                // pattern; any other pair, such as 600 and 1000, leaves RepeatCycle10 at 0. The
                // else branch is reached only with downCycle10 = 0, giving RepeatCycle10 =
                // upCycle10.
                if ((upCycle10 > 0) && (downCycle10 > 0))
                {
                    if (upCycle10 == downCycle10)
                    {
                        this.RepeatCycle10 = upCycle10;
                    }
                    else if (upCycle10 == downCycle10 * 2)
                    {
                        SynVehPathsUnitUnit.depArray.DoubleCyc();
                        downCycle10 = upCycle10;
                        this.RepeatCycle10 = upCycle10;
                    }
                    else if (upCycle10 * 2 == downCycle10)
                    {
                        SynVehPathsUnitUnit.arrArray.DoubleCyc();
                        upCycle10 = downCycle10;
                        this.RepeatCycle10 = upCycle10;
                    }
                }
                else
                {
                    this.RepeatCycle10 = upCycle10 + downCycle10;
                }

                // process paths, one vehicle at a time
                this.VehsUsed = 0;
                VehsPerLine = 1;
                // For example arrVol 2000 gives 1 + 2000 / 900 = 3, so Render draws every third
                // path.
                if (arrVol > 900)
                {
                    VehsPerLine = 1 + arrVol / 900;
                }

                loop = false;
                // Blocking is drawn only at a signal with ShowBlock set and departures averaging
                // less than arrivals; then a standing queue is seeded before the first arrivals.
                if (downCycle10 > 0)
                {
                    if (net.TSShowOptions.Contains(sTSSetOptsEnum.ShowBlock))
                    {
                        if (SynVehPathsUnitUnit.depArray.FindAverageFlowRate() < SynVehPathsUnitUnit.arrArray.FindAverageFlowRate())
                        {
                            loop = true;
                        }
                    }
                }

                // Start time in path units. Without repetition it is one downstream cycle before
                // 0, so vehicles are already on the link at time 0; with repetition it is the end
                // of the green pulse, and nhp keeps the second pulse end for a possible second
                // pass. Blocking starts one cycle before the pulse begins and turns repetition
                // off.
                nProc = 0;
                nhp = -1;
                if (this.RepeatCycle10 == 0)
                {
                    nProc = -downCycle10 * 10;
                }
                else if (downCycle10 > 0)
                {
                    nProc = SynVehPathsUnitUnit.depArray.FindEndPulse() * 10;
                    nhp = SynVehPathsUnitUnit.depArray.Find2ndEndPulse() * 10;
                    if (loop)
                    {
                        nProc = (SynVehPathsUnitUnit.depArray.FindBeginPulse() - downCycle10) * 10;
                        nhp = -1;
                        this.RepeatCycle10 = 0;
                    }
                }

                // determine positions on path
                if (destinationNode is CoreSignal)
                {
                    nlfst = lg1.mLaneGroupLanesNumber;
                }
                else
                {
                    nlfst = destinationNode.GetLinkMainLanesNumber(app.mApproachId, false);
                }

                // nlgto is the smallest gap in path time between successive vehicles and rtime the
                // queue spacing in position units, both shared across lanes: with 2 lanes nlgto =
                // 100 and rtime = mVehLength / 2.
                if (nlfst > 1)
                {
                    nlgto = 200 / nlfst;
                    rtime = net.mVehLength / nlfst;
                }
                else
                {
                    nlgto = 200;
                    rtime = net.mVehLength;
                }

                // Render divides by dist, so the floor of 50 also keeps it from being 0.
                dist = Math.Min(app.InputApproachLinkDistance(), 32000);
                if (dist < 50)
                {
                    dist = 50;
                }

                // Free-flow travel time in path units, later handed to AdjustTimes for each path.
                maxtime1 = GrapHelpUnitUnit.OverridableToInt(app.approachScenario.FTravelTime) * 10;
                // At most two passes: every pass ends with nhp = -1, so only the first can hand a
                // non-negative start to a second.
                do
                {
                    VehsUsed = 0;
                    nlofus = 0;
                    // Without repetition the paths cover maxTime plus one travel time; with
                    // repetition exactly one cycle from the start.
                    if (this.RepeatCycle10 == 0)
                    {
                        maxtime = maxTime * 100 + maxtime1;
                    }
                    else
                    {
                        maxtime = nProc + this.RepeatCycle10 * 10;
                    }

                    // accumbw is the percentage of a headway still owed before the next vehicle;
                    // 50 puts the first vehicle half a headway into the flow.
                    accumbw = 50;
                    if (loop)
                    {
                        // Standing queue at the start time, one vehicle every rtime from rtime up
                        // to dist: dist 300 and rtime 25 seed 12 vehicles.
                        num = rtime;
                        while (num <= dist)
                        {
                            vehpath = AddVehicle();
                            vehpath.AddPoint(nProc, num);
                            num += rtime;
                        }
                    }

                    // One arrival-pattern interval per step; time1 is the interval end in path
                    // units, capped at maxtime.
                    do
                    {
                        time = nProc / 10;
                        flowrate = SynVehPathsUnitUnit.arrArray.GetFlowRateAtTime(time);
                        time = SynVehPathsUnitUnit.arrArray.NextIntervalHigherStartTime(time);
                        time1 = time * 10;
                        if (time1 > maxtime)
                        {
                            time1 = maxtime;
                        }

                        // Rates of 3 or less place no vehicles and leave accumbw unchanged.
                        if (flowrate > 3)
                        {
                            // Headway in path units from a rate per hour: 1800 gives 3600 * 100 /
                            // 1800 = 200.
                            interval = DelphiFunctions.MulDiv(3600, 100, flowrate);
                            if (nProc + DelphiFunctions.MulDiv(interval, accumbw, 100) < time1)
                            {
                                nProc += DelphiFunctions.MulDiv(interval, accumbw, 100);
                                vehpath = AddVehicle();
                                vehpath.AddPoint(nProc, dist);
                                while (nProc + interval < time1)
                                {
                                    nProc += interval;
                                    vehpath = AddVehicle();
                                    vehpath.AddPoint(nProc, dist);
                                }

                                accumbw = 100;
                            }

                            // Carries the unused tail onward: headway 200, last vehicle at 1000
                            // and interval end 1150 leave 100 - 75 = 25 percent owed, so the next
                            // vehicle comes 50 after the next interval starts.
                            accumbw -= DelphiFunctions.MulDiv(time1 - nProc, 100, interval);
                        }

                        nProc = time1;
                    } while (nProc < maxtime);
                    // At a signal, each arrival in order is held behind the vehicle before it and
                    // then released by the green pattern.
                    if (downCycle10 > 0)
                    {
                        vehpath1 = null;
                        // -32767 forces the first step to look up a departure interval; afterwards
                        // the lookup runs again only once time reaches the cached interval start.
                        zzzinterval_last = -32767;
                        accumbw = 50;
                        num = 0;
                        while (num <= VehsUsed - 1)
                        {
                            vehpath = (TVehPath)PathList[num];
                            nProc = vehpath.GetTime100(0);
                            // A path whose first point is at dist must enter at least nlgto after
                            // the previous one; other seeded queue paths keep their times.
                            if (vehpath1 is not null)
                            {
                                hptime = vehpath1.GetTime100(0) + nlgto;
                                if (hptime > nProc)
                                {
                                    if (vehpath.GetPosit(0) == dist)
                                    {
                                        vehpath.SetPoint(0, hptime, dist);
                                        nProc = hptime;
                                    }
                                }

                                // Walks the previous path's points 2, 4, ...; wherever one plus
                                // nlgto falls after this vehicle's entry time, this vehicle stops
                                // one rtime behind that point's position, or has its entry moved
                                // when that spot would reach dist.
                                if (vehpath1.NumPts() >= 2)
                                {
                                    time1 = nProc;
                                    pt = 2;
                                    while (pt <= vehpath1.NumPts() - 1)
                                    {
                                        hptime = vehpath1.GetTime100(pt) + nlgto;
                                        if (hptime > time1)
                                        {
                                            if (vehpath1.GetPosit(pt) + rtime < dist)
                                            {
                                                vehpath.AddStop(nProc, hptime, vehpath1.GetPosit(pt) + rtime);
                                            }
                                            else
                                            {
                                                vehpath.SetPoint(0, hptime, dist);
                                            }

                                            nProc = hptime;
                                        }

                                        pt += 2;
                                    }
                                }
                            }

                            // The departure search starts nlgto before the time this path reaches
                            // its last point.
                            redqdone = vehpath.GetTime100(vehpath.NumPts() - 1);
                            time = redqdone - nlgto;
                            do
                            {
                                if (time >= zzzinterval_last * 10)
                                {
                                    acttime = time / 10;
                                    flowrate = SynVehPathsUnitUnit.depArray.GetFlowRateAtTime(acttime);
                                    acttime = SynVehPathsUnitUnit.depArray.NextIntervalHigherStartTime(acttime);
                                    intervalEnd = acttime * 10;
                                    zzzinterval_last = acttime;
                                }

                                // Rates of 3 or less count as red: time jumps to the interval end
                                // and accumbw resets to 50, so the first vehicle of the next green
                                // waits half a headway.
                                if (flowrate > 3)
                                {
                                    interval = DelphiFunctions.MulDiv(3600, 100, flowrate);
                                    // A slot is found when the owed fraction fits in the interval,
                                    // or with accumbw already 100 a full headway fits; either
                                    // leaves accumbw at 100 and ends the loop.
                                    if (accumbw < 100)
                                    {
                                        if (time + DelphiFunctions.MulDiv(interval, accumbw, 100) <= intervalEnd)
                                        {
                                            time += DelphiFunctions.MulDiv(interval, accumbw, 100);
                                            accumbw = 100;
                                        }
                                        else
                                        {
                                            // Capped at 99 so a carry-over can never look like a
                                            // found slot and end the loop.
                                            accumbw = Math.Min(accumbw - DelphiFunctions.MulDiv(intervalEnd - time, 100, interval), 99);
                                            time = intervalEnd;
                                        }
                                    }
                                    else if (time + interval <= intervalEnd)
                                    {
                                        time += interval;
                                    }
                                    else
                                    {
                                        accumbw = Math.Min(accumbw - DelphiFunctions.MulDiv(intervalEnd - time, 100, interval), 99);
                                        time = intervalEnd;
                                    }
                                }
                                else
                                {
                                    accumbw = 50;
                                    time = intervalEnd;
                                }
                            } while (time <= maxtime + downCycle10 * 10 * 5 && accumbw != 100);
                            // A vehicle never leaves before it reaches the queue.
                            if (time < redqdone)
                            {
                                time = redqdone;
                            }

                            // Stop at position rtime until the slot, then a point at position 0 at
                            // the slot time; this path then leads the next one.
                            vehpath.AddStop(redqdone, time, rtime);
                            vehpath.AddPoint(time, 0);
                            vehpath1 = vehpath;
                            num += 1;
                        }

                        // With repetition, paths ending at or after maxtime are cut back: while
                        // point pt+1 is at or past maxtime it is dropped and point pt moves to
                        // maxtime. nlofus counts the paths cut.
                        if (RepeatCycle10 > 0)
                        {
                            num = 0;
                            while (num <= VehsUsed - 1)
                            {
                                vehpath = (TVehPath)PathList[num];
                                if (vehpath.GetTime100(vehpath.NumPts() - 1) >= maxtime)
                                {
                                    for (pt = vehpath.NumPts() - 2; pt >= 0; pt -= 2)
                                    {
                                        if (vehpath.GetTime100(pt + 1) < maxtime)
                                        {
                                            break;
                                        }

                                        vehpath.SetPoint(pt, maxtime, vehpath.GetPosit(pt));
                                        vehpath.SetNumPts(pt + 1);
                                    }

                                    nlofus++;
                                }

                                num += 1;
                            }
                        }

                        num = 0;
                        while (num <= VehsUsed - 1)
                        {
                            vehpath = (TVehPath)PathList[num];
                            vehpath.AdjustTimes(maxtime1, dist);
                            num += 1;
                        }
                    }
                    else
                    {
                        // Without a downstream cycle each path runs from dist to 0 from its entry
                        // time, finished by AdjustTimes.
                        num = 0;
                        while (num <= VehsUsed - 1)
                        {
                            vehpath = (TVehPath)PathList[num];
                            vehpath.AddPoint(vehpath.GetTime100(0), 0);
                            vehpath.AdjustTimes(maxtime1, dist);
                            num += 1;
                        }
                    }

                    // A second pass from the second pulse end runs only when more paths were cut
                    // than the average arrival rate minus departure rate, over 10, plus 1: rates
                    // 1000 and 800 allow 21.
                    if (nlofus == 0)
                    {
                        nhp = -1;
                    }
                    else if (nlofus <= (SynVehPathsUnitUnit.arrArray.FindAverageFlowRate() - SynVehPathsUnitUnit.depArray.FindAverageFlowRate()) / 10 + 1)
                    {
                        nhp = -1;
                    }

                    nProc = nhp;
                    nhp = -1;
                } while (nProc >= 0);

                // Without repetition FirstIn is the first path ending at or after time 0; if none
                // does it stays VehsUsed and Render draws nothing.
                if (this.RepeatCycle10 == 0)
                {
                    FirstIn = VehsUsed;
                    num = 0;
                    while (num <= VehsUsed - 1)
                    {
                        vehpath = (TVehPath)PathList[num];
                        npts = vehpath.NumPts();
                        if (vehpath.GetTime100(npts - 1) >= 0)
                        {
                            FirstIn = num;
                            return;
                        }

                        num += 1;
                    }

                    return;
                }

                FirstIn = 0;
            }
        }

        /// <summary>
        /// ix selects the node and d its approach; paths are built only when CalcBandwidth yields a
        /// non-zero cycle, otherwise VehsUsed stays 0.
        /// </summary>
        public void CreateBandwidthPaths(int ix, int d, int maxTime, bool bArterial, string artName, string zne)
        {
            #region DESCRIPTION
            // Computes paths with passing times and positions for a bandwidth schedule.
            #endregion

            SIM_ActuatedPercentile percentile;
            TVehPath vehpath;
            CoreNode destinationNode;
            int rtime;
            int maxtime;
            int accumbw;
            int descent;
            TArtList artlist;

            VehsUsed = 0;
            VehsPerLine = 1;
            artlist = new TArtList(net);
            percentile = NetworkUnitUnit.TC_PERCENT_TO_PERCENTILE[(int)net.TSPercent];

            // Fills the shared departure pattern with the bandwidth schedule, whose zero and
            // non-zero intervals mark the band.
            SynVehPathsUnitUnit.depArray.CalcBandwidth(artlist, ix, d, percentile, bArterial, artName, zne);
            artlist = null;

            downCycle10 = SynVehPathsUnitUnit.depArray.mFlowCycle;
            RepeatCycle10 = downCycle10;

            if (downCycle10 != 0)
            {
                destinationNode = net.NetNode(ix);
                dist = Math.Min(destinationNode.mApproachs[d].InputApproachLinkDistance(), 32000);
                if (dist < 50)
                {
                    dist = 50;
                }

                // Here rtime holds the travel time in path units, not a queue spacing.
                rtime = GrapHelpUnitUnit.OverridableToInt(destinationNode.mApproachs[d].approachScenario.FTravelTime) * 10;
                // accumbw holds the previous interval's index; starting at the last interval makes
                // the first comparison wrap around the cycle.
                accumbw = SynVehPathsUnitUnit.depArray.mFlowIntervalsNumber - 1;

                for (descent = 0; descent <= SynVehPathsUnitUnit.depArray.mFlowIntervalsNumber - 1; descent++)
                {
                    // XOR finds the band edges, where exactly one of the two intervals has zero
                    // flow: rates 0, 500, 500, 0 give edges at interval 1, where flow starts, and
                    // interval 3, where it stops.
                    if (SynVehPathsUnitUnit.depArray.mFlowIntervals[accumbw].mIntervalVehFlowRate == 0 ^
                        SynVehPathsUnitUnit.depArray.mFlowIntervals[descent].mIntervalVehFlowRate == 0)
                    {
                        maxtime = SynVehPathsUnitUnit.depArray.mFlowIntervals[descent].mIntervalStartTime;

                        vehpath = AddVehicle();
                        // Both points share one time, so before AdjustTimes the edge is a vertical
                        // line from dist to 0.
                        vehpath.AddPoint(maxtime * 10, dist);
                        vehpath.AddPoint(maxtime * 10, 0);
                        vehpath.AdjustTimes(rtime, dist);
                        // Render adds xadj to X: away from the band for local bands (start -1, end
                        // +1) and into it for arterial bands.
                        if (!bArterial)
                        {
                            if (SynVehPathsUnitUnit.depArray.mFlowIntervals[descent].mIntervalVehFlowRate > 0)
                            {
                                vehpath.xadj = -1;
                            }
                            else
                            {
                                vehpath.xadj = 1;
                            }
                        }
                        else
                        {
                            if (SynVehPathsUnitUnit.depArray.mFlowIntervals[descent].mIntervalVehFlowRate > 0)
                            {
                                vehpath.xadj = 1;
                            }
                            else
                            {
                                vehpath.xadj = -1;
                            }
                        }
                    }

                    accumbw = descent;
                }

                FirstIn = 0;
            }
        }

        /// <summary>
        /// points holds MaxPoint + 2 entries, so a path may have at most MaxPoint + 1 points,
        /// leaving one slot for the extra screen point.
        /// </summary>
        public void Render(DrawingContext canv, Point topLeft, Point rightBottom, int yAdjust, Color crCol, bool bPrinter, bool bUseDirect2d, DrawingContext D2DCanv)
        {
            #region DESCRIPTION
            // This functions renders the path line waves to the Time Space diagram depending on the parameters provided.
            // topLeft: Position of the upper left-hand corner of the display in screen coordinates.
            // rightBottom: Position of the lower right-hand corner of the display in screen coordinates.
            // yAdjust: Render the flow path offset (usually zero)
            // crCol: The color to draw the path line
            // bPrinter: Boolean to indicate when printing
            // bUseDirect2d: Boolean to indicate fast Direct2d Rendering
            // D2DCanv: Drawing Context to use when rendering with Direct2d.
            #endregion

            int timeduration;
            int scale;
            int intervalhsize;
            TVehPath vehpath;
            int endtime;
            int starttime;
            int repref;
            int timeinterval;
            int num;
            int repend;
            int repcycle;
            Point[] points = new Point[SynVehPathsUnitUnit.MaxPoint + 1 + 1];
            Point[] points1 = new Point[0];
            int n;
            int p;

            if (VehsUsed == 0)
            {
                return;
            }

            // Cycle in GetTime units; 0 draws each path once.
            repcycle = RepeatCycle10 / 10;

            // The lower edge on screen, whichever corner holds it, moves up one pixel, or two when
            // yAdjust is positive.
            if (topLeft.Y > rightBottom.Y)
            {
                topLeft.Y -= 1;
                if (yAdjust > 0)
                {
                    topLeft.Y -= 1;
                }
            }
            else
            {
                rightBottom.Y -= 1;
                if (yAdjust > 0)
                {
                    rightBottom.Y -= 1;
                }
            }

            // X advances pixelInch pixels per scale * 100 units of GetTime100. With scale 10,
            // pixelInch 96, repcycle 90 and a 960-wide area, timeduration = 864 pixels per cycle
            // and intervalhsize = 100.
            scale = net.mTimeSpaceHorzScale;
            timeduration = DelphiFunctions.MulDiv(repcycle, SynVehPathsUnitUnit.pixelInch, scale);
            intervalhsize = DelphiFunctions.MulDiv((int)(rightBottom.X - topLeft.X), scale, SynVehPathsUnitUnit.pixelInch);

            SetColor(canv, crCol);
            num = FirstIn;
            while (num <= VehsUsed - 1)
            {
                vehpath = (TVehPath)PathList[num];
                repend = vehpath.NumPts();
                starttime = vehpath.GetTime(0);
                endtime = vehpath.GetTime(repend - 1);
                repref = 0;
                timeinterval = 0;
                // repref moves the first copy back whole cycles until the path ends inside the
                // first cycle; timeinterval counts cycles until its start passes the area width.
                // repcycle 90, end 200 and start 30 give repref -180 and timeinterval 90, so
                // copies at -180, -90, 0 and 90 are drawn.
                if (repcycle > 0)
                {
                    while (endtime >= repcycle)
                    {
                        repref -= repcycle;
                        endtime -= repcycle;
                    }

                    while (starttime < intervalhsize)
                    {
                        timeinterval += repcycle;
                        starttime += repcycle;
                    }
                }

                if (repend > 1)
                {
                    p = 0;
                    while (p <= repend - 1)
                    {
                        // Position 0 maps to rightBottom.Y and dist to topLeft.Y; others
                        // interpolate, so dist / 2 lands midway.
                        if (vehpath.GetPosit(p) == 0)
                        {
                            points[p].Y = rightBottom.Y;
                        }
                        else if (vehpath.GetPosit(p) == dist)
                        {
                            points[p].Y = topLeft.Y;
                        }
                        else
                        {
                            points[p].Y = rightBottom.Y + DelphiFunctions.MulDiv(vehpath.GetPosit(p), (int)(topLeft.Y - rightBottom.Y), dist);
                        }

                        points[p].X = ((vehpath.GetTime100(p) + repref * 100) * SynVehPathsUnitUnit.pixelInch / (scale * 100)) + topLeft.X;
                        p += 1;
                    }

                    // yAdjust 1 puts interior points on odd rows, other values on even rows: y 10
                    // becomes 11 or stays 10, y 11 stays 11 or becomes 12. The last point, or the
                    // first when topLeft is lower, is made odd too.
                    if (yAdjust > 0)
                    {
                        if (topLeft.Y < rightBottom.Y)
                        {
                            points[repend - 1].Y = (int)points[repend - 1].Y | 1;
                        }
                        else
                        {
                            points[0].Y = (int)points[0].Y | 1;
                        }

                        p = 1;
                        while (p <= repend - 2)
                        {
                            if (yAdjust == 1)
                            {
                                points[p].Y = (int)points[p].Y | 1;
                            }
                            else
                            {
                                points[p].Y = ((int)points[p].Y + 1 | 1) - 1;
                            }

                            p += 1;
                        }
                    }

                    if (vehpath.xadj != 0)
                    {
                        p = 0;
                        while (p <= repend - 1)
                        {
                            points[p].X += vehpath.xadj;
                            p += 1;
                        }
                    }

                    // Only on screen; printed paths end at their last point.
                    if (!bPrinter)
                    {
                        // Add extra dummy point for drawing
                        points[repend].X = points[repend - 1].X + 1;
                        points[repend].Y = points[repend - 1].Y;
                        repend += 1;
                    }

                    // One copy per cycle from repref to timeinterval, moving every X by
                    // timeduration between copies.
                    n = repref;
                    while (n <= timeinterval)
                    {
                        if (!bUseDirect2d)
                        {
                            StreamGeometry streamGeo = new();
                            using (var ctx = streamGeo.Open())
                            {
                                ctx.BeginFigure(points[0], false, false);
                                ctx.PolyLineTo(points.Take(repend).ToArray(), true, false);
                            }
                            canv.DrawGeometry(null, canvPen, streamGeo);
                        }
                        else
                        {
                            // The Direct2D path copies into an array of exactly repend points and
                            // draws on D2DCanv.
                            Array.Resize(ref points1, repend);
                            for (var i = 0; i <= repend - 1; i++)
                            {
                                points1[i] = points[i];
                            }

                            StreamGeometry streamGeo = new();
                            using (var ctx = streamGeo.Open())
                            {
                                ctx.BeginFigure(points1[0], false, false);
                                ctx.PolyLineTo(points1, true, false);
                            }
                            D2DCanv.DrawGeometry(null, canvPen, streamGeo);

                        }

                        n += repcycle;
                        if (repcycle == 0)
                        {
                            break;
                        }

                        if (n <= timeinterval)
                        {
                            p = 0;
                            while (p <= repend - 1)
                            {
                                points[p].X = points[p].X + timeduration;

                                p += 1;
                            }
                        }
                    }
                }

                num += VehsPerLine;
            }
        }

        /// <summary>
        /// The TVehPath objects stay in PathList for AddVehicle to reuse.
        /// </summary>
        public void ClearVehicles()
        {
            int num;

            num = 0;
            while (num <= PathList.Count - 1)
            {
                ((TVehPath)PathList[num]).Clear();
                num = num + 1;
            }

            VehsUsed = 0;
        }

        /// <summary>
        /// Reuses the pooled path at index VehsUsed after clearing it, or appends one when the pool
        /// is exhausted. The returned path belongs to PathList and is cleared again when its slot
        /// is reused after VehsUsed is reset.
        /// </summary>
        public TVehPath AddVehicle()
        {
            TVehPath vehicle = new();
            if (VehsUsed >= PathList.Count)
            {
                PathList.Add(new TVehPath());
            }
            else
            {
                ((TVehPath)PathList[VehsUsed]).Clear();
            }

            vehicle = (TVehPath)PathList[VehsUsed];
            VehsUsed = VehsUsed + 1;

            return vehicle;
        }

        #region Cleanup
        /// <summary>
        /// After disposal PathList is null, so the instance cannot build or clear paths again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    for (int i = 0; i <= PathList.Count - 1; i++)
                    {
                        ((TVehPath)PathList[i]).Clear();
                    }

                    PathList = null;
                }
                disposedValue = true;
            }
        }
        #endregion cleanup

        #region GLOBAL VARS
        /// <summary>
        /// Static state shared by every TPathList, so builds on different instances overwrite each
        /// other's patterns.
        /// </summary>
        public class SynVehPathsUnitUnit
        {
            /// <summary>
            /// 96 matches WPF's device-independent units per inch.
            /// </summary>
            public static int pixelInch { get; set; } = 96;
            public static TFlowPattern arrArray { get; set; }

            public static SynGreenFlowPattern depArray { get; set; }

            public static TInpFlow inpFlowTemp { get; set; }

            public static readonly int MaxPoint = 9;

            /// <summary>
            /// Built on first access, so the patterns use whatever ProjectModel the session holds
            /// then.
            /// </summary>
            static SynVehPathsUnitUnit()
            {
                arrArray = new TFlowPattern(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                depArray = new SynGreenFlowPattern(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                inpFlowTemp = new TInpFlow(null);
            }

            ~SynVehPathsUnitUnit()
            {
                arrArray = null;
                depArray = null;
                inpFlowTemp.Dispose();
            }
        }
        #endregion
    }
}
