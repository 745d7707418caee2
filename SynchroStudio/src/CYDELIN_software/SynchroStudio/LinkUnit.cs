/*
 * Computes per-fleet origin-destination volumes for one link and builds the link's drawn and
 * animated geometry. CalcVolFlows first spreads each origin's volume over the exit directions by
 * weight. It then alternately rescales direction totals and origin totals until both match their
 * targets. The drawing methods share the same path: lane exit and stop lines give station and
 * offset frames, and points are placed in those frames before being added to a scene on numbered
 * layers. The pedestrian methods turn remaining life and walk duration into a distance along a
 * two-point crossing line and a sprite frame. EnterTraffic releases the first vehicle waiting in
 * each of two queues.
 */
using System;

namespace LinkUnit
{
    public partial class TLink : SimVehLinkedListUnit.TVehSortedList, System.IDisposable
    {
        private delegate void DrawLaneArrow_addArrow(linecalc6.PointInfo[] ptArray);

        private delegate void DrawLaneArrow_addArrowMirror(linecalc6.PointInfo[] ptArray);

        /// <summary>
        /// Fills mVolDestOD[fl, direction, origin] and mVolTotOD[fl, origin] for origins 1..9. It
        /// does nothing, and leaves mUseOD unchanged, when FindNextIntersection returns node 0 or
        /// that node is not a TCIntersection.
        /// </summary>
        private void CalcVolFlows(CommonEnumerations.eFleet fl, StatsUnit.TInterval itvl)
        {
            int[] VolAdj = new int[10];
            int orgAppr = 0;
            // FindNextIntersection returns the node id and also sets orgAppr, which is the
            // approach used below to find the turn direction from each adjacent approach.
            int i = mLinkApproach.mApproachNode.FindNextIntersection(mLinkApproachId, ref orgAppr, true);

            if (i == 0) return;

            SynchroStudio.Models.V12.Core.TCNode intersection = NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().NetNode(i);

            if (!(intersection is SynchroStudio.Models.V12.Core.TCIntersection)) return;

            int vol, exitVol;

            mUseOD = true;

            // get volumes from adjacent approaches

            for (int adjApprIdx = 1; adjApprIdx <= 9; adjApprIdx++)
            {
                if (adjApprIdx == 5)
                {
                    VolAdj[adjApprIdx] = mVolAdd[(int)fl];
                }
                else
                {
                    VolAdj[adjApprIdx] = 0;

                    if (intersection.GetAdjacentNodeId(adjApprIdx) != 0)
                    {
                        GrapHelpUnit.DirectionEnum adjDir = intersection.mApproachs[adjApprIdx].FindDirectionToApproach(orgAppr);

                        if (adjDir != GrapHelpUnit.DirectionEnum.DR_NONE)
                        {
                            VolAdj[adjApprIdx] = LinkUnitUnit.GetDoctoredVol(intersection.GetLG(adjApprIdx, adjDir), fl,
                                                                             ref itvl);
                        }
                    }
                }
            }

            // Used only as a divisor, so zero becomes 1. This keeps MulDiv from dividing by zero.
            int totalVol = mVolTot[(int)fl];
            if (totalVol == 0)
            {
                totalVol = 1;
            }

            // calc first cut at OD matrix

            for (int vehOrgIdx = 1; vehOrgIdx <= 9; vehOrgIdx++)
            {
                vol = VolAdj[vehOrgIdx];

                for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN;
                     direction <= GrapHelpUnit.DirectionEnum.LN_LTR_THRU;
                     direction++)
                {
                    exitVol = mVolDest[(int)fl, (int)direction];

                    int weight;
                    // Directions past LN_RIGHT2 take the approach's sink weight for this origin.
                    // Lane-group directions take the lane group's weight, or 0 when the lane group
                    // is null, so that cell starts at 0.
                    if (direction > GrapHelpUnit.DirectionEnum.LN_RIGHT2)
                    {
                        weight = mLinkApproach.approachScenario.sinkWtFact[vehOrgIdx];
                    }
                    else
                    {
                        if (mLinkApproach.lngrps[(int)direction] == null)
                        {
                            weight = 0;
                        }
                        else
                        {
                            weight = mLinkApproach.lngrps[(int)direction].laneGroupScenario.wtFact[vehOrgIdx];
                        }
                    }

                    mVolDestOD[(int)fl, (int)direction, vehOrgIdx] = AdditionalClasses.DelphiFunctions.MulDiv(weight * exitVol, vol, totalVol * 100);
                }
            }

            // attempt to fit OD matrix to specified volumes

