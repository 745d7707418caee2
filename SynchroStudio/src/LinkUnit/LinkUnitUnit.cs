/*
 * Draws colored statistic overlays for one link, passes its vehicle counts into statistics objects
 * at the end of each tick and interval, and works out link geometry for points, street-name
 * labels, volume diagrams and curve entry points. DrawLinkStatics reads interval slices from
 * mLanesStatInfo and mDirectionsStatInfo. EndLinkTick and EndLinkSimulationInterval feed those
 * same objects and the change-direction table. The geometry methods build LineInfo values from
 * lane entry and exit points, stored outline, curb and stop points, and net-wide sizes. They
 * convert between station/offset pairs and points with StationOffsetToPoint and
 * PointToStationOffset. Shared net state is reached through the global gNetManager.
 */
using System;
using AdditionalClasses;
using CommonConstants;
using DXFUnit;
using GrapHelpUnit;
using linecalc6;
using LineCalcFloatUnit;
using NetManagerUnit;
using NodeSTUnit;
using SimVehLinkedListUnit;
using StatsUnit;
using SynchroStudio.Models.V12.Core;
using VehicleUnit;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static linecalc6.linecalc6Unit;
using static LineCalcFloatUnit.LineCalcFloatUnitUnit;

namespace LinkUnit
{
    public partial class TLink : TVehSortedList, IDisposable
	{
        #region DrawLinkStatics

