/*
 * Drawing and statistics code for one simulated link. DrawLinkSigns places stop or yield signs at
 * an unsignalized approach and on an outgoing right-turn island. DrawLinkStatics colours lanes or
 * draws hot-spot marks from the per-lane or per-direction statistics of interval iv. EndLinkTick
 * and EndLinkSimulationInterval feed those same statistic objects (mLanesStatInfo,
 * mDirectionsStatInfo, mChangeDirectionsStatInfo) at the end of every tick and interval. FindPoint
 * and FindPorkchopCrossLine turn link geometry into points and lines for other callers.
 */
using System;
using System.Linq;
using SynchroStudio.Graphics;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;

namespace SynchroStudio.Graphics
{
    public partial class TLink : TVehSortedList, IDisposable
    {
        /// <summary>
        /// Builds sign positions as station/offset pairs on the link's draft exit line, converts
        /// them to points with linecalc6Unit, and hands each to MakeSign. The approach sign is
        /// drawn only for TUnsig owners that are not TSignalized. The island sign is drawn whenever
        /// BuiltOutgoingRTIsland is set, unless the early return for zero exit lanes ends the
        /// method first.
        /// </summary>
        public void DrawLinkSigns(Scene img)
        {
            var line = new LineInfo();
            var line2 = new LineInfo();
            StationInfo station = new StationInfo();
            PointInfo pnt = new PointInfo();
            CoreNode nd;

            nd = mOwnerTObject.mCoreNode;
            // CalcLineInfo must run after the end points are set, because every station/offset
            // conversion below works on this prepared line.
            Geometry.GetLinkDraftExitLine(ref line2);
            linecalc6Unit.CalcLineInfo(ref line2);

            // signs
            linecalc6Unit.PointToStationOffset(line2, Geometry.StopR, ref station);
            int station2 = station.station;
            // station now holds the right juncture point's position. Both branches below start
            // from it.
            linecalc6Unit.PointToStationOffset(line2, Geometry.RightJuncturePoint, ref station);
            // Only owners that are unsignalized and not signalized get a stop or yield sign on the
            // approach itself.
            if (!(mOwnerTObject is TSignalized) && mOwnerTObject is TUnsig)
            {
                // With a right-turn island, the sign is shifted sideways by the setback and pulled
                // back along the line by the same amount, starting from the juncture point.
                if (Geometry.BuiltOutgoingRTIsland)
                {
                    // Scene files take the setback from terrain item size slot 13. Other scenes
                    // use half the minimum curve radius.
                    if (img is SimSceneFile)
                    {
                        station.offset +=
                            (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13];
                        station.station -=
                            (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13];
                    }
                    else
                    {
                        station.offset += SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 2;
                        station.station -= SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 2;
                    }
                }
                else
                {
                    // Without an island, the offset is reset to the exit right-curb offset plus
                    // the setback. The station is taken from whichever of the stop line or the
                    // juncture point comes first, then moved back by the setback.
                    if (img is SimSceneFile)
                    {
                        station.offset = Geometry.LinkExitRightCurbeOffset +
                                         (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13];
                        // Example: with a stop line at station 500, a juncture at 480 and a
                        // setback of 20, the sign station is min(500, 480) - 20 = 460.
                        station.station = Math.Min(station2, station.station) - (int)NetManagerHelper.gNetManager
                                              .mNetTerrainItemsSizes[13];
                    }
                    else
                    {
                        // Same placement as the scene-file branch, but with the full minimum curve
                        // radius as the setback rather than half of it.
                        station.offset = Geometry.LinkExitRightCurbeOffset + SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad;
                        station.station = Math.Min(station2, station.station) - SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad;
                    }
                }

                // An exit with no lanes gets no signs at all. This return also skips the
                // island-sign block further down.
                if (Geometry.LinkLanesNumberAtExit == 0)
                {
                    return;
                }

                // Turns the chosen station and offset into the world point where the sign is
                // placed.
                linecalc6Unit.StationOffsetToPoint(line2, station, ref pnt);
                line.p1.z = Geometry.LinkExitPoint.z;
                // Angle passed to MakeSign. It is 1 radian normally and 0.6 radians when an
                // outgoing island is built.
                double angle = 1; // radians
                if (Geometry.BuiltOutgoingRTIsland)
                {
                    angle = 0.6; // radians
                }

                // The approach's unsignalized type chooses the sign: STOP passes true to MakeSign
                // and YIELD passes false. Any other type draws nothing here.
                if (nd.mApproachs[mLinkApproachId].approachScenario.mApproachUnsigType ==
                    SIM_UnsigAproachType.UNSIGNAL_STOP)
                {
                    MakeSign(pnt, angle, line2, true, img);
                }
                else if (nd.mApproachs[mLinkApproachId].approachScenario.mApproachUnsigType ==
                         SIM_UnsigAproachType.UNSIGNAL_YIELD)
                {
                    MakeSign(pnt, angle, line2, false, img);
                }
            }

            // The island sign sits on a line from the right-turn radius centre to the outgoing
            // finish-left point, so its station is measured outward from that centre.
            if (Geometry.BuiltOutgoingRTIsland)
            {
                line2.p1 = Geometry.RTRadiusCenterPoint;
                line2.p2 = Geometry.RTOutFinishLeftPoint;
                linecalc6Unit.CalcLineInfo(ref line2);
                // The station is the outgoing right-curb radius less the same scene-dependent
                // setback used above, which puts the sign just inside the curb.
                if (img is SimSceneFile)
                {
                    station.station = Geometry.RTOutRightCurbRadius -
                                      (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13];
                }
                else
                {
                    station.station = Geometry.RTOutRightCurbRadius - SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad;
                }

                // Two points at the same station form a short line for the sign: p1 on the radial
                // line (offset 0) and p2 at twice the minimum curve radius to the side.
                station.offset = 0;
                linecalc6Unit.StationOffsetToPoint(line2, station, ref line.p1);
                station.offset = SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad * 2;
                linecalc6Unit.StationOffsetToPoint(line2, station, ref line.p2);
                // The sign is drawn at line.p1 with line as its reference, and p1 takes its height
                // from the finish-left point.
                linecalc6Unit.CalcLineInfo(ref line);
                pnt = Geometry.RTRadiusCenterPoint;
                line.p1.z = Geometry.RTOutFinishLeftPoint.z;
                // This block is the only place in the method that checks img for null before
                // calling MakeSign.
                if (img != null)
                {
                    // The right-channel type of the approach chooses the island sign. rtYield
                    // passes false and displace-and-yield passes true, the same flags as the yield
                    // and stop approaches above. Other channel types draw nothing.
                    switch (mLinkApproach.mRightChannelType)
                    {
                        case LinkRightCurbType.rtYield:
                            MakeSign(line.p1, 0.8, line, false, img);
                            break;
                        case LinkRightCurbType.rtSeparateRightChannelWithDisplaceAndYield:
                            MakeSign(line.p1, 0.8, line, true, img);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows interval iv's statistics for the map mode md. Each mode turns a statistic into an
        /// integer scale, puts the scale into a colour bucket 16..22 and looks up the colour as
        /// msStColors[prn, colorIndex - 15], so buckets 16..22 map to columns 1..7. Per-lane modes
        /// colour lane shapes. Queue and backlog modes draw hot-spot marks at distances along the
        /// link.
        /// </summary>
        public void DrawLinkStatics(Scene img, eMapDisplay md, int iv, SIM_PaintingPrinting prn)
        {
            double aVariance;
            double aMean;
            TIntvlStatInfo curIntervalStatInfo = new TIntvlStatInfo();
            int scale;
            int colorIndex;
            TStatInfo sharedInfo = new TStatInfo();
            // The delay, stop-delay, stops, speed and fuel modes share one per-lane loop and
            // choose their formula in the inner switch below.
            switch (md)
                {
                    case eMapDisplay.mdDelay:
                    case eMapDisplay.mdStopDelay:
                    case eMapDisplay.mdStops:
                    case eMapDisplay.mdSpeed:
                    case eMapDisplay.mdFuel:
                        {
                            // Walks the exit lanes, indexed 0..LinkLanesNumberAtExit-1. Lanes
                            // without a statistics object are skipped.
                            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
                            {
                                if (mLanesStatInfo[i] != null)
                                {
                                    // Reads the record for interval iv. A record with zero
                                    // interval time is treated as empty and leaves the lane
                                    // uncoloured.
                                    curIntervalStatInfo = mLanesStatInfo[i].GetInterval(iv);

                                    if (!(curIntervalStatInfo.mIntvlTime == 0))
                                    {
                                        // Default bucket for the lane.
                                        colorIndex = 16; // none
                                        {
                                            switch (md)
                                            {
                                                case eMapDisplay.mdDelay:
                                                {
                                                    // A continue here leaves the switch and moves to the
                                                    // next lane, so a lane with no served vehicles is
                                                    // not drawn. The same holds for every continue
                                                    // below.
                                                    if (curIntervalStatInfo.mServedVehsNumber == 0)
                                                    {
                                                        continue;
                                                    }

                                                    // Average delay per served vehicle divided by ten
                                                    // and truncated. Example: max-speed delay 2400 plus
                                                    // wait-to-enter 600, with 10 vehicles served, gives
                                                    // 3000 / 100 = 30, which falls into bucket 18.
                                                    scale = (int)Math.Truncate(
                                                        (curIntervalStatInfo.mIntvlMaxSpeedDelay +
                                                         curIntervalStatInfo.mIntvlWaitToEnterDelay) /
                                                        (curIntervalStatInfo.mServedVehsNumber * 10));
                                                    // Delay buckets top out at 21. Any scale above 80
                                                    // takes the default.
                                                    switch (scale)
                                                    {
                                                        case (>= 0) and (<= 10):
                                                            colorIndex = 16; // mdcNone
                                                            break;
                                                        case (>= 11) and (<= 20):
                                                            colorIndex = 17;
                                                            break;
                                                        case (>= 21) and (<= 35):
                                                            colorIndex = 18;
                                                            break;
                                                        case (>= 36) and (<= 55):
                                                            colorIndex = 19;
                                                            break;
                                                        case (>= 56) and (<= 80):
                                                            colorIndex = 20;
                                                            break;
                                                        default:
                                                            colorIndex = 21;
                                                            break;
                                                    }
                                                }
                                                    break;

                                                case eMapDisplay.mdStopDelay:
                                                {
                                                    if (curIntervalStatInfo.mServedVehsNumber == 0)
                                                    {
                                                        continue;
                                                    }

                                                    // \ I asked to show "wait to enter" as "stops" too. So I added it to the equation.
                                                    scale = (int)Math.Truncate(
                                                        (curIntervalStatInfo.mIntvlStopDelay +
                                                         curIntervalStatInfo.mIntvlWaitToEnterDelay) /
                                                        (curIntervalStatInfo.mServedVehsNumber * 10));
                                                    // Stop-delay uses the same averaging with stop delay
                                                    // in place of max-speed delay, and narrower ranges.
                                                    // Example: a scale of 30 falls into bucket 19.
                                                    switch (scale)
                                                    {
                                                        case (>= 0) and (<= 8):
                                                            colorIndex = 16; // mdcNone
                                                            break;
                                                        case (>= 9) and (<= 15):
                                                            colorIndex = 17;
                                                            break;
                                                        case (>= 16) and (<= 27):
                                                            colorIndex = 18;
                                                            break;
                                                        case (>= 28) and (<= 42):
                                                            colorIndex = 19;
                                                            break;
                                                        case (>= 43) and (<= 62):
                                                            colorIndex = 20;
                                                            break;
                                                        default:
                                                            colorIndex = 21;
                                                            break;
                                                    }
                                                }
                                                    break;

                                                case eMapDisplay.mdStops:
                                                {
                                                    if (curIntervalStatInfo.mServedVehsNumber == 0)
                                                    {
                                                        continue;
                                                    }

                                                    // Ten times the stops per served vehicle, truncated.
                                                    // Example: 7 stops over 20 vehicles gives 70 / 20 =
                                                    // 3.5, which truncates to 3 and maps to bucket 19.
                                                    scale = (int)Math.Truncate(curIntervalStatInfo.stops * 10.0 /
                                                                               curIntervalStatInfo.mServedVehsNumber);
                                                    // Scales of 10 or more reach the default bucket 22.
                                                    switch (scale)
                                                    {
                                                        case 0:
                                                            colorIndex = 16; // mdcNone
                                                            break;
                                                        case 1:
                                                            colorIndex = 17;
                                                            break;
                                                        case 2:
                                                            colorIndex = 18;
                                                            break;
                                                        case 3:
                                                        case 4:
                                                            colorIndex = 19;
                                                            break;
                                                        case 5:
                                                        case 6:
                                                            colorIndex = 20;
                                                            break;
                                                        case 7:
                                                        case 8:
                                                        case 9:
                                                            colorIndex = 21;
                                                            break;
                                                        default:
                                                            colorIndex = 22;
                                                            break;
                                                    }
                                                }
                                                    break;

                                                case eMapDisplay.mdSpeed:
                                                {
                                                    if (curIntervalStatInfo.mIntvlTime == 0)
                                                    {
                                                        continue;
                                                    }

                                                    // The net's unit system chooses both the formula and
                                                    // the bucket ranges. Speed buckets run the other
                                                    // way: higher speeds get the lower indexes.
                                                    if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
                                                    {
                                                        // Distance over time, times 36000 / 100000,
                                                        // truncated. Example: distance 5000 over time 100
                                                        // gives 50 * 36000 / 100000 = 18, which maps to
                                                        // bucket 20.
                                                        scale = (int)Math.Truncate((curIntervalStatInfo.mIntvlDist /
                                                                                    curIntervalStatInfo.mIntvlTime) *
                                                                                   36000 / 100000); // KPH
                                                        // Any scale that matches no range, whether below 5
                                                        // or above 199, gets bucket 22.
                                                        switch (scale)
                                                        {
                                                            case (>= 60) and (<= 199):
                                                                colorIndex = 16; // mdcLightGreen
                                                                break;
                                                            case (>= 45) and (<= 59):
                                                                colorIndex = 17;
                                                                break;
                                                            case (>= 30) and (<= 44):
                                                                colorIndex = 18;
                                                                break;
                                                            case (>= 20) and (<= 29):
                                                                colorIndex = 19;
                                                                break;
                                                            case (>= 10) and (<= 19):
                                                                colorIndex = 20;
                                                                break;
                                                            case (>= 05) and (<= 09):
                                                                colorIndex = 21;
                                                                break;
                                                            default:
                                                                colorIndex = 22;
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The imperial formula takes the wait-to-enter delay
                                                        // out of the interval time before dividing. The
                                                        // metric formula above does not. It then scales by
                                                        // 36000 / 52800.
                                                        scale = (int)Math.Truncate((curIntervalStatInfo.mIntvlDist /
                                                                                    (curIntervalStatInfo.mIntvlTime -
                                                                                     curIntervalStatInfo
                                                                                         .mIntvlWaitToEnterDelay)) *
                                                                                   36000 / 52800); // MPH
                                                        // Here any scale above 99 or below 5 takes the
                                                        // default bucket 22.
                                                        switch (scale)
                                                        {
                                                            case (>= 40) and (<= 99):
                                                                colorIndex = 16; // mdcLightGreen
                                                                break;
                                                            case (>= 30) and (<= 39):
                                                                colorIndex = 17;
                                                                break;
                                                            case (>= 20) and (<= 29):
                                                                colorIndex = 18;
                                                                break;
                                                            case (>= 15) and (<= 19):
                                                                colorIndex = 19;
                                                                break;
                                                            case (>= 10) and (<= 14):
                                                                colorIndex = 20;
                                                                break;
                                                            case (>= 05) and (<= 09):
                                                                colorIndex = 21;
                                                                break;
                                                            default:
                                                                colorIndex = 22;
                                                                break;
                                                        }
                                                    }
                                                }
                                                    break;

                                                case eMapDisplay.mdFuel:
                                                {
                                                    // A lane that used no fuel is skipped, which also
                                                    // keeps fuel out of the divisors below.
                                                    if (curIntervalStatInfo.fuel == 0)
                                                    {
                                                        continue;
                                                    }

                                                    if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
                                                    {
                                                        // Reduces to distance * 10 / (fuel * 3.78). Example:
                                                        // distance 378 with fuel 20 gives 3780 / 75.6 = 50,
                                                        // which maps to bucket 16. Higher distance per fuel
                                                        // gets a lower index.
                                                        scale = (int)Math.Truncate((curIntervalStatInfo.mIntvlDist *
                                                                                    1000000) /
                                                                                   (100000 * curIntervalStatInfo.fuel *
                                                                                    3.78));
                                                        // Any scale above 99 or below 2 gets bucket 22.
                                                        switch (scale)
                                                        {
                                                            case (>= 15) and (<= 99):
                                                                colorIndex = 16; // mdcLightGreen
                                                                break;
                                                            case (>= 10) and (<= 14):
                                                                colorIndex = 17;
                                                                break;
                                                            case (>= 08) and (<= 09):
                                                                colorIndex = 18;
                                                                break;
                                                            case (>= 06) and (<= 07):
                                                                colorIndex = 19;
                                                                break;
                                                            case (>= 04) and (<= 05):
                                                                colorIndex = 20;
                                                                break;
                                                            case (>= 02) and (<= 03):
                                                                colorIndex = 21;
                                                                break;
                                                            default:
                                                                colorIndex = 22;
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Distance * 1000000 / (52800 * fuel). Example:
                                                        // distance 264 with fuel 100 gives 264000000 /
                                                        // 5280000 = 50, which maps to bucket 16.
                                                        scale = (int)Math.Truncate(curIntervalStatInfo.mIntvlDist *
                                                                                   1000000 /
                                                                                   (52800 * curIntervalStatInfo.fuel));
                                                        switch (scale)
                                                        {
                                                            case (>= 30) and (<= 99):
                                                                colorIndex = 16; // mdcLightGreen
                                                                break;
                                                            case (>= 25) and (<= 29):
                                                                colorIndex = 17;
                                                                break;
                                                            case (>= 20) and (<= 24):
                                                                colorIndex = 18;
                                                                break;
                                                            case (>= 15) and (<= 19):
                                                                colorIndex = 19;
                                                                break;
                                                            case (>= 10) and (<= 14):
                                                                colorIndex = 20;
                                                                break;
                                                            case (>= 05) and (<= 09):
                                                                colorIndex = 21;
                                                                break;
                                                            default:
                                                                colorIndex = 22;
                                                                break;
                                                        }
                                                    }
                                                }
                                                    break;
                                            }
                                        }

                                        // colorIndex is never below 16 by this point, so each lane
                                        // that reaches this line is drawn, including those in
                                        // bucket 16.
                                        if (colorIndex >= 16)
                                        {
                                            MakeLaneShape(img, i,
                                                NetManagerHelper.gNetManager.msStColors[(int)prn, colorIndex - 15].IntToColor());
                                        }
                                    }
                                }
                            }
                        }
                        break; // mapstats done

                    // Queue mode marks two block statistics per lane: storage blocking and
                    // upstream blocking. Unlike the loop above, it does not check for null lane
                    // statistics.
                    case eMapDisplay.mdQueue:
                        for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
                        {
                            // The extra braces only group the two blocks. Each block is handled on
                            // its own, so a lane can get zero, one or two marks.
                            curIntervalStatInfo = mLanesStatInfo[i].GetInterval(iv);
                            {
                                if (curIntervalStatInfo.storeBlock > 0)
                                {
                                    // Blocked time as a percentage of counted time. Example:
                                    // storeBlock 30 over 200 counted gives 15, which falls into
                                    // bucket 19. Only buckets above 16 are drawn, so a 0% result
                                    // adds no mark.
                                    scale = DelphiFunctions.MulDiv(curIntervalStatInfo.storeBlock, 100,
                                        curIntervalStatInfo.mIntvlStatInfoTimeCounted);
                                    switch (scale)
                                    {
                                        case (>= 0) and (<= 0):
                                            colorIndex = 16; // mdcNone
                                            break;
                                        case (>= 1) and (<= 4):
                                            colorIndex = 17;
                                            break;
                                        case (>= 5) and (<= 9):
                                            colorIndex = 18;
                                            break;
                                        case (>= 10) and (<= 19):
                                            colorIndex = 19;
                                            break;
                                        case (>= 20) and (<= 29):
                                            colorIndex = 20;
                                            break;
                                        case (>= 30) and (<= 49):
                                            colorIndex = 21;
                                            break;
                                        default:
                                            colorIndex = 22;
                                            break;
                                    }

                                    if (colorIndex > 16)
                                    {
                                        // The storage-block mark is one typical vehicle length
                                        // long and is placed at storeDist less that length, on the
                                        // single lane i.
                                        MakeHotSpotShape(img, i, i,
                                            curIntervalStatInfo.storeDist - SynchroDesktopSession.ProjectModel.ProjectParameters.typLength,
                                            SynchroDesktopSession.ProjectModel.ProjectParameters.typLength,
                                            NetManagerHelper.gNetManager.msStColors[(int)prn, colorIndex - 15].IntToColor());
                                    }
                                }

                                if (curIntervalStatInfo.upBlock > 0)
                                {
                                    // Same percentage and buckets as the storage block, measured
                                    // from upBlock.
                                    scale = DelphiFunctions.MulDiv(curIntervalStatInfo.upBlock, 100,
                                        curIntervalStatInfo.mIntvlStatInfoTimeCounted);
                                    switch (scale)
                                    {
                                        case (>= 0) and (<= 0):
                                            colorIndex = 16; // mdcNone
                                            break;
                                        case (>= 1) and (<= 4):
                                            colorIndex = 17;
                                            break;
                                        case (>= 5) and (<= 9):
                                            colorIndex = 18;
                                            break;
                                        case (>= 10) and (<= 19):
                                            colorIndex = 19;
                                            break;
                                        case (>= 20) and (<= 29):
                                            colorIndex = 20;
                                            break;
                                        case (>= 30) and (<= 49):
                                            colorIndex = 21;
                                            break;
                                        default:
                                            colorIndex = 22;
                                            break;
                                    }

                                    if (colorIndex > 16)
                                    {
                                        // The upstream-block mark uses linkDist in place of
                                        // storeDist, again backed off by one typical vehicle
                                        // length.
                                        MakeHotSpotShape(img, i, i,
                                            (curIntervalStatInfo.linkDist - SynchroDesktopSession.ProjectModel.ProjectParameters.typLength),
                                            SynchroDesktopSession.ProjectModel.ProjectParameters.typLength,
                                            NetManagerHelper.gNetManager.msStColors[(int)prn, colorIndex - 15].IntToColor());
                                    }
                                }
                            }
                        }

                        break;

                    // Backlog works per link, not per lane. It merges every direction's statistics
                    // into a temporary TStatInfo and reads the merged interval iv.
                    case eMapDisplay.mdBackLog:
                    {
                        sharedInfo = new TStatInfo();
                        for (DirectionEnum iCol = DirectionEnum.LN_U_TURN;iCol <= DirectionEnum.LN_RIGHT_TURN_2; iCol++ )
                        {
                            if (mDirectionsStatInfo[(int)iCol] != null)
                            {
                                // Adds each non-null direction for LN_U_TURN through
                                // LN_RIGHT_TURN_2 into sharedInfo. Missing directions are skipped.
                                sharedInfo.AddStatInfo(mDirectionsStatInfo[(int)iCol], true, 0);
                            }
                        }

                        curIntervalStatInfo = sharedInfo.GetInterval(iv);
                        // Only vehicles still waiting to enter the link produce a mark. Their raw
                        // count is the scale, so 35 waiting vehicles fall into bucket 19.
                        if (curIntervalStatInfo.mWaitingToEnterVehsNumber > 0)
                        {
                            colorIndex = 16;
                            scale = curIntervalStatInfo.mWaitingToEnterVehsNumber;
                            switch (scale)
                            {
                                case (>= 0) and (<= 0):
                                    colorIndex = 16; // mdcNone
                                    break;
                                case (>= 1) and (<= 10):
                                    colorIndex = 17;
                                    break;
                                case (>= 11) and (<= 20):
                                    colorIndex = 18;
                                    break;
                                case (>= 21) and (<= 50):
                                    colorIndex = 19;
                                    break;
                                case (>= 51) and (<= 100):
                                    colorIndex = 20;
                                    break;
                                case (>= 101) and (<= 200):
                                    colorIndex = 21;
                                    break;
                                default:
                                    colorIndex = 22;
                                    break;
                            }

                            if (colorIndex > 16)
                            {
                                // The mark sits at the full link length, or at half of it when the
                                // adjacent node on this approach is an intersection or bend.
                                var distance = Geometry.LinkLength;
                                var adjacentNodeId = mOwnerTObject.mCoreNode.GetAdjacentNodeId(mLinkApproachId);
                                if (NetManagerHelper.gNetManager.GetNet().NetNode(adjacentNodeId)
                                    .IsIntersectionOrBend())
                                {
                                    distance = Geometry.LinkLength / 2;
                                }

                                // The mark spans the main lanes only. Example: 1 left storage lane
                                // and 2 main lanes give lanes 1 to 2.
                                MakeHotSpotShape(img,
                                    Geometry.LeftStorageLanesNum,
                                    (Geometry.LeftStorageLanesNum + Geometry.LinkMainLanesNumber) - 1,
                                    distance,
                                    SynchroDesktopSession.ProjectModel.ProjectParameters.typLength,
                                    NetManagerHelper.gNetManager.msStColors[(int)prn, colorIndex - 15].IntToColor());
                            }
                        }

                        // The merged object exists only for this call and is released whether or
                        // not a mark was drawn.
                        DelphiFunctions.FreeAndNil(ref sharedInfo);
                    }
                        break;

                    // Queue-length mode draws up to three short marks per lane: the mean queue, a
                    // high percentile estimate and the maximum queue. Each uses a fixed colour
                    // column instead of a bucket.
                    case eMapDisplay.mdQueueLength:
                        for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
                        {
                            curIntervalStatInfo = mLanesStatInfo[i].GetInterval(iv);
                            {
                                // The mean and spread are built from running sums. A lane whose
                                // summed queue is zero gets no mean or percentile mark.
                                if (curIntervalStatInfo.sumQueue120 > 0.0)
                                {
                                    aMean = curIntervalStatInfo.sumQueue120 / Convert.ToDouble(curIntervalStatInfo.numQueue120);
                                    // Square root of E[x²] - mean², which is the standard
                                    // deviation despite the variable's name. Example: sum 600,
                                    // count 10 and sum of squares 40000 give a mean of 60 and
                                    // sqrt(4000 - 3600) = 20.
                                    aVariance = Math.Sqrt((curIntervalStatInfo.sumQueueSq120 / curIntervalStatInfo.numQueue120) -
                                                          (1.0 * aMean * aMean));

                                    // Each mark is a third of a typical vehicle length long. Its
                                    // start distance is the queue value less that same third,
                                    // rounded half to even and using integer division.
                                    int maxDistCarsFromStop =
                                        (int)Math.Round(aMean, MidpointRounding.ToEven) -
                                        SynchroDesktopSession.ProjectModel.ProjectParameters.typLength / 3;
                                    // The mean-queue mark uses colour column 2.
                                    MakeHotSpotShape(img, i, i, maxDistCarsFromStop, SynchroDesktopSession.ProjectModel.ProjectParameters.typLength / 3,
                                        NetManagerHelper.gNetManager.msStColors[(int)prn, 2].IntToColor());
                                    // I'm still not convinced the 95th percentile is 96.5%
                                    int percentileDistCarsFromStop =
                                        (int)Math.Round(aMean + aVariance * 1.65, MidpointRounding.ToEven) -
                                        SynchroDesktopSession.ProjectModel.ProjectParameters.typLength / 3;
                                    // Mean plus 1.65 standard deviations, in colour column 4. With
                                    // the example above: 60 + 33 = 93, less the third of a vehicle
                                    // length.
                                    MakeHotSpotShape(img, i, i, percentileDistCarsFromStop, SynchroDesktopSession.ProjectModel.ProjectParameters.typLength / 3,
                                        NetManagerHelper.gNetManager.msStColors[(int)prn, 4].IntToColor());
                                }

                                // The maximum-queue mark, in colour column 6, is checked on its
                                // own, so it can appear even when no mean is available.
                                if (curIntervalStatInfo.maxQueue > 0.0)
                                {
                                    MakeHotSpotShape(img, i, i, curIntervalStatInfo.maxQueue - SynchroDesktopSession.ProjectModel.ProjectParameters.typLength / 3,
                                        SynchroDesktopSession.ProjectModel.ProjectParameters.typLength / 3,
                                        NetManagerHelper.gNetManager.msStColors[(int)prn, 6].IntToColor());
                                }
                            }
                        }

                        break;
                }
            }

        /// <summary>
        /// Closes interval `interval`. It counts the vehicles present per direction and per lane,
        /// then passes those counts to each statistics object so the object can finish that
        /// interval's record. Waiting vehicles are counted per direction only, because they have no
        /// lane yet.
        /// </summary>
        public void EndLinkSimulationInterval(int interval)
        {
            TVehicle v;
            // Per-direction counters, indexed by the integer value of the DirectionEnum member.
            int[] tempIntVehNum = new int[7];
            int[] tempIntWaitVehNum = new int[7];
            // Sized so that every lane id from 0 to SIM_MAX_LANE_ID has a slot.
            int[] tempLaneIntVehNum = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
            bool firstIntervalFlag;
            TIntvlStatInfo record;
            double sumDelays = 0;
            double sumWaitDelays = 0;
            double sumStops = 0;
            double intDelay = 0;
            double intWaitDelay = 0;
            double intStops = 0;
            for (int i = 0; i <= CommonConstants.SIM_MAX_LANE_ID; i++)
            {
                tempLaneIntVehNum[i] = 0;
            }

            for (DirectionEnum j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_RIGHT_TURN_2; j++)
            {
                tempIntVehNum[(int)j] = 0;
                tempIntWaitVehNum[(int)j] = 0;
            }

            // Three passes over three vehicle lists: j = -2 is the mid waiting list, j = -1 is the
            // top waiting list, and j = 0 is this link's own sorted vehicles. Each list is walked
            // through mNextVeh until null.
            for (int j = -2; j <= 0; j++)
            {
                switch (j)
                {
                    case -2:
                    {
                        // Here we count the hourly veh that has not moved from origin (Not simulated)
                        v = mWaitingMidVehicles.FirstSortedVeh();
                    }
                        break;
                    case -1:
                    {
                        // Here we count the hourly veh that has not moved from origin (Not simulated)
                        v = mWaitingTopVehicles.FirstSortedVeh();
                    }
                        break;
                    default:
                    {
                        v = FirstSortedVeh();
                    }
                        break;
                }

                DirectionEnum key;
                while (v != null)
                {
                    // A vehicle's second route direction is its counting key. Any direction beyond
                    // LN_RIGHT_TURN_2 is counted as LN_THRU.
                    if (v.mVehRouteDirections[1] <= DirectionEnum.LN_RIGHT_TURN_2)
                    {
                        key = v.mVehRouteDirections[1];
                    }
                    else
                    {
                        key = DirectionEnum.LN_THRU;
                    }

                    // A negative lane id marks a vehicle that has not entered a lane. It counts as
                    // waiting for its direction and adds nothing to the lane counts.
                    if (v.mCurLaneId < 0)
                    {
                        tempIntWaitVehNum[(int)key]++;
                    }
                    else
                    {
                        tempIntVehNum[(int)key]++;
                        tempLaneIntVehNum[v.mCurLaneId]++;
                    }

                    v = v.mNextVeh;
                }
            }

            // The first interval is the one whose number equals the seed interval count. The
            // statistics objects receive this as a flag.
            firstIntervalFlag = (interval == NetManagerHelper.gNetManager.nSeedIntvls());

            for (DirectionEnum j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_RIGHT_TURN_2; j++)
            {
                if (mDirectionsStatInfo[(int)j] != null)
                {
                    // Each non-null direction gets its moving and waiting counts for this
                    // interval. Null directions are skipped, and so are their change-direction
                    // entries.
                    mDirectionsStatInfo[(int)j]
                        .AddCurIntervalStatInfo(interval, firstIntervalFlag, tempIntVehNum[(int)j],
                            tempIntWaitVehNum[(int)j]);
                    // Reads back the finished record to add up its delay and stop totals.
                    record = mDirectionsStatInfo[(int)j].mIntvlStatInfoArray[interval];
                    sumDelays += record.mIntvlMaxSpeedDelay;
                    sumWaitDelays += record.mIntvlWaitToEnterDelay;
                    sumStops += record.mIntvlStopDelay;
                    // make sure change directions are empty
                    for (DirectionEnum d2 = DirectionEnum.LN_LEFT_TURN;
                         d2 <= DirectionEnum.LN_RIGHT_TURN;
                         d2++)
                    {
                        // Every change-direction entry [d2, j] from LN_LEFT_TURN through
                        // LN_RIGHT_TURN gets the same counts as its parent direction j.
                        mChangeDirectionsStatInfo[(int)d2, (int)j].AddCurIntervalStatInfo(interval,
                            firstIntervalFlag, tempIntVehNum[(int)j], tempIntWaitVehNum[(int)j]);
                    } // FOR d2 := dirRightChange TO dirThruChange DO
                } // IF mDirectionsStatInfo[j]<>NIL THEN
            } // FOR j := dirLeft TO dirThru DO

            // Each exit lane receives its own vehicle count and zero waiting vehicles.
            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                mLanesStatInfo[i]
                    .AddCurIntervalStatInfo(interval, firstIntervalFlag, tempLaneIntVehNum[i], 0);
                record = mLanesStatInfo[i].mIntvlStatInfoArray[interval];
                intDelay += record.mIntvlMaxSpeedDelay;
                intWaitDelay += record.mIntvlWaitToEnterDelay;
                intStops += record.mIntvlStopDelay;
            }
        }

        /// <summary>
        /// Per-tick counterpart of EndLinkSimulationInterval. It calls EndStatInfoTick on the same
        /// objects: each non-null direction, that direction's change-direction entries, and every
        /// exit lane. The null guards are the same.
        /// </summary>
        public void EndLinkTick(int interval)
        {
            for (DirectionEnum i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i++)
            {
                if (mDirectionsStatInfo[(int)i] != null)
                {
                    mDirectionsStatInfo[(int)i].EndStatInfoTick(interval);
                    for (DirectionEnum j = DirectionEnum.LN_LEFT_TURN; j <= DirectionEnum.LN_RIGHT_TURN; j++)
                    {
                        mChangeDirectionsStatInfo[(int)j, (int)i].EndStatInfoTick(interval);
                    }
                } // IF mDirectionsStatInfo[i]<>NIL THEN
            } // FOR i := dirLeft TO dirThru DO

            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                mLanesStatInfo[i].EndStatInfoTick(interval);
            }
        }

        /// <summary>
        /// Returns the world point and the direction vector for a vehicle at distance dist along
        /// lane `lane`, with a lateral offset given as a fraction of lane width. Before the lane
        /// entry it can delegate to an upstream node path.
        /// </summary>
        public virtual void FindPoint(double dist, int lane, double offset, int up_curve_id, ref PointInfoF pnt,
            ref PointInfoF vec)
        {
            var line = new LineInfo();
            StationInfoF station = new StationInfoF();

            // With a valid upstream curve id, a distance further back than that node path's
            // exit-to-lane-entry length lies on the curve. The curve then supplies both pnt and
            // vec.
            if ((up_curve_id >= 0) &&
                (dist < -mLanes[lane].mLaneEntryNodePaths[up_curve_id].Geometry.NodePathExitToLaneEntry))
            {
                mLanes[lane].mLaneEntryNodePaths[up_curve_id].GetCurveUpPoint(dist, ref pnt, ref vec);
                return;
            }

            // Otherwise the lane is treated as a straight line from its entry point to its exit
            // point.
            line.p1 = (mLanes[lane].Geometry.LaneEntryPoint);
            line.p2 = (mLanes[lane].Geometry.LaneExitPoint);
            linecalc6Unit.CalcLineInfo(ref line);
            // The offset is scaled by lane width. Example: 0.5 on a 12-wide lane is an offset of
            // 6.
            station.offset = offset * mLanes[lane].Geometry.Width;
            station.station = dist;
            // Stretches dist from the input link length to the drawn link length when they differ
            // and the input length is positive. Example: dist 50, input length 100 and drawn
            // length 120 give station 60.
            if ((Geometry.InputLinkLength != Geometry.LinkLength) && (Geometry.InputLinkLength > 0))
            {
                station.station = ((dist * Geometry.LinkLength) / Geometry.InputLinkLength);
            }

            LineCalcFloatUnitUnit.StationOffsetToPointIF(line, station, ref pnt);
            // Height is clamped to the curb height at the down node past the end, or at the up
            // node before the start. The test uses the unscaled dist against InputLinkLength.
            if (dist > Geometry.InputLinkLength)
            {
                pnt.z = Geometry.LeftCurbAtDownNode.z;
            }
            else if (dist < 0.0)
            {
                pnt.z = Geometry.LeftCurbAtUpNode.z;
            }

            // vec is the lane's full entry-to-exit difference, not scaled to unit length.
            vec.x = line.p2.x - line.p1.x;
            vec.y = line.p2.y - line.p1.y;
            vec.z = line.p2.z - line.p1.z;
        }

        /// <summary>
        /// Builds the cross line at the end of the outgoing right-turn path. It runs from the point
        /// at the right-curb radius on the line from the turn's radius centre toward the
        /// finish-left point, to the finish-left point itself, and is returned through cross_li.
        /// </summary>
        public void FindPorkchopCrossLine(ref LineInfo cross_li)
        {
            var lineRTO = new LineInfo();
            StationInfo stationRTO = new StationInfo();
            lineRTO.p1 = Geometry.RTRadiusCenterPoint;
            lineRTO.p2 = Geometry.RTOutFinishLeftPoint;
            linecalc6Unit.CalcLineInfo(ref lineRTO);
            // change it to the end of the link path
            stationRTO.station = Geometry.RTOutRightCurbRadius;
            stationRTO.offset = 0; // added to find the end point
            // With offset 0, the station converts to the point on the radial line exactly one
            // right-curb radius from the centre.
            linecalc6Unit.StationOffsetToPoint(lineRTO, stationRTO, ref cross_li.p1);
            cross_li.p2 = Geometry.RTOutFinishLeftPoint;
            // Copies p2's height into p1 so the line is level, before CalcLineInfo prepares it for
            // callers.
            cross_li.p1.z = cross_li.p2.z;
            linecalc6Unit.CalcLineInfo(ref cross_li);
        }
    }
}