            for (int x = 1; x <= 5; x++)
            {
                int error = 0;

                // Ensure the volume of vehicles exiting the link at each lane

                // group, n, is equal to the volume of vehicles arriving at that lane group from the link.

                for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN; direction <= GrapHelpUnit.DirectionEnum.LN_LTR_THRU; direction++)
                {
                    int x2;
                    x2 = 0;

                    int exitVolTarget = mVolDest[(int)fl, (int)direction];

                    // Directions with a zero target are never rescaled and keep their first-cut
                    // values.
                    if (exitVolTarget != 0)
                    {
                        for (int n = 1; n <= 9; n++)
                        {
                            x2 = x2 + mVolDestOD[(int)fl, (int)direction, n];
                        }

                        error = Math.Max(error, Math.Abs(exitVolTarget - x2));

                        // Example: target 300 and row sum 250 differ by 50, so each cell in the
                        // row is multiplied by 300/250. A zero sum becomes 1 to avoid division by
                        // zero, so an all-zero row stays zero.
                        if (Math.Abs(exitVolTarget - x2) > 2)
                        {
                            if (x2 == 0)
                            {
                                x2 = 1;
                            }

                            for (int n = 1; n <= 9; n++)
                            {
                                mVolDestOD[(int)fl, (int)direction, n] = AdditionalClasses.DelphiFunctions.MulDiv(mVolDestOD[(int)fl, (int)direction, n], exitVolTarget, x2);
                            }
                        }
                    }
                }

                // This check comes right after the row step, so the loop can exit before the
                // column step runs.
                if (error <= 2)
                {
                    break;
                }

                // Resetting here means the column check only sees column errors and ignores the
                // row errors just measured.
                error = 0;

                // Ensure the total volume of vehicles arriving from vehicle origin, n, is equal to

                // the specified or adjacent volume.