        /// <summary>
        /// Paints one statistic overlay on img for interval iv, with md choosing the measure. Each
        /// lane, or the whole approach, is binned into a color index from 16 to 22. Index minus 15
        /// then picks a column of gNetManager.msStColors in the row given by prn. Lane modes tint
        /// the whole lane with MakeLaneShape; queue modes mark a stretch at a distance along the
        /// link with MakeHotSpotShape. Any other md value reaches the default branch and draws
        /// nothing.
        /// </summary>
        public void DrawLinkStatics(SIM_Scene img, eMapDisplay md, int iv, SIM_PaintingPrinting prn)
        {
            double meanDoubleVar;
            double stdDoubleVar;
            int color_ind;
            // Holds the interval slice from GetInterval for the lane or aggregate being drawn;
            // every mode reuses it.
            TIntvlStatInfo iv_sti;
            int perc;
            TStatInfo qi;
            switch(md)
            {
                // Average delay per served vehicle: max-speed delay plus wait-to-enter delay,
                // divided by ten times the served count and truncated. Example: a total of 3000
                // over 10 vehicles gives 3000 / 100 = 30, which falls in the 21 to 35 band, index
                // 18.
                case eMapDisplay.mdDelay:
                {
                    int delay;
                    // Only exit lanes are scanned; empty stat slots are skipped, and so are
                    // intervals whose mIntvlTime is zero.
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        if (mLanesStatInfo[lane] != null)
                        {
                            iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                            if (iv_sti.mIntvlTime != 0)
                            {
                                color_ind = 16;
                                {
                                    // A lane with no served vehicles is left unpainted, which also
                                    // keeps the served count out of the divisor below when it is
                                    // zero.
                                    if (iv_sti.mServedVehsNumber == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        delay = (int) Math.Truncate(
                                            (iv_sti.mIntvlMaxSpeedDelay + iv_sti.mIntvlWaitToEnterDelay) /
                                            (iv_sti.mServedVehsNumber * 10));
                                        // The bands are 0–10, 11–20, 21–35, 36–55 and 56–80,
                                        // giving indices 16 to 20. Anything else, negative values
                                        // included, gets 21, so this mode never uses index 22.
                                        if (delay >= 0 && delay <= 10)
                                        {
                                            color_ind = 16;
                                        }
                                        else if (delay >= 11 && delay <= 20)
                                        {
                                            color_ind = 17;
                                        }
                                        else if (delay >= 21 && delay <= 35)
                                        {
                                            color_ind = 18;
                                        }
                                        else if (delay >= 36 && delay <= 55)
                                        {
                                            color_ind = 19;
                                        }
                                        else if (delay >= 56 && delay <= 80)
                                        {
                                            color_ind = 20;
                                        }
                                        else
                                        {
                                            color_ind = 21;
                                        }
                                    }
                                }
                                // Index minus 15 maps 16–22 to palette columns 1–7; for example,
                                // index 18 reads column 3.
                                if (color_ind >= 16)
                                {
                                    MakeLaneShape(img, lane, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                                }
                            }
                        }
                    }
                }
                    break;
                // Same shape as the delay mode, but with stop delay in place of max-speed delay
                // and tighter bands: 0–8, 9–15, 16–27, 28–42 and 43–62, with everything else at
                // index 21.
                case eMapDisplay.mdStopDelay:
                {
                    int delay2;
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        if (mLanesStatInfo[lane] != null)
                        {
                            iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                            if (iv_sti.mIntvlTime != 0)
                            {
                                color_ind = 16;
                                {
                                    if (iv_sti.mServedVehsNumber == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // Example: stop plus wait-to-enter delay of 1200 over 8
                                        // served vehicles gives 1200 / 80 = 15, the 9–15 band,
                                        // index 17.
                                        delay2 =
                                            (int) Math.Truncate(
                                                (iv_sti.mIntvlStopDelay + iv_sti.mIntvlWaitToEnterDelay) /
                                                (iv_sti.mServedVehsNumber * 10));
                                        if (delay2 >= 0 && delay2 <= 8)
                                        {
                                            color_ind = 16;
                                        }
                                        else if (delay2 >= 9 && delay2 <= 15)
                                        {
                                            color_ind = 17;
                                        }
                                        else if (delay2 >= 16 && delay2 <= 27)
                                        {
                                            color_ind = 18;
                                        }
                                        else if (delay2 >= 28 && delay2 <= 42)
                                        {
                                            color_ind = 19;
                                        }
                                        else if (delay2 >= 43 && delay2 <= 62)
                                        {
                                            color_ind = 20;
                                        }
                                        else
                                        {
                                            color_ind = 21;
                                        }
                                    }
                                }
                                if (color_ind >= 16)
                                {
                                    MakeLaneShape(img, lane, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                                }
                            }
                        }
                    }
                }
                    break;
                // Stops per served vehicle in tenths: stops times 10 over the served count,
                // truncated.
                case eMapDisplay.mdStops:
                {
                    var stops = 0;
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        if (mLanesStatInfo[lane] != null)
                        {
                            iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                            if (iv_sti.mIntvlTime != 0)
                            {
                                color_ind = 16;
                                {
                                    if (iv_sti.mServedVehsNumber == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // Example: 5 stops over 20 vehicles gives 50 / 20 = 2.5,
                                        // truncated to 2, index 18. An average of one stop or more
                                        // per vehicle (value 10 and up) takes the default index
                                        // 22.
                                        stops = (int) Math.Truncate(iv_sti.stops * 10d / iv_sti.mServedVehsNumber);
                                        switch (stops)
                                        {
                                            case 0:
                                                color_ind = 16;
                                                break;
                                            case 1:
                                                color_ind = 17;
                                                break;
                                            case 2:
                                                color_ind = 18;
                                                break;
                                            case 3:
                                                color_ind = 19;
                                                break;
                                            case 4:
                                                color_ind = 19;
                                                break;
                                            case 5:
                                                color_ind = 20;
                                                break;
                                            case 6:
                                                color_ind = 20;
                                                break;
                                            case 7:
                                                color_ind = 21;
                                                break;
                                            case 8:
                                                color_ind = 21;
                                                break;
                                            case 9:
                                                color_ind = 21;
                                                break;
                                            default:
                                                color_ind = 22;
                                                break;
                                        }
                                    }
                                }
                                // Here the color is applied without the >= 16 test, and every
                                // switch branch sets an index of at least 16.
                                MakeLaneShape(img, lane, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                            }
                        }
                    }
                }
                    break;
                // Average speed is interval distance over interval time, times a scale chosen by
                // the net's mIsMetric flag; the band limits differ between the two branches.
                case eMapDisplay.mdSpeed:
                {
                    int speed;
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        if (mLanesStatInfo[lane] != null)
                        {
                            iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                            if (iv_sti.mIntvlTime != 0)
                            {
                                color_ind = 16;
                                {
                                    if (iv_sti.mIntvlTime == 0)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (NetManagerUnitUnit.gNetManager.GetNet().mIsMetric)
                                        {
                                            // Example: mIntvlDist 10000 over mIntvlTime 100 gives
                                            // 100 × 36000 / 100000 = 36, the 30–44 band, index 18.
                                            // A result above 199 matches no band and falls to
                                            // index 22, the same as the slowest band.
                                            speed = (int) Math.Truncate(iv_sti.mIntvlDist / iv_sti.mIntvlTime * 36000d /
                                                                       100000d);
                                            if (speed >= 60 && speed <= 199)
                                            {
                                                color_ind = 16;
                                            }
                                            else if (speed >= 45 && speed <= 59)
                                            {
                                                color_ind = 17;
                                            }
                                            else if (speed >= 30 && speed <= 44)
                                            {
                                                color_ind = 18;
                                            }
                                            else if (speed >= 20 && speed <= 29)
                                            {
                                                color_ind = 19;
                                            }
                                            else if (speed >= 10 && speed <= 19)
                                            {
                                                color_ind = 20;
                                            }
                                            else if (speed >= 5 && speed <= 9)
                                            {
                                                color_ind = 21;
                                            }
                                            else
                                            {
                                                color_ind = 22;
                                            }
                                        }
                                        else
                                        {
                                            // Unlike the metric branch, this branch subtracts
                                            // wait-to-enter delay from the time before dividing.
                                            // Example: distance 52800 over an adjusted time of
                                            // 1800 gives 52800 / 1800 × 36000 / 52800 = 20, index
                                            // 18; results above 99 fall to 22.
                                            speed = (int) Math.Truncate(iv_sti.mIntvlDist /
                                                                       (iv_sti.mIntvlTime -
                                                                        iv_sti.mIntvlWaitToEnterDelay) * 36000d / 52800d);
                                            if (speed >= 40 && speed <= 99)
                                            {
                                                color_ind = 16;
                                            }
                                            else if (speed >= 30 && speed <= 39)
                                            {
                                                color_ind = 17;
                                            }
                                            else if (speed >= 20 && speed <= 29)
                                            {
                                                color_ind = 18;
                                            }
                                            else if (speed >= 15 && speed <= 19)
                                            {
                                                color_ind = 19;
                                            }
                                            else if (speed >= 10 && speed <= 14)
                                            {
                                                color_ind = 20;
                                            }
                                            else if (speed >= 5 && speed <= 9)
                                            {
                                                color_ind = 21;
                                            }
                                            else
                                            {
                                                color_ind = 22;
                                            }
                                        }
                                    }
                                }
                                MakeLaneShape(img, lane, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                            }
                        }
                    }
                }
                    break;
                // Distance per unit of fuel, with a unit-dependent scale. Intervals with zero fuel
                // are skipped, so the divisor below is never zero.
                case eMapDisplay.mdFuel:
                {
                    int fuel;
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        if (mLanesStatInfo[lane] != null)
                        {
                            iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                            if (iv_sti.mIntvlTime != 0)
                            {
                                color_ind = 16;
                                {
                                    if (iv_sti.fuel == 0d)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (NetManagerUnitUnit.gNetManager.GetNet().mIsMetric)
                                        {
                                            // Example: distance 4536 and fuel 1000 give 4536 ×
                                            // 1000000 / (100000 × 1000 × 3.78) = 12, the 10–14
                                            // band, index 17. Values above 99 reach the else
                                            // branch with index 22, as do values below 2.
                                            fuel = (int) Math.Truncate(
                                                iv_sti.mIntvlDist * 1000000d / (100000d * iv_sti.fuel * 3.78));
                                            if (fuel >= 15 && fuel <= 99)
                                            {
                                                color_ind = 16;
                                            }
                                            else if (fuel >= 10 && fuel <= 14)
                                            {
                                                color_ind = 17;
                                            }
                                            else if (fuel >= 8 && fuel <= 9)
                                            {
                                                color_ind = 18;
                                            }
                                            else if (fuel >= 6 && fuel <= 7)
                                            {
                                                color_ind = 19;
                                            }
                                            else if (fuel >= 4 && fuel <= 5)
                                            {
                                                color_ind = 20;
                                            }
                                            else if (fuel >= 2 && fuel <= 3)
                                            {
                                                color_ind = 21;
                                            }
                                            else
                                            {
                                                color_ind = 22;
                                            }
                                        }
                                        else
                                        {
                                            // Example: distance 52800 and fuel 50000 give 52800 ×
                                            // 1000000 / (52800 × 50000) = 20, the 20–24 band,
                                            // index 18; values above 99 or below 5 get 22.
                                            fuel = (int) Math.Truncate(
                                                iv_sti.mIntvlDist * 1000000d / (52800d * iv_sti.fuel));
                                            if (fuel >= 30 && fuel <= 99)
                                            {
                                                color_ind = 16;
                                            }
                                            else if (fuel >= 25 && fuel <= 29)
                                            {
                                                color_ind = 17;
                                            }
                                            else if (fuel >= 20 && fuel <= 24)
                                            {
                                                color_ind = 18;
                                            }
                                            else if (fuel >= 15 && fuel <= 19)
                                            {
                                                color_ind = 19;
                                            }
                                            else if (fuel >= 10 && fuel <= 14)
                                            {
                                                color_ind = 20;
                                            }
                                            else if (fuel >= 5 && fuel <= 9)
                                            {
                                                color_ind = 21;
                                            }
                                            else
                                            {
                                                color_ind = 22;
                                            }
                                        }
                                    }
                                }
                                if (color_ind >= 16)
                                {
                                    MakeLaneShape(img, lane, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                                }
                            }
                        }
                    }
                }
                    break;
                // Marks up to two hot spots per lane. One is for storeBlock and one for upBlock,
                // each scaled with MulDiv to a percentage of mIntvlStatInfoTimeCounted and binned
                // into the same percentage bands.
                case eMapDisplay.mdQueue:
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                        if (iv_sti.storeBlock > 0)
                        {
                            // Example: storeBlock 30 with 200 counted gives 15 percent, the 10–19
                            // band, index 19; 50 percent or more gives 22.
                            perc = DelphiFunctions.MulDiv(iv_sti.storeBlock, 100, iv_sti.mIntvlStatInfoTimeCounted);
                            switch (perc)
                            {
                                case 0:
                                    color_ind = 16;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                    color_ind = 17;
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                    color_ind = 18;
                                    break;
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                case 14:
                                case 15:
                                case 16:
                                case 17:
                                case 18:
                                case 19:
                                    color_ind = 19;
                                    break;
                                case 20:
                                case 21:
                                case 22:
                                case 23:
                                case 24:
                                case 25:
                                case 26:
                                case 27:
                                case 28:
                                case 29:
                                    color_ind = 20;
                                    break;
                                case 30:
                                case 31:
                                case 32:
                                case 33:
                                case 34:
                                case 35:
                                case 36:
                                case 37:
                                case 38:
                                case 39:
                                case 40:
                                case 41:
                                case 42:
                                case 43:
                                case 44:
                                case 45:
                                case 46:
                                case 47:
                                case 48:
                                case 49:
                                    color_ind = 21;
                                    break;
                                default:
                                    color_ind = 22;
                                    break;
                            }
                            // Only indices above 16 are drawn, that is one percent or more. The
                            // hot spot is typLength long and ends at storeDist on this lane.
                            if (color_ind > 16)
                            {
                                MakeHotSpotShape(img, lane, lane, iv_sti.storeDist - typLength,
                                    typLength, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                            }
                        }

                        // The upBlock count is binned the same way, but its spot ends at linkDist
                        // instead of storeDist.
                        if (iv_sti.upBlock > 0)
                        {
                            perc = DelphiFunctions.MulDiv(iv_sti.upBlock, 100, iv_sti.mIntvlStatInfoTimeCounted);
                            switch (perc)
                            {
                                case 0:
                                    color_ind = 16;
                                    break;
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                    color_ind = 17;
                                    break;
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                case 9:
                                    color_ind = 18;
                                    break;
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                case 14:
                                case 15:
                                case 16:
                                case 17:
                                case 18:
                                case 19:
                                    color_ind = 19;
                                    break;
                                case 20:
                                case 21:
                                case 22:
                                case 23:
                                case 24:
                                case 25:
                                case 26:
                                case 27:
                                case 28:
                                case 29:
                                    color_ind = 20;
                                    break;
                                case 30:
                                case 31:
                                case 32:
                                case 33:
                                case 34:
                                case 35:
                                case 36:
                                case 37:
                                case 38:
                                case 39:
                                case 40:
                                case 41:
                                case 42:
                                case 43:
                                case 44:
                                case 45:
                                case 46:
                                case 47:
                                case 48:
                                case 49:
                                    color_ind = 21;
                                    break;
                                default:
                                    color_ind = 22;
                                    break;
                            }
                            if (color_ind > 16)
                            {
                                MakeHotSpotShape(img, lane, lane, iv_sti.linkDist - typLength,
                                    typLength, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                            }
                        }
                    }
                    break;
                // Backlog covers the whole approach rather than each lane. Every existing
                // direction stat object is merged into a temporary TStatInfo, and the
                // waiting-to-enter vehicle count of its interval is binned.
                case eMapDisplay.mdBackLog:
                {
                    // qi is created here and released with FreeAndNil at the end of this case, so
                    // it never outlives the call.
                    qi = new TStatInfo();
                    for (var direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_NO_STOP_RIGHT_TURN; direction += 1)
                    {
                        if (mDirectionsStatInfo[(int) direction] != null)
                        {
                            qi.AddStatInfo(mDirectionsStatInfo[(int) direction], true, 0);
                        }
                    }
                    iv_sti = qi.GetInterval(iv);
                    if (iv_sti.mWaitingToEnterVehsNumber > 0)
                    {
                        // Only positive counts reach here, so the index is at least 17 and every
                        // backlog is drawn. Example: 35 waiting vehicles fall in the 21–50 band,
                        // index 19; more than 200 gives 22.
                        int q = iv_sti.mWaitingToEnterVehsNumber;
                        {
                            if (q == 0)
                            {
                                color_ind = 16;
                            }
                            else if (q >= 1 && q <= 10)
                            {
                                color_ind = 17;
                            }
                            else if (q >= 11 && q <= 20)
                            {
                                color_ind = 18;
                            }
                            else if (q >= 21 && q <= 50)
                            {
                                color_ind = 19;
                            }
                            else if (q >= 51 && q <= 100)
                            {
                                color_ind = 20;
                            }
                            else if (q >= 101 && q <= 200)
                            {
                                color_ind = 21;
                            }
                            else
                            {
                                color_ind = 22;
                            }
                        }
                        if (color_ind > 16)
                        {
                            // The spot sits at the full link length, or at half of it when the
                            // node adjacent across this approach is an intersection or bend. It
                            // spans the main lanes, starting after the left storage lanes.
                            int xx_dist = mLinkLength;
                            var xx_node_id = ((TNode) mOwnerTObject).mTCNode.GetAdjacentNodeId(mLinkApproachId);
                            if (NetManagerUnitUnit.gNetManager.GetNet().NetNode(xx_node_id).IsIntersectionOrBend())
                            {
                                xx_dist = mLinkLength / 2;
                            }
                            MakeHotSpotShape(img, mLeftStorageLanesNum,
                                mLeftStorageLanesNum + mLinkMainLanesNumber - 1, xx_dist, typLength,
                                DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, color_ind - 15]));
                        }
                    }
                    DelphiFunctions.FreeAndNil(ref qi);
                }
                    break;
                // Draws up to three short markers per lane, each typLength / 3 long and ending at
                // its distance. They show the mean queue (palette column 2), the mean plus 1.65
                // standard deviations (column 4) and the maximum queue (column 6). These use fixed
                // palette columns, not the 16–22 binning.
                case eMapDisplay.mdQueueLength:
                {
                    for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
                    {
                        iv_sti = mLanesStatInfo[lane].GetInterval(iv);
                        if (iv_sti.sumQueue120 > 0)
                        {
                            // Mean and deviation come from the running sum, the sum of squares and
                            // the sample count. Example: sum 600, count 10 and sum of squares
                            // 40000 give mean 60 and variance 4000 − 3600 = 400. The deviation is
                            // then 20, so the second marker ends at 60 + 33 = 93.
                            meanDoubleVar = iv_sti.sumQueue120 / Convert.ToDouble(iv_sti.numQueue120);
                            stdDoubleVar =
                                Math.Sqrt(iv_sti.sumQueueSq120 / iv_sti.numQueue120 - 1 * meanDoubleVar * meanDoubleVar);
                            MakeHotSpotShape(img, lane, lane,
                                (int) Math.Round(meanDoubleVar, MidpointRounding.ToEven) - typLength / 3, typLength / 3,
                                DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, 2]));
                            MakeHotSpotShape(img, lane, lane,
                                (int) Math.Round(meanDoubleVar + stdDoubleVar * 1.65, MidpointRounding.ToEven) - typLength / 3,
                                typLength / 3, DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, 4]));
                        }

                        // The max-queue marker does not depend on the other two; it is drawn
                        // whenever maxQueue is positive.
                        if (iv_sti.maxQueue > 0)
                        {
                            MakeHotSpotShape(img, lane, lane, iv_sti.maxQueue - typLength / 3,
                                typLength / 3,
                                DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[(int) prn, 6]));
                        }
                    }
                }
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region EndLinkSimulationInterval
        /// <summary>
        /// Closes a simulation interval by counting the vehicles this link holds, by route
        /// direction and by lane. Those counts go to every direction, change-direction and lane
        /// stat object, together with the interval number and the ptv flag.
        /// </summary>
        public void EndLinkSimulationInterval(int interval)
        {
            int i;
            DirectionEnum direction;
            // q1 counts vehicles on a lane and q2 vehicles with a negative lane id, both indexed
            // by DirectionEnum value, so every direction up to LN_NO_STOP_RIGHT_TURN has to map
            // below 7. q3 counts on-lane vehicles by lane id.
            int[] q1 = new int[7];
            int[] q2 = new int[7];
            int[] q3 = new int[SIM_MAX_LANE_ID + 1];
            bool ptv;
            TVehicle veh;
            int j;

            for (i = 0; i <= SIM_MAX_LANE_ID; i++)
            {
                q3[i] = 0;
            }

            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_NO_STOP_RIGHT_TURN; direction += 1)
            {
                q1[(int)direction] = 0;
                q2[(int)direction] = 0;
            }

            // Three passes walk three vehicle chains in turn: pass −2 the mid waiting list, −1 the
            // top waiting list, and 0 this link's own sorted list. Each chain is followed through
            // mNextVeh until null.
            for (var pass = -2; pass <= 0; pass++)
            {
                switch (pass)
                {
                    case -2:
                        veh = mWaitingMidVehicles.FirstSortedVeh();
                        break;

                    case -1:
                        veh = mWaitingTopVehicles.FirstSortedVeh();
                        break;

                    default:
                        veh = FirstSortedVeh();
                        break;
                }

                while (veh != null)
                {
                    // The direction comes from the vehicle's second route direction entry. Any
                    // value past LN_NO_STOP_RIGHT_TURN is counted as LN_THRU, which keeps the
                    // index inside q1 and q2.
                    if ((int)veh.mVehRouteDirections[1] <= (int)DirectionEnum.LN_NO_STOP_RIGHT_TURN)
                        direction = veh.mVehRouteDirections[1];
                    else
                        direction = DirectionEnum.LN_THRU;
                    // A negative lane id means the vehicle is on no lane, so it is counted in q2
                    // only and never indexes q3.
                    if (veh.mCurLaneId < 0)
                        q2[(int)direction]++;
                    else
                    {
                        q1[(int)direction]++;
                        q3[veh.mCurLaneId]++;
                    }
                    veh = veh.mNextVeh;
                }
            }

            // ptv is true only when this interval equals the net manager's seed interval count; it
            // is passed unchanged to every AddCurIntervalStatInfo call below.
            ptv = (interval == NetManagerUnitUnit.gNetManager.nSeedIntvls());
            for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_NO_STOP_RIGHT_TURN; direction += 1)
            {
                if (mDirectionsStatInfo[(int)direction] != null)
                {
                    mDirectionsStatInfo[(int)direction].AddCurIntervalStatInfo(
                        interval, ptv, q1[(int)direction], q2[(int)direction]
                    );

                    // Change-direction stats are kept for each pair of change direction
                    // (LN_LEFT_TURN to LN_STRAIGHT) and route direction. Each gets the same counts
                    // as its route direction, and only where that direction's stat object exists.
                    for (DirectionEnum changeDirection = DirectionEnum.LN_LEFT_TURN; changeDirection <= DirectionEnum.LN_STRAIGHT; changeDirection += 1)
                    {
                        mChangeDirectionsStatInfo[(int)changeDirection,(int)direction].AddCurIntervalStatInfo(
                            interval, ptv, q1[(int)direction], q2[(int)direction]
                        );
                    }
                }
            }

            for (j = 0; j <= mLinkLanesNumberAtExit - 1; j++)
            {
                // Lane stats get the on-lane count and zero as the second count, because q3
                // tallies only vehicles that have a lane id.
                mLanesStatInfo[j].AddCurIntervalStatInfo(interval, ptv, q3[j], 0);
            }
        }
        #endregion

        /// <summary>
        /// Closes one tick on the same stat objects that EndLinkSimulationInterval updates, passing
        /// the interval number to EndStatInfoTick. These are each existing direction, its
        /// change-direction entries, and every exit lane.
        /// </summary>
        public void EndLinkTick(int interval)
        {
            for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_NO_STOP_RIGHT_TURN; direction += 1)
            {
                if (mDirectionsStatInfo[(int) direction] != null)
                {
                    mDirectionsStatInfo[(int) direction].EndStatInfoTick(interval);
                    for (DirectionEnum changeDirection = DirectionEnum.LN_LEFT_TURN; changeDirection <= DirectionEnum.LN_STRAIGHT; changeDirection += 1)
                    {
                        mChangeDirectionsStatInfo[(int) changeDirection, (int) direction].EndStatInfoTick(interval);
                    }
                }
            }

            for (var lane = 0; lane <= mLinkLanesNumberAtExit - 1; lane++)
            {
                mLanesStatInfo[lane].EndStatInfoTick(interval);
            }
        }

        /// <summary>
        /// Turns a distance along a lane and a lateral offset into a point and a direction vector.
        /// Far enough upstream, with a curve id given, the point comes from that lane's entry path
        /// curve. Otherwise it lies on the straight line from the lane entry point to the lane exit
        /// point.
        /// </summary>
        public virtual void FindPoint(double dist, int lane, double offset, int up_curve_id, 
            ref PointInfoF pnt, ref PointInfoF vec)
        {
            LineInfo li;
            li = new LineInfo();
            StationInfoF st;
            st = new StationInfoF();
            // The curve is used only when dist is more negative than the negated
            // mNodePathExitToLaneEntry of that entry path. An up_curve_id below zero always uses
            // the straight line.
            if (up_curve_id >= 0 && dist < -(mLanes[lane].mLaneEntryNodePaths[up_curve_id].mNodePathExitToLaneEntry))
            {
                mLanes[lane].mLaneEntryNodePaths[up_curve_id].GetCurveUpPoint(dist, ref pnt, ref vec);
                return;
            }
            li.p1 = mLanes[lane].mLaneEntryPoint;
            li.p2 = mLanes[lane].mLaneExitPoint;
            CalcLineInfo(ref li);
            // offset is a fraction of the lane width; for example, 0.5 on a lane 360 wide gives
            // 180.
            st.offset = offset * mLanes[lane].mWidth;
            st.station = dist;
            // dist is in input-length units and is rescaled to the drawn length when the two
            // differ. Example: mInputLinkLength 400, mLinkLength 500 and dist 200 give station
            // 250. A non-positive input length skips the scaling.
            if (mInputLinkLength != mLinkLength && mInputLinkLength > 0)
            {
                st.station = dist * mLinkLength / mInputLinkLength;
            }
            StationOffsetToPointIF(li, st, ref pnt);
            // Beyond either end, the elevation is set to the left curb height at the downstream or
            // upstream node instead of following the lane line.
            if (dist > mInputLinkLength)
            {
                pnt.z = mLeftCurbAtDownNode.z;
            }
            else if (dist < 0)
            {
                pnt.z = mLeftCurbAtUpNode.z;
            }
            // vec is the whole lane vector from entry to exit, not normalized, so its length
            // equals the lane line's length.
            vec.x = li.p2.x - li.p1.x;
            vec.y = li.p2.y - li.p1.y;
            vec.z = li.p2.z - li.p1.z;
        }

        /// <summary>
        /// Builds a cross line whose first point lies on the line from mRTRadiusCenterPoint toward
        /// mRTOutFinishLeftPoint, at distance mRTOutRightCurbRadius from that center. Its second
        /// point is mRTOutFinishLeftPoint itself.
        /// </summary>
        public void FindPorkchopCrossLine(ref LineInfo cross_li)
        {
            LineInfo czR;
            czR = new LineInfo();
            StationInfo stR;
            stR = new StationInfo();
            czR.p1 = mRTRadiusCenterPoint;
            czR.p2 = mRTOutFinishLeftPoint;
            CalcLineInfo(ref czR);
            stR.station = mRTOutRightCurbRadius;
            stR.offset = 0;
            StationOffsetToPoint(czR, stR, ref cross_li.p1);
            cross_li.p2 = mRTOutFinishLeftPoint;
            // The first point takes the second point's z, so the cross line is level before its
            // line info is computed.
            cross_li.p1.z = cross_li.p2.z;
            CalcLineInfo(ref cross_li);
        }

        /// <summary>
        /// Finds where to draw the approach's street name: the position, the angle, a four-corner
        /// rectangle, and whether the text is flipped. Returns false early, without filling the
        /// geometry outputs, when the name is empty or when the opposite link of a pair should
        /// carry the label instead.
        /// </summary>
        public bool FindNameCoords(ref string approach_name, ref PointInfo text_coord, 
            ref int text_angle_degree, ref PointInfo[] text_rectangle, ref bool is_reverse, double name_rel_station = -1.0)
        {
            bool cur_simple, other_simple;
            int width_cur, height_cur;
            int delta;
            TNode dnd, upnd;
            TLink oapr;
            int op;
            StationInfo stR;
            LineInfo li;

            stR = new StationInfo();

            approach_name = mLinkApproach.mApproachName;
            if (approach_name == string.Empty)
            {
                return false;
            }

            dnd = NetManagerUnitUnit.gNetManager.mNodes[mLinkApproach.mAppDestinNodeId];
            upnd = NetManagerUnitUnit.gNetManager.mNodes[mLinkApproach.mAppSourceNodeId];
            // mReverseApproachId picks the opposite link at the upstream node; ids outside 1 to 9
            // are treated as having no opposite link.
            op = mLinkApproach.mReverseApproachId;
            if (op >= 1 && op <= 9)
            {
                oapr = upnd.mNodeLinks[op];
            }
            else
            {
                oapr = null;
            }

            // With an opposite link, only one of the pair draws the name. A link whose upstream
            // node is an intersection or bend and whose downstream node is not yields to the
            // other. When both nodes are of the same kind, only the link whose destination node id
            // is greater than its source id draws it.
            if (oapr != null)
            {
                cur_simple = dnd.mTCNode.IsIntersectionOrBend();
                other_simple = upnd.mTCNode.IsIntersectionOrBend();
                if (other_simple == true && cur_simple == false)
                {
                    return false;
                }
                if (other_simple == cur_simple && mLinkApproach.mAppDestinNodeId <= mLinkApproach.mAppSourceNodeId)
                {
                    return false;
                }
            }

            // A name_rel_station in −0.5 to 0.5 overrides the approach's stored station, so the
            // default −1.0 falls back to StreetNameRelStation. Either value is shifted by 0.5 into
            // a 0 to 1 position for GetPointLineInfo.
            if (name_rel_station < -0.5 || name_rel_station > 0.5)
            {
                li = GetPointLineInfo(mLinkApproach.StreetNameRelStation() + 0.5);
            }
            else
            {
                li = GetPointLineInfo(name_rel_station + 0.5);
            }

            CalcLineInfo(ref li);
            text_angle_degree = LineAngle(li);
            // The line angle is negated, turned by −90 and wrapped with ModulateToBottom. Any
            // angle strictly between 90 and 270 is then turned back by 180 and marked reversed;
            // for example, a wrapped 200 becomes 20 with is_reverse true.
            text_angle_degree = -text_angle_degree - 90;
            text_angle_degree = ModulateToBottom(text_angle_degree, 360);

            if (text_angle_degree > 90 && text_angle_degree < 270)
            {
                text_angle_degree = text_angle_degree - 180;
                is_reverse = true;
            }
            else
            {
                is_reverse = false;
            }

            // delta is the sideways distance from the line: the left curb width plus the right
            // curb offset of whichever link, this one or the opposite one, lies on the text's
            // side. StreetNameOverLink picks the side. With no opposite link, only the curb width
            // is used there.
            if (!mLinkApproach.StreetNameOverLink())
            {
                if (!is_reverse)
                {
                    if (oapr != null)
                    {
                        delta = -(
                            NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth] +
                            oapr.mLinkExitRightCurbeOffset);
                    }
                    else
                    {
                        delta = -NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth];
                    }
                }
                else
                {
                    delta = -(
                        NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth] +
                        mLinkExitRightCurbeOffset);
                }
            }
            else
            {
                if (is_reverse)
                {
                    if (oapr != null)
                    {
                        delta = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth] +
                                oapr.mLinkExitRightCurbeOffset;
                    }
                    else
                    {
                        delta = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth];
                    }
                }
                else
                {
                    delta = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth] +
                            mLinkExitRightCurbeOffset;
                }
            }

            // text_coord is the point at station 0 of the chosen line, offset by delta, or by
            // −delta when the text is reversed.
            stR.station = 0;
            if (is_reverse)
            {
                stR.offset = -delta;
            }
            else
            {
                stR.offset = delta;
            }
            StationOffsetToPoint(li, stR, ref text_coord);

            // The rectangle is scaled from the left curb width: its height is 1.2 times that
            // width, and its width is 0.55 times it per name character. Example: curb width 100
            // and a 10-character name give height 120 and width 550.
            height_cur = (int) Math.Round(
                Convert.ToDouble(NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[
                    (int) NetTerrainItemsEnums.mLeftCurbsWidth] * 1.2), MidpointRounding.ToEven);
            width_cur = (int) Math.Round(
                Convert.ToDouble(
                    NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mLeftCurbsWidth] *
                    0.55 * approach_name.Length), MidpointRounding.ToEven);
            // Corners are filled in this order: (+w/2, low), (+w/2, high), (−w/2, high), (−w/2,
            // low), where low and high are the text offset minus and plus half the height.
            // text_rectangle needs at least four slots; in the example the stations are ±275.
            stR.station = width_cur / 2;
            stR.offset = stR.offset - height_cur / 2;

            StationOffsetToPoint(li, stR, ref text_rectangle[0]);
            stR.offset = stR.offset + height_cur;
            StationOffsetToPoint(li, stR, ref text_rectangle[1]);
            stR.station = -width_cur / 2;
            StationOffsetToPoint(li, stR, ref text_rectangle[2]);
            stR.offset = stR.offset - height_cur;
            StationOffsetToPoint(li, stR, ref text_rectangle[3]);
            return true;
        }

        /// <summary>
        /// Returns the baseline for this link's volume diagram: a line at a relative position along
        /// the link, shifted sideways. is_reverse reports whether the diagram faces the other way.
        /// </summary>
        public LineInfo FindVolDiagramLineInfo(ref bool is_reverse, double vol_diagram_rel_station = -1)
        {
            // The opposite link is found at the node adjacent across mLinkApproachId, using the
            // reverse approach id; it may be null, and the offset code below handles that.
            TCNode xx_node = ((TNode) mOwnerTObject).mTCNode;
            int xx_adj_node_id = xx_node.GetAdjacentNodeId(mLinkApproachId);
            int xx_rev_app_id = xx_node.GetReverseApproachId(mLinkApproachId);
            TLink xx_rev_link = NetManagerUnitUnit.gNetManager.mNodes[xx_adj_node_id].GetLink(xx_rev_app_id);
            LineInfo li;

            li = new LineInfo();

            // Positions outside 0 to 1, including the default −1, fall back to the approach's
            // mVolDiagramRelStation. The value is mirrored as 1 − position, so 0.2 asks
            // GetPointLineInfo for 0.8.
            if (vol_diagram_rel_station < 0 || vol_diagram_rel_station > 1)
            {
                li = GetPointLineInfo(1 - mLinkApproach.mVolDiagramRelStation);
            }
            else
            {
                li = GetPointLineInfo(1 - vol_diagram_rel_station);
            }

            CalcLineInfo(ref li);
            int xx_angle = LineAngle(li);

            // Here the angle is negated and turned by +90, where FindNameCoords uses −90. The
            // angle itself is not returned, only whether it wraps to strictly between 90 and 270.
            xx_angle = -(xx_angle) + 90;

            xx_angle = ModulateToBottom(xx_angle, 360);

            if (xx_angle > 90 && xx_angle < 270)
            {
                is_reverse = true;
            }
            else
            {
                is_reverse = false;
            }

            int areaoffset;
            int height;

            // height is a quarter of the configured diagram width. With mVolDiagramSwitchPosition
            // set, the line moves to the opposite side, past the reverse link's right curb offset
            // if that link exists. Example: width 400 and a curb offset of 50 give 100 + 50 = 150,
            // or −150 on the switched side.
            height = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int) NetTerrainItemsEnums.mVolDiagramWith] / 4;

            if (mLinkApproach.mVolDiagramSwitchPosition)
            {
                if (xx_rev_link != null)
                {
                    areaoffset = -(height + xx_rev_link.mLinkExitRightCurbeOffset);
                }
                else
                {
                    areaoffset = -height;
                }
            }
            else
            {
                areaoffset = height + mLinkExitRightCurbeOffset;
            }

            OffsetLine(ref li, areaoffset);

            return li;
        }

        /// <summary>
        /// Finds where a lane's exit line meets the start of the downstream curve, and reports that
        /// point's distance from the lane exit and from the lane entry. An out-of-range lane_id
        /// returns at once and leaves every ref argument as it was.
        /// </summary>
        public virtual void GetDestinCurveEntryPoint(int lane_id, bool is_inside,
            ref LineInfo lane_exit_line, ref PointInfo curve_entry_point,
            ref int lane_exit_to_curve_dist, ref int lane_enter_to_curve_dist, bool is_porkchop)
        {
            StationInfo st;
            LineInfo curve_entry_line;

            st = new StationInfo();
            curve_entry_line = new LineInfo();

            if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
            {
                return;
            }

            GetLaneExitLine(lane_id, ref lane_exit_line);

            // The exit line is flattened to the downstream left curb elevation before any
            // projection.
            lane_exit_line.z1 = mLeftCurbAtDownNode.z;
            lane_exit_line.z2 = mLeftCurbAtDownNode.z;
            CalcLineInfo(ref lane_exit_line);
            // is_inside shifts the line by minus half the lane width, toward the negative-offset
            // edge of the lane.
            if (is_inside)
            {
                OffsetLine(ref lane_exit_line, -(mLanes[lane_id].mWidth / 2));
            }

            // With is_porkchop set, the curve starts at the projection of mRTOutStartRightPoint
            // onto the lane line; the offset is dropped so the point stays on that line.
            if (is_porkchop)
            {
                PointToStationOffset(lane_exit_line, mRTOutStartRightPoint, ref st);
                st.offset = 0;
                StationOffsetToPoint(lane_exit_line, st, ref curve_entry_point);
                // Exit-to-curve is how far past the end of the exit line the curve starts, and
                // enter-to-curve adds the rounded input link length. Example: line length 3000 and
                // station 3200 give 200; with input length 3050.4 the enter distance is 3050 + 200
                // = 3250. This branch keeps negative values.
                lane_exit_to_curve_dist = st.station - lane_exit_line.length;
                lane_enter_to_curve_dist =
                    (int) (Math.Round(mInputLinkLength, MidpointRounding.ToEven) + lane_exit_to_curve_dist);
            }
            else
            {
                // Otherwise the curve starts where the lane line crosses the stop line from mStopL
                // to mStopR.
                curve_entry_line.p1 = mStopL;
                curve_entry_line.p2 = mStopR;

                CalcLineInfo(ref curve_entry_line);

                CrossLines(lane_exit_line, curve_entry_line, ref curve_entry_point);
                PointToStationOffset(lane_exit_line, curve_entry_point, ref st);

                lane_exit_to_curve_dist = st.station - lane_exit_line.length;
                lane_enter_to_curve_dist =
                    (int) (Math.Round(mInputLinkLength, MidpointRounding.ToEven) + lane_exit_to_curve_dist);

                // Only the exit distance is clamped at zero, and the enter distance was already
                // computed from the unclamped value. So station 2900 on a 3000 line gives an exit
                // distance of 0 but an enter distance of input length − 100.
                if (lane_exit_to_curve_dist < 0)
                {
                    lane_exit_to_curve_dist = 0;
                }
            }
        }

        /// <summary>
        /// Picks a diagram direction from fixed outline points and overwrites li in both cases.
        /// Downstream runs from point 5 to point 4, or to point 2 when the link has no right
        /// storage lanes; upstream runs from point 2 to point 3.
        /// </summary>
        public virtual void GetDiagramVector(ref LineInfo li, bool bUpstream)
        {
            if (!bUpstream)
            {
                li.p1 = mOutlinePnts[5];
                li.p2 = mOutlinePnts[4];
                if (mRightStorageLanesNum == 0)
                {
                    li.p2 = mOutlinePnts[2];
                }
            }
            else
            {
                li.p1 = mOutlinePnts[2];
                li.p2 = mOutlinePnts[3];
            }

            CalcLineInfo(ref li);
        }

        #region GetLaneEntryLine

        /// <summary>
        /// Fills liB with the straight line from a lane's entry point to its exit point; an
        /// out-of-range lane_id leaves liB as it was passed in.
        /// </summary>
        public virtual void GetLaneEntryLine(int lane_id, ref LineInfo liB)
        {
            if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
            {
                return;
            }

            liB.p1 = mLanes[lane_id].mLaneEntryPoint;
            liB.p2 = mLanes[lane_id].mLaneExitPoint;

            CalcLineInfo(ref liB);
        }

        #endregion
    }
}