                for (int vehOrgIdx = 1; vehOrgIdx <= 9; vehOrgIdx++)
                {
                    int numVehOrgIndex;

                    numVehOrgIndex = 0;

                    vol = VolAdj[vehOrgIdx];
                    // Origins with zero volume are skipped, so their column is not rescaled toward
                    // zero.
                    if (vol != 0)
                    {
                        for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN; direction <= GrapHelpUnit.DirectionEnum.LN_LTR_THRU; direction++)
                        {
                            numVehOrgIndex = numVehOrgIndex + mVolDestOD[(int)fl, (int)direction, vehOrgIdx];
                        }

                        error = Math.Max(error, Math.Abs(vol - numVehOrgIndex));

                        if (Math.Abs(vol - numVehOrgIndex) > 2)
                        {
                            if (numVehOrgIndex == 0)
                            {
                                numVehOrgIndex = 1;
                            }

                            for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN; direction <= GrapHelpUnit.DirectionEnum.LN_LTR_THRU; direction++)
                            {
                                mVolDestOD[(int)fl, (int)direction, vehOrgIdx] = AdditionalClasses.DelphiFunctions.MulDiv(mVolDestOD[(int)fl, (int)direction, vehOrgIdx], vol, numVehOrgIndex);
                            }
                        }
                    }
                }

                if (error <= 2)
                {
                    break;
                }
            }

            // Stores each nonzero origin's fitted column sum as its total. Origins with zero
            // volume keep whatever mVolTotOD held before.
            for (int j1 = 1; j1 <= 9; j1++)
            {
                vol = VolAdj[j1];

                if (vol != 0)
                {
                    int num4 = 0;

                    for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN; direction <= GrapHelpUnit.DirectionEnum.LN_LTR_THRU; direction++)
                    {
                        num4 = num4 + mVolDestOD[(int)fl, (int)direction, j1];
                    }

                    mVolTotOD[(int)fl, j1] = num4;
                }
            }

            // When the link's own added volume is below 10, origin 5's column is overwritten with
            // the full destination volumes and its total with mVolTot. This discards the fitted
            // values for that column.
            if (VolAdj[5] < 10)
            {
                for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN;
                     direction <= GrapHelpUnit.DirectionEnum.LN_LTR_THRU;
                     direction++)
                {
                    mVolDestOD[(int)fl, (int)direction, 5] = mVolDest[(int)fl, (int)direction];
                }

                mVolTotOD[(int)fl, 5] = mVolTot[(int)fl];
            }
        }

        /// <summary>
        /// Draws one icon per allowed movement of lane lane_id near the lane's exit. Out-of-range
        /// lane ids draw nothing.
        /// </summary>
        private void DrawLaneArrow(int lane_id, DXFUnit.SIM_ListItem lay, DXFUnit.SIM_Scene img)
        {
            int SbUpExt = 0;
            int station = 0;
            
            const double arrowOffsetAdjustment = 12;

            linecalc6.PointInfo arrowPoint = new linecalc6.PointInfo();
            linecalc6.PointInfo arrowPointH = new linecalc6.PointInfo();
            linecalc6.LineInfo liA = new linecalc6.LineInfo();
            linecalc6.StationInfo si = new linecalc6.StationInfo();

            // Valid lane ids are 0 to mLinkLanesNumberAtExit - 1.
            if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
            {
                return;
            }

            bool isPorkchop = false;

            // The last mRTIslandLanesNumber exit lanes count as porkchop lanes. Example: 4 exit
            // lanes with 1 island lane makes lane 3 a porkchop lane, which positions its arrow
            // from the island start point instead of the stop line.
            if (lane_id >= mLinkLanesNumberAtExit - mRTIslandLanesNumber)
            {
                isPorkchop = true;
            }

            GetArrowPosition(lane_id, false, ref liA, ref arrowPoint, ref SbUpExt, ref station, isPorkchop);

            for (GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_U_TURN; direction <= GrapHelpUnit.DirectionEnum.LN_RIGHT2; direction++)
            {
                if (mLanes[lane_id].mLaneDirectionsSet.Contains(direction))
                {
                    // A U-turn icon is skipped when the same lane also allows a left turn.
                    if (direction != GrapHelpUnit.DirectionEnum.LN_U_TURN || !mLanes[lane_id].mLaneDirectionsSet.Contains(GrapHelpUnit.DirectionEnum.LN_LEFT))
                    {
                        // Icon tables are indexed from 0 while the directions used here start at
                        // LN_U_TURN, hence the minus 1.
                        int iconIndex = (int)direction - 1;

                        System.Windows.Media.PathGeometry iconPath = GrapHelpUnit.GrapHelpUnitUnit.MapLaneIcons[iconIndex].Clone();

                        int angle = linecalc6.linecalc6Unit.LineAngle(liA);

                        // Only the station of arrowPoint is kept. The offset is replaced below so
                        // each icon sits at its own lateral and longitudinal shift from the exit
                        // line.
                        linecalc6.linecalc6Unit.PointToStationOffset(liA, arrowPoint, ref si);

                        // Offset grows with lane width plus the icon's X combine offset, scaled by
                        // arrowOffsetAdjustment. The minus sign puts it on the negative-offset
                        // side of liA.
                        si.offset = -(int)((mLanes[lane_id].mWidth / 120 + 0.5 + GrapHelpUnit.GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[iconIndex]) * arrowOffsetAdjustment);
                        si.station = si.station + (int)((-mLanes[lane_id].mWidth / 1.5) + GrapHelpUnit.GrapHelpUnitUnit.MapLaneIconCombineOffsetsY[iconIndex] * arrowOffsetAdjustment);
                        linecalc6.linecalc6Unit.StationOffsetToPoint(liA, si, ref arrowPointH);

                        // The same arrowOffsetAdjustment value is passed as the scale and the line
                        // angle as the rotation, so each icon turns with the lane.
                        img.AddPath(lay, -2, iconPath, arrowOffsetAdjustment, angle, arrowPointH);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the street label for this link when FindNameCoords finds a place for it. It
        /// returns without drawing anything otherwise.
        /// </summary>
        private void DrawStreetName(DXFUnit.SIM_Scene img)
        {
            string s = string.Empty;
            linecalc6.PointInfo ptOffset;
            int width = 0;
            linecalc6.PointInfo[] amt = new linecalc6.PointInfo[4];
            int fill;
            bool bLeft = false;

            ptOffset = new linecalc6.PointInfo();

            // FindNameCoords fills the text, anchor point, width, the 4-corner backing polygon and
            // the side flag.
            if (!FindNameCoords(ref s, ref ptOffset, ref width, ref amt, ref bLeft, -1d))
                return;

            // The backing polygon goes on layer 0 only when terrain item 0 is visible. The text is
            // drawn either way.
            if (true == NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[0])
                img.AddBackgroundPolygon(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[0], -2, amt, 4);

            fill = 33;

            img.AddText(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[6], NetManagerUnit.NetManagerUnitUnit.gNetManager.mStreetNameTextStyle, -2, ptOffset, width, s,
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[6], fill, System.Windows.Media.Colors.Transparent);
        }

        /// <summary>
        /// Only the first vehicle of each waiting list tries to enter on each call, the mid list
        /// before the top list.
        /// </summary>
        private void EnterTraffic()
        {
            const bool FORCE_ENTRY = true;

            VehicleUnit.TVehicle vehicle = mWaitingMidVehicles.FirstSortedVeh();
            // if any vehicle in this list is blocked, push ALL vehicles (including me) forward.
            if (vehicle != null)
            {
                // Entry is forced only when the list holds more than one vehicle. A single waiting
                // vehicle enters without forcing.
                if (mWaitingMidVehicles.SortedListSize() > 1)
                {
                    vehicle.TryToEnter(FORCE_ENTRY);
                }
                else
                {
                    vehicle.TryToEnter(false);
                }
            }

            vehicle = mWaitingTopVehicles.FirstSortedVeh();
            if (vehicle != null)
            {
                if (mWaitingTopVehicles.SortedListSize() > 1)
                {
                    vehicle.TryToEnter(FORCE_ENTRY);
                }
                else
                {
                    vehicle.TryToEnter(false);
                }
            }
        }

        /// <summary>
        /// Returns through refs the lane exit line liA, the base point of the arrow on it, how far
        /// that point lies beyond the line's end (sbUpExt), and the matching station along the
        /// input link. Out-of-range lanes return with the refs untouched.
        /// </summary>
        private void GetArrowPosition(int lane_id, bool bInside, ref linecalc6.LineInfo liA, ref linecalc6.PointInfo bezPt, ref int sbUpExt, ref int station, bool is_porkchop)
        {
            linecalc6.StationInfo siE = new linecalc6.StationInfo();

            linecalc6.LineInfo liE = new linecalc6.LineInfo();

            if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
            {
                return;
            }

            GetLaneExitLine(lane_id, ref liA);

            linecalc6.linecalc6Unit.CalcLineInfo(ref liA);

            // With bInside the line is shifted by minus half the lane width.
            if (true == bInside)
            {
                linecalc6.linecalc6Unit.OffsetLine(ref liA, -(mLanes[lane_id].mWidth / 2));
            }

            // Porkchop lanes project the island's start-right point onto the lane line. Zero
            // offset then puts bezPt on the line itself.
            if (is_porkchop == true)
            {
                linecalc6.linecalc6Unit.PointToStationOffset(liA, mRTOutStartRightPoint, ref siE);

                siE.offset = 0;

                linecalc6.linecalc6Unit.StationOffsetToPoint(liA, siE, ref bezPt);

                // sbUpExt is negative when the point lies before the line's end. In this branch it
                // is not clamped.
                sbUpExt = siE.station - liA.length;

                station = (int)(Math.Round(mInputLinkLength, MidpointRounding.ToEven) + sbUpExt);
            }
            else
            {
                liE.p1 = mStopL;
                liE.p2 = mStopR;

                linecalc6.linecalc6Unit.CalcLineInfo(ref liE);

                // Regular lanes take the point where the lane line crosses the stop line mStopL to
                // mStopR.
                linecalc6.linecalc6Unit.CrossLines(liA, liE, ref bezPt);
                linecalc6.linecalc6Unit.PointToStationOffset(liA, bezPt, ref siE);

                sbUpExt = siE.station - liA.length;
                // station is computed before the clamp, so it keeps a negative sbUpExt. Example:
                // link length 500 and a crossing at station 480 of a 500-long line gives sbUpExt
                // -20 and station 480, after which sbUpExt becomes 0.
                station = (int)(Math.Round(mInputLinkLength, MidpointRounding.ToEven) + sbUpExt);

                if (sbUpExt < 0)
                {
                    sbUpExt = 0;
                }
            }
        }

        /// <summary>
        /// Places one pedestrian of type n walking in direction j as a short two-point segment on
        /// the crossing line and picks its sprite frame.
        /// </summary>
        private void GetPedPosn(GrapHelpUnit.SIM_PedestrianType n, GrapHelpUnit.SIM_PedestrianDirection j, int interplt, ref SimVehShapesUnit.TPedInfo pi)
        {
            linecalc6.LineInfo li;

            LineCalcFloatUnit.StationInfoF _station;

            double num;

            li = new linecalc6.LineInfo();
            _station = new LineCalcFloatUnit.StationInfoF();

            num = 0.0;

            li.p1 = mPedestrianPnts[0];
            li.p2 = mPedestrianPnts[1];

            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            // Distance walked is (remainLife*20 + (100 - interplt)) * pathLength / (20 *
            // walkDuration). Example: remainLife 3, interplt 40, path 600, walk 10 gives
            // (60+60)*600/200 = 360. The result is clamped to 0..pathLength.
            num = (double)((mPedestrianRemainLife[(int)n, (int)j] * 20 + (100 - interplt)) * mPedestrianPathLength) / (double)(20 * mPedestrianWalkDuration);

            if (num < 0)
            {
                num = 0;
            }

            if (num > mPedestrianPathLength)
            {
                num =  mPedestrianPathLength;
            }

            // SIM_SERVNTH_AVE_CROSS walkers are measured back from the far end on the positive
            // offset side. The others are measured from the start on the negative side. In both
            // cases the second point lies 3*gPedOffset further in the walking direction.
            if (j == GrapHelpUnit.SIM_PedestrianDirection.SIM_SERVNTH_AVE_CROSS)
            {
                _station.station = mPedestrianPathLength - num;
                _station.offset = CommonConstants.CommonConstantsUnit.gPedOffset;
                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pi.pts[0]);
                _station.station = _station.station + CommonConstants.CommonConstantsUnit.gPedOffset * 3;
                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pi.pts[1]);
            }
            else
            {
                _station.station = num;
                _station.offset = -CommonConstants.CommonConstantsUnit.gPedOffset;
                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pi.pts[0]);
                _station.station = _station.station - CommonConstants.CommonConstantsUnit.gPedOffset * 3;
                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pi.pts[1]);
            }

            // Frame cycles 0..5 from the rounded station of the second point, one step per 30
            // units when metric or per 10 otherwise. Example: station 95, not metric, gives 95/10
            // = 9 and 9 % 6 = 3.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().mIsMetric == true)
            {
                pi.frame = (short)(Math.Abs((int)Math.Round(_station.station, MidpointRounding.ToEven) / 30) % 6);
            }
            else
            {
                pi.frame = (short)(Math.Abs((int)Math.Round(_station.station, MidpointRounding.ToEven) / 10) % 6);
            }
        }

        /// <summary>
        /// Like GetPedPosn but for a whole time slice. pts[0] is the position with a full 100
        /// interpolation step still ahead, pts[1] the position at the slice end, and speed is set
        /// to gPedSpeed or 0.
        /// </summary>
        private void GetPedSlicePosnSpeed(GrapHelpUnit.SIM_PedestrianType n, GrapHelpUnit.SIM_PedestrianDirection j, ref SimVehShapesUnit.TPedInfo pedi)
        {
            linecalc6.LineInfo li;
            LineCalcFloatUnit.StationInfoF _station;
            double num;
            double num2;

            li = new linecalc6.LineInfo();
            _station = new LineCalcFloatUnit.StationInfoF();
            
            num = 0.0;
            num2 = 0.0;

            pedi.speed = (short)Math.Round(Convert.ToDouble(CommonConstants.CommonConstantsUnit.gPedSpeed), MidpointRounding.ToEven);

            li.p1 = mPedestrianPnts[0];
            li.p2 = mPedestrianPnts[1];

            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            // Example: remainLife 3, path 600, walk 10 gives num = (60+100)*600/200 = 480 and num2
            // = 60*600/200 = 180. Both are clamped separately to 0..pathLength.
            num = (double)((mPedestrianRemainLife[(int)n, (int)j] * 20 + 100) * mPedestrianPathLength) / (double)(20 * mPedestrianWalkDuration);
            num2 = (double)(mPedestrianRemainLife[(int)n, (int)j] * 20 * mPedestrianPathLength) / (double)(20 * mPedestrianWalkDuration);

            if (num < 0)
            {
                num = 0.0;
            }

            if (num2 < 0)
            {
                num2 = 0.0;
            }

            if (num > mPedestrianPathLength)
            {
                num = mPedestrianPathLength;
            }

            if (num2 > mPedestrianPathLength)
            {
                num2 = mPedestrianPathLength;
            }

            if (j == GrapHelpUnit.SIM_PedestrianDirection.SIM_SERVNTH_AVE_CROSS)
            {
                _station.offset = CommonConstants.CommonConstantsUnit.gPedOffset;
                _station.station = mPedestrianPathLength - num;
                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pedi.pts[0]);

                // Ready pedestrians, or those whose two clamped positions match (for example both
                // at the path end), get speed 0. Their second point is placed 3*gPedOffset away so
                // they still draw as a segment.
                if (n == GrapHelpUnit.SIM_PedestrianType.SIM_READY_PED || num == num2)
                {
                    pedi.speed = 0;
                    _station.station = _station.station + CommonConstants.CommonConstantsUnit.gPedOffset * 3;
                }
                else
                {
                    _station.station = mPedestrianPathLength - num2;
                }

                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pedi.pts[1]);
            }
            else
            {
                _station.offset = -CommonConstants.CommonConstantsUnit.gPedOffset;
                _station.station = num;
                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pedi.pts[0]);

                if (n == GrapHelpUnit.SIM_PedestrianType.SIM_READY_PED || num == num2)
                {
                    pedi.speed = 0;
                    _station.station = _station.station - CommonConstants.CommonConstantsUnit.gPedOffset * 3;
                }
                else
                {
                    _station.station = num2;
                }

                LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(li, _station, ref pedi.pts[1]);
            }

            // Frame uses the station of pts[1], which is the last station set above.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().mIsMetric == true)
            {
                pedi.frame = (short)(Math.Abs((int)Math.Round(_station.station, MidpointRounding.ToEven) / 30) % 6);
            }
            else
            {
                pedi.frame = (short)(Math.Abs((int)Math.Round(_station.station, MidpointRounding.ToEven) / 10) % 6);
            }
        }

        /// <summary>
        /// Draws the approach's volume diagram only when the approach implements
        /// IVolumeDiagramContainer.
        /// </summary>
        private void MakeDiagram(DXFUnit.SIM_Scene scene)
        {
            linecalc6.LineInfo li;
            bool bLeft = false;

            if (!(mLinkApproach is VolDiagramUnit.IVolumeDiagramContainer))
                return;

            VolDiagramUnit.TVolDiagram volDiagram = ((VolDiagramUnit.IVolumeDiagramContainer)(mLinkApproach)).GetVolDiagram();

            li = new linecalc6.LineInfo();
            li = FindVolDiagramLineInfo(ref bLeft, -1d);

            // The line returned by FindVolDiagramLineInfo is recalculated before use, so its
            // derived fields match its endpoints.
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);

            volDiagram.SetVolDiagramPosition(li, bLeft, mLinkApproach.mVolDiagramSwitchPosition);

            // With an outgoing right-turn island, the diagram is set back by -(mDownRTIToNodeDist
            // - mLinkExitToNode).
            if (mBuiltOutgoingRTIsland)
            {
                volDiagram.mVolDiagramSetBackDr = -(mDownRTIToNodeDist - mLinkExitToNode);
            }

            volDiagram.DrawVolDiagram(scene, NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[14],
                                      NetManagerUnit.NetManagerUnitUnit.gNetManager.mDiagramTextStyle,
                                      NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[0],
                                      NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[0]);
        }

        /// <summary>
        /// Fills a quadrilateral from the left edge of lane ln1 (fraction 0.0) to the right edge of
        /// lane ln2 (fraction 1.0), between dist and dist + leng measured back from the link end.
        /// Example: length 1000, dist 100, leng 50 spans stations 900 to 850.
        /// </summary>
        private void MakeHotSpotShape(DXFUnit.SIM_Scene img, int ln1, int ln2, int dist, int leng, System.Windows.Media.Color clr)
        {
            linecalc6.PointInfo[] ltm = new linecalc6.PointInfo[4];

            GetLinkLanePoint(ln1, mInputLinkLength - dist, 0.0, ref ltm[0]);
            GetLinkLanePoint(ln1, mInputLinkLength - dist - leng, 0.0, ref ltm[1]);
            GetLinkLanePoint(ln2, mInputLinkLength - dist - leng, 1.0, ref ltm[2]);
            GetLinkLanePoint(ln2, mInputLinkLength - dist, 1.0, ref ltm[3]);

            img.AddPolygon(null, AdditionalClasses.DelphiFunctions.ColorToInt(clr), ltm, 4);
        }

        /// <summary>
        /// Places lane lane_id using the running offset off and then advances off by the lane
        /// width. Callers must visit lanes in order with off starting at the link edge. Example:
        /// widths 120 and 120 starting at 0 give centers 60 and 180 and leave off at 240.
        /// </summary>
        private void MakeLane(int lane_id, ref int off)
        {
            linecalc6.LineInfo liOff = new linecalc6.LineInfo();

            // An invalid lane returns without advancing off, so later lanes are not shifted.
            if (lane_id < 0 || lane_id >= mLinkLanesNumberAtExit)
            {
                return;
            }

            mLanes[lane_id].mLaneLength = mLinkLength;

            mLanes[lane_id].mOffset = off + mLanes[lane_id].mWidth / 2;

            GetLinkEntryLine(ref liOff);

            linecalc6.linecalc6Unit.OffsetLine(ref liOff, mLanes[lane_id].mOffset);

            // The entry point is the start of the shifted entry line and the exit point is the end
            // of the shifted exit line.
            mLanes[lane_id].mLaneEntryPoint = liOff.p1;

            GetLinkExitLine(ref liOff);

            linecalc6.linecalc6Unit.OffsetLine(ref liOff, mLanes[lane_id].mOffset);

            mLanes[lane_id].mLaneExitPoint = liOff.p2;

            off = off + mLanes[lane_id].mWidth;
        }

        /// <summary>
        /// Triangulates the raised right-turn island surface and, for some channel types, its stop
        /// bar. Nothing is drawn without a built island or when the start and end angles are equal.
        /// </summary>
        private void MakeRTIslandSurface(DXFUnit.SIM_Scene img)
        {
            linecalc6.StationInfo _station;
            linecalc6.LineInfo lnStopRight;
            int j;
            int num;
            double t;
            double num6;
            double num7, num8, num9;
            linecalc6.PointInfo[] ptInner = new linecalc6.PointInfo[37];
            linecalc6.PointInfo[] ptOuter = new linecalc6.PointInfo[37];
            linecalc6.PointInfo[] ptInnerStartTop = new linecalc6.PointInfo[2 * 9 + 1];
            int l3;
            linecalc6.PointInfo[] ptOuterStartTop = new linecalc6.PointInfo[2 * 9 + 1];
            int l4;
            linecalc6.PointInfo[] vertex = new linecalc6.PointInfo[3];

            linecalc6.PointInfo[] t1 = new linecalc6.PointInfo[4];

            _station = new linecalc6.StationInfo();

            lnStopRight = new linecalc6.LineInfo();

            j = 0;

            num = 0;

            if (mBuiltOutgoingRTIsland == false)
            {
                return;
            }

            if (mPorkchopStartAngle == mPorkchopEndAngle)
            {
                return;
            }

            num7 = mRTOutRightCurbRadius;
            
            num9 = mRTOutLeftCurbRadius;

            t = 0.0;

            int inLink = ((NodeSTUnit.TNode)mOwnerTObject).mTCNode.mNodeId;

            int typ = ((NodeSTUnit.TNode)mOwnerTObject).mTCNode.GetIntType(((NodeSTUnit.TNode)mOwnerTObject).mTCNode);

            int outLink = mLinkApproachId;

            // Walks the middle arc in steps of 0.1745 radians (10 degrees) around
            // mRTRadiusCenterPoint. ptInner uses the left curb radius and ptOuter the right curb
            // radius. x comes from Sin and y from Cos, and z rises linearly by mPorkchopZcoef per
            // radian.
            while (t < mPorkchopAngleStretch)
            {
                num6 = mPorkchopMiddleStartAngle + t;
                ptInner[j].x = (int)Math.Round(Convert.ToDouble(Math.Sin(num6) * num9), MidpointRounding.ToEven) + mRTRadiusCenterPoint.x;
                ptInner[j].y = (int)Math.Round(Convert.ToDouble(Math.Cos(num6) * num9), MidpointRounding.ToEven) + mRTRadiusCenterPoint.y;
                ptInner[j].z = mPorkchopStartZ + (int)Math.Round(Convert.ToDouble(mPorkchopZcoef * t), MidpointRounding.ToEven);
                ptOuter[j].x = (int)Math.Round(Convert.ToDouble(Math.Sin(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.x;
                ptOuter[j].y = (int)Math.Round(Convert.ToDouble(Math.Cos(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.y;
                ptOuter[j].z = ptInner[j].z;
                j++;
                t += 0.17453292519943295;
            }

            // The arc's first and last inner points are snapped to the island's start-left and
            // finish-left points. The last outer point is computed at the exact end angle, so the
            // arc closes on the real corners.
            ptInner[0] = mRTOutStartLeftPoint;
            num6 = mPorkchopMiddleStartAngle + mPorkchopAngleStretch;
            ptInner[j] = mRTOutFinishLeftPoint;
            ptOuter[j].x = (int)Math.Round(Convert.ToDouble(Math.Sin(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.x;
            ptOuter[j].y = (int)Math.Round(Convert.ToDouble(Math.Cos(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.y;
            ptOuter[j].z = ptInner[j].z;
            l4 = j;
            ptInnerStartTop[0] = mRTOutStartRightPoint;

            // Start cap: outer-radius points from mPorkchopStartAngle up to the middle arc. z is
            // interpolated from the start-right point's z to ptOuter[0].z, with slope 0 when the
            // angles match so nothing divides by zero.
            if (this.mPorkchopMiddleStartAngle == this.mPorkchopStartAngle)
            {
                num8 = 0.0;
            }
            else
            {
                num8 = (ptOuter[0].z - mRTOutStartRightPoint.z) / (mPorkchopMiddleStartAngle - mPorkchopStartAngle);
            }
            
            j = 1;
            num6 = mPorkchopStartAngle + 0.17453292519943295;
            while (num6 < mPorkchopMiddleStartAngle)
            {
                ptInnerStartTop[j].x = (int)Math.Round(Convert.ToDouble(Math.Sin(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.x;
                ptInnerStartTop[j].y = (int)Math.Round(Convert.ToDouble(Math.Cos(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.y;
                ptInnerStartTop[j].z = (int)Math.Round(Convert.ToDouble(mRTOutStartRightPoint.z + (num8 * (num6 - mPorkchopStartAngle))), MidpointRounding.ToEven);
                j++;
                num6 += 0.17453292519943295;
            }

            ptInnerStartTop[j] = ptOuter[0];
            l3 = j;
            ptOuterStartTop[0] = ptOuter[l4];

            // num9 is reused here as the angle left after the middle arc. Below 0.00001 it counts
            // as zero and the z slope is 0.
            num9 = (mPorkchopEndAngle - mPorkchopMiddleStartAngle) - mPorkchopAngleStretch;

            if (Math.Abs(num9) < 0.00001)
            {
                num8 = 0.0;
            }
            else
            {
                num8 = (mRTOutFinishRightPoint.z - ptOuter[l4].z) / num9;
            }
            
            // End cap: outer-radius points from the middle arc's end to mPorkchopEndAngle, ending
            // exactly on mRTOutFinishRightPoint. num holds the last index.
            j = 1;
            num6 = (mPorkchopMiddleStartAngle + mPorkchopAngleStretch) + 0.17453292519943295;
            while (num6 < mPorkchopEndAngle)
            {
                ptOuterStartTop[j].x = (int)Math.Round(Convert.ToDouble(Math.Sin(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.x;
                ptOuterStartTop[j].y = (int)Math.Round(Convert.ToDouble(Math.Cos(num6) * num7), MidpointRounding.ToEven) + mRTRadiusCenterPoint.y;
                ptOuterStartTop[j].z = (int)Math.Round(Convert.ToDouble((ptOuter[l4].z + (num8 * 
                (num6 - mPorkchopMiddleStartAngle - mPorkchopAngleStretch)))), MidpointRounding.ToEven);
                j++;
                
                num6 += 0.17453292519943295;
            }
            ptOuterStartTop[j] = mRTOutFinishRightPoint;
            num = j;

            j = 0;
            
            // Start cap is drawn as a fan of triangles around the first inner point.
            while (j <= (l3 - 1))
            {
                vertex[0] = ptInnerStartTop[j];
                vertex[1] = ptInnerStartTop[j + 1];
                vertex[2] = ptInner[0];
                img.AddPolygon(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[1], -2, vertex, 3);
                j++;
            }
            
            j = 1;
            // Each middle step adds two triangles joining the inner and outer arcs on layer 1,
            // plus a triangle from mRTOutRoadJuncturePoint to the inner edge on layer 11.
            while (j <= l4)
            {
                vertex[0] = ptInner[j];
                vertex[1] = ptOuter[j - 1];
                vertex[2] = ptOuter[j];
                img.AddPolygon(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[1], -2, vertex, 3);
                vertex[0] = ptInner[j];
                vertex[1] = ptInner[j - 1];
                vertex[2] = ptOuter[j - 1];
                img.AddPolygon(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[1], -2, vertex, 3);
                vertex[0] = mRTOutRoadJuncturePoint;
                vertex[1] = ptInner[j];
                vertex[2] = ptInner[j - 1];
                img.AddPolygon(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[11], -2, vertex, 3);
                j++;
            }
            
            j = 0;
            // End cap is drawn as a fan around the last inner point.
            while (j <= (num - 1))
            {
                vertex[0] = ptOuterStartTop[j];
                vertex[1] = ptOuterStartTop[j + 1];
                vertex[2] = ptInner[l4];
                img.AddPolygon(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[1], -2, vertex, 3);
                j++;
            }
            
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[5] == true)
            {
                // Stop bar only for channel types 1, 3 and 4, and only when terrain item 5 is
                // visible.
                switch (mLinkApproach.mRightChannelType)
                {
                    case 1:
                    case 3:
                    case 4:
                        t1[0] = mRTOutFinishLeftPoint;
                        t1[1] = ptOuter[l4];
                        lnStopRight.p1 = ptOuter[l4];
                        // The bar's reference line runs from the last outer point back to the
                        // previous one. With a single step it runs back to the start-right point
                        // instead.
                        if (l4 > 0)
                        {
                            lnStopRight.p2 = ptOuter[l4 - 1];
                        }
                        else
                        {
                            lnStopRight.p2 = mRTOutStartRightPoint;
                        }
                        
                        linecalc6.linecalc6Unit.CalcLineInfo(ref lnStopRight);
                        // The projection keeps the finish-left point's offset. The station is then
                        // set to the bar size, so t1[3] sits at that offset and t1[2] on the line
                        // at the same station.
                        linecalc6.linecalc6Unit.PointToStationOffset(lnStopRight, t1[0], ref _station);
                        _station.station = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[5];
                        linecalc6.linecalc6Unit.StationOffsetToPoint(lnStopRight, _station, ref t1[3]);
                        _station.offset = 0;
                        linecalc6.linecalc6Unit.StationOffsetToPoint(lnStopRight, _station, ref t1[2]);
                        // Each corner is raised by 1 so the bar sits above the island surface.
                        t1[0].z = t1[0].z + 1;
                        t1[1].z = t1[1].z + 1;
                        t1[2].z = t1[2].z + 1;
                        t1[3].z = t1[3].z + 1;
                        // The slice call receives the owning node's id, this approach id and the
                        // intersection type.
                        SimTrianglesUnit.SimTrianglesUnitUnit.SlicePolygon(t1, 4, img, NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[5], inLink, outLink, typ, "RTI Stopbar Points", -2);
                        break;
                    default:
                        break;               
                }
            }
        }

        /// <summary>
        /// Outlines a detector along li as a closed 4-point polyline on layer 10. Its half-width is
        /// wid*0.17 rounded, and it runs from station 0 to li.length. Example: wid 120 gives
        /// offsets of plus and minus 20.
        /// </summary>
        private void PaintDetector(DXFUnit.SIM_Scene img, int wid, linecalc6.LineInfo li)
        {
            linecalc6.StationInfo _station;
            linecalc6.PointInfo[] t;

            _station = new linecalc6.StationInfo();
            t = new linecalc6.PointInfo[4];


            _station.station = 0;
            _station.offset = (int)Math.Round(Convert.ToDouble(wid * 0.17), MidpointRounding.ToEven);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, _station, ref t[0]);
            _station.offset = (int)-Math.Round(Convert.ToDouble(wid * 0.17), MidpointRounding.ToEven);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, _station, ref t[1]);
            _station.station = li.length;
            // The offset is still negative here, so the corners go +off at 0, -off at 0, -off at
            // the end, +off at the end.
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, _station, ref t[2]);
            _station.offset = (int)Math.Round(Convert.ToDouble(wid * 0.17), MidpointRounding.ToEven);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, _station, ref t[3]);
            img.AddPolyline(NetManagerUnit.NetManagerUnitUnit.gNetManager.mLayers[10], -2, t, 4, 0, true);
        }
    }
}
