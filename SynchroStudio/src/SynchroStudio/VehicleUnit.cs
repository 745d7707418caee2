/*
 * Draws a vehicle on the elevation layer it belongs to, works out time windows for passing a
 * pedestrian crossing, finds the vehicle ahead on a link, fills a status record and supports
 * car-following decisions. Every method reads the vehicle's own position state (current node,
 * link, lane, node path, link distance, speed) and looks up links through the global gNetManager
 * node and link tables, so these fields must describe a real link before any of them runs. draw
 * and drawDynamic share one set of placement and elevation checks and differ only in their output
 * target. AvailableDistBehindVehicle and findVehToTrack call each other's neighbours on the same
 * link, recursively or in repeated scans.
 */
using AdditionalClasses;
using ArbitrationUnit;
using CommonConstants;
using DriverUnit;
using dxfEntsUnit;
using DXFUnit;
using EventsUnit;
using ExternalUnit;
using FaxUnit;
using GrapHelpUnit;
using HighPriorityUnit;
using LaneCurveUnit;
using LinePrimitivesUnit;
using LinkUnit;
using linecalc6;
using LineCalcFloatUnit;
using LineCalcUnit;
using NetArrowHelpUnit;
using NetManagerUnit;
using NetSupportSimUnit;
using PassengerUnit;
using PathUnit;
using PedSysUnit;
using PrivateSerialInputUnit;
using SIM_PathUnit;
using SimHelpUnit;
using SimIncidentUnit;
using SimPedNodeUnit;
using SimulatorUnit;
using SimVehShapesUnit;
using SimVehTypeUnit;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TrafInUnit;
using VehSupportUnit;
using transestUnit;
using WidgetUnit;
using SynchroStudio.Graphics;
using CanvasUnit;
using CommonEnumerations;
using SimMainViewInterface;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static LineCalcFloatUnit.LineCalcFloatUnitUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static VehicleUnit.VehicleUnitUnit;

namespace VehicleUnit
{
    public partial class TVehicle
    {

        /// <summary>
        /// Returns without drawing when the vehicle has no current node or lane. When interplt is
        /// below 100 it also needs a previous node and lane. It also returns when the vehicle's
        /// computed elevation is not z. Otherwise it fills a TDrawInfo through GetDrawInfo and
        /// draws the type's shape. When the main view reports the vehicle as a child object, it
        /// adds a leader line and a text label with the vehicle id.
        /// </summary>
        public void draw(SIM_Scene image, SIM_ListItem sty, int interplt, SIM_PaintingPrinting prn, int z, bool bFlash)
        {
            int num = 0;
            TDrawInfo tDrawInfo = new TDrawInfo
            {
                pts = new PointInfoF[4]
            };
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            TLink tLink;
            PointInfoF pointInfoF = default(PointInfoF);
            PointInfo[] array = new PointInfo[4];
            int num5 = 0;
            StationInfoF stationInfoF = default(StationInfoF);
            if (mCurNodeId == 0)
            {
                return;
            }
            if (interplt < 100 && mPrevNodeId == 0)
            {
                return;
            }
            if (mCurLaneId < 0)
            {
                return;
            }
            if (interplt < 100 && mPrevLaneId < 0)
            {
                return;
            }
            // The elevation starts as the current link's elevation and may be raised below when
            // the vehicle still reaches back toward the upstream node.
            num3 = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mLinkElevation;
            tLink = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
            // num2 is the link distance minus the speed, rounded half to even. For example, 105.5
            // − 20 = 85.5 rounds to 86, and with a length of 90 that gives 86 − 90 = −4, which is
            // negative and enters the branch.
            num2 = (int)Math.Round(Convert.ToDouble(mVehLinkDistance - mVehSpeed), MidpointRounding.ToEven);
            // The branch is taken when num2 minus the length is negative. With a node path, it is
            // also taken when that value is below the negated exit-to-lane-entry distance of the
            // path.
            if (num2 - mVehLength < 0 || (mVehNodePathId >= 0 && num2 - mVehLength < -tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mNodePathExitToLaneEntry))
            {
                // The elevation becomes the highest of the link, the adjacent node and, with a
                // node path, the path's source approach link on that node.
                num4 = gNetManager.mNodes[mCurNodeId].mTCNode.GetAdjacentNodeId(mCurLinkId);
                num3 = Math.Max(num3, gNetManager.mNodes[num4].mNodeElevation);
                if (mVehNodePathId >= 0)
                {
                    num = tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mSourceApproachId;
                    num3 = Math.Max(num3, gNetManager.mNodes[num4].mNodeLinks[num].mLinkElevation);
                }
            }
            // For a fixed vehicle state num3 is a single value, so only the call whose z equals it
            // draws anything. Callers iterating over layers therefore draw each vehicle on one
            // layer.
            if (z != num3)
            {
                return;
            }
            // GetDrawInfo sets bVisible along with the line li, the colour and the corner points
            // used below.
            GetDrawInfo(interplt, prn, ref tDrawInfo);
            if (!tDrawInfo.bVisible)
            {
                return;
            }
            gVehTypes.vehTypes[mVehicleType].vehShape.Draw(image, ref tDrawInfo, bFlash);
            // A quarter of the type width, in integer division, so num5 * 2 is about half the
            // width. For example, a width of 25 gives num5 = 6 and an offset of 12.
            num5 = gVehTypes.GetWidth(mVehicleType) / 4;
            if (MainView != null && MainView is ISimMainView && ((ISimMainView)MainView).IsChild(eObType.otVeh, mVehicleId, false))
            {
                // The first leader point lies at the middle station of li, offset by about half
                // the vehicle width. The second lies at the link's exit right curb offset, and a
                // line joins the two.
                stationInfoF.station = tDrawInfo.li.length / 2.0;
                stationInfoF.offset = num5 * 2;
                StationOffsetToPointF(tDrawInfo.li, stationInfoF, ref pointInfoF);
                IntPoint(pointInfoF, ref array[0]);
                tLink = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
                stationInfoF.offset = tLink.mLinkExitRightCurbeOffset;
                StationOffsetToPointF(tDrawInfo.li, stationInfoF, ref pointInfoF);
                IntPoint(pointInfoF, ref array[1]);
                image.AddLine(null, tDrawInfo.color, 0, ref array[0], ref array[1]);
                // The label anchor sits a quarter of terrain item size 7 beyond the curb offset
                // and is then shifted up by the same amount. The text height is half that size.
                stationInfoF.offset = tLink.mLinkExitRightCurbeOffset + gNetManager.mNetTerrainItemsSizes[7] / 4;
                StationOffsetToPointF(tDrawInfo.li, stationInfoF, ref pointInfoF);
                IntPoint(pointInfoF, ref array[2]);
                array[2].y -= gNetManager.mNetTerrainItemsSizes[7] / 4;
                image.AddText(null, sty, tDrawInfo.color, array[2], 0, dStr(mVehicleId), gNetManager.mNetTerrainItemsSizes[7] / 2, 1, Colors.Transparent);
            }
        }

        /// <summary>
        /// Applies the same placement, elevation and visibility checks as draw. The shape goes into
        /// the vehicle geometry cache through DrawDynamic, and the leader line and id label are
        /// painted straight onto the canvas.
        /// </summary>
        public void drawDynamic(SIM_Canvas image, SynchroStudio.Graphics.VehicleGeometryCache vehicleCache, SIM_ListItem sty, int interplt, SIM_PaintingPrinting prn, int z, bool bFlash)
        {
            int num = 0;
            TDrawInfo tDrawInfo = new TDrawInfo
            {
                pts = new PointInfoF[4]
            };
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            TLink tLink;
            PointInfoF pointInfoF = default(PointInfoF);
            PointInfo[] array = new PointInfo[4];
            int num5 = 0;
            StationInfoF stationInfoF = default(StationInfoF);
            if (mCurNodeId == 0)
            {
                return;
            }
            if (interplt < 100 && mPrevNodeId == 0)
            {
                return;
            }
            if (mCurLaneId < 0)
            {
                return;
            }
            if (interplt < 100 && mPrevLaneId < 0)
            {
                return;
            }
            num3 = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mLinkElevation;
            tLink = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
            num2 = (int)Math.Round(Convert.ToDouble(mVehLinkDistance - mVehSpeed), MidpointRounding.ToEven);
            if (num2 - mVehLength < 0 || (mVehNodePathId >= 0 && num2 - mVehLength < -tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mNodePathExitToLaneEntry))
            {
                num4 = gNetManager.mNodes[mCurNodeId].mTCNode.GetAdjacentNodeId(mCurLinkId);
                num3 = Math.Max(num3, gNetManager.mNodes[num4].mNodeElevation);
                if (mVehNodePathId >= 0)
                {
                    num = tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mSourceApproachId;
                    num3 = Math.Max(num3, gNetManager.mNodes[num4].mNodeLinks[num].mLinkElevation);
                }
            }
            if (z != num3)
            {
                return;
            }
            GetDrawInfo(interplt, prn, ref tDrawInfo);
            if (!tDrawInfo.bVisible)
            {
                return;
            }
            // The geometry cache receives the shape here, and only the leader line and label below
            // touch the canvas directly.
            gVehTypes.vehTypes[mVehicleType].vehShape.DrawDynamic(vehicleCache, ref tDrawInfo, bFlash);
            num5 = gVehTypes.GetWidth(mVehicleType) / 4;
            if (MainView != null && MainView is ISimMainView && ((ISimMainView)MainView).IsChild(eObType.otVeh, mVehicleId, false))
            {
                stationInfoF.station = tDrawInfo.li.length / 2.0;
                stationInfoF.offset = num5 * 2;
                StationOffsetToPointF(tDrawInfo.li, stationInfoF, ref pointInfoF);
                IntPoint(pointInfoF, ref array[0]);
                tLink = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
                stationInfoF.offset = tLink.mLinkExitRightCurbeOffset;
                StationOffsetToPointF(tDrawInfo.li, stationInfoF, ref pointInfoF);
                IntPoint(pointInfoF, ref array[1]);
                // The whole four-point array is passed to Line, and the integer draw colour is
                // converted with IntToColor.
                image.Line(array, 0, AdditionalClasses.DelphiFunctions.IntToColor(tDrawInfo.color));
                stationInfoF.offset = tLink.mLinkExitRightCurbeOffset + gNetManager.mNetTerrainItemsSizes[7] / 4;
                StationOffsetToPointF(tDrawInfo.li, stationInfoF, ref pointInfoF);
                IntPoint(pointInfoF, ref array[2]);
                array[2].y -= gNetManager.mNetTerrainItemsSizes[7] / 4;
                // The label is built as a DText with the list item cast to a text style, then
                // coloured with the draw colour and painted.
                DText dText = DText.Create2(null, dStr(mVehicleId), (DTextStyle)(object)sty, array[2], gNetManager.mNetTerrainItemsSizes[7] / 2, 0, 1, Colors.Transparent);
                dText.SetColor(tDrawInfo.color);
                dText.Paint(image);
            }
        }

        /// <summary>
        /// Produces, through the ref parameters, the times at which the vehicle enters and leaves a
        /// crosswalk and the lane it uses. There are four cases, chosen by whether the vehicle is
        /// on a link or inside a node (in_node) and by bRecieve. Exit times above 10 are then
        /// enlarged and enter times above 10 are shrunk. When the vehicle is inside a node,
        /// bRecieve is false and no node path is set, both times stay −1 and lane_id keeps its
        /// incoming value.
        /// </summary>
        public void GetPassPedCrossingTimes(bool bRecieve, bool in_node, int veh_route_step, ref int enter_time, ref int exit_time, ref int lane_id)
        {
            int num = 0;
            int num2 = 0;
            double num3 = 0.0;
            TLink tLink;
            double num4 = 0.0;
            int num5 = 0;
            if (!in_node)
            {
                // On a link the crossing begins at the stored time to the stop bar for this route
                // step.
                enter_time = mTimeToStopBar[veh_route_step];
                if (!bRecieve)
                {
                    // The vehicle must cover its length plus the crosswalk width, and the time is
                    // scaled by 10 over step 1's turn speed, plus a margin of 10. For example,
                    // length 45, width 30 and speed 25 give 750 / 25 = 30, so the exit time is the
                    // enter time plus 40.
                    exit_time = enter_time + (int)Math.Round((double)(mVehLength + gCrosswalkStandardWidth) * 10.0 / mVehRouteTurnSpeed[1], MidpointRounding.ToEven) + 10;
                    lane_id = mCurLaneId;
                    // A positive lane-change time counts the vehicle as being in the next higher
                    // lane index.
                    if (mLaneChangeTime10 > 0.0)
                    {
                        lane_id++;
                    }
                }
                else
                {
                    // GetRouteLinkPosition is called for this step and the next, filling lane_id,
                    // num3, num2 and num5. The num2 from the second call selects the node path
                    // whose extended curve length is added to the lane's exit-to-curve-entry
                    // distance.
                    tLink = (TLink)GetRouteLinkPosition(ref lane_id, ref num3, ref num2, ref num5, veh_route_step, false, 0);
                    num = tLink.mLanes[lane_id].mLaneExitToCurveEntryNegativeDist;
                    tLink = (TLink)GetRouteLinkPosition(ref lane_id, ref num3, ref num2, ref num5, veh_route_step + 1, false, 0);
                    num += tLink.mLanes[lane_id].GetExtendedCurveLength(num2);
                    // The exit time is measured over the curve distance plus the vehicle length.
                    // The enter time is measured over the curve distance less the crosswalk width,
                    // minus 5, and is clamped so it never falls before the stop-bar time.
                    exit_time = enter_time + MaxPassDistanceTime(mVehRouteTurnSpeed[veh_route_step], num + mVehLength) + 10;
                    enter_time = enter_time + MaxPassDistanceTime(mVehRouteTurnSpeed[veh_route_step], num - gCrosswalkStandardWidth) - 5;
                    if (enter_time < mTimeToStopBar[veh_route_step])
                    {
                        enter_time = mTimeToStopBar[veh_route_step];
                    }
                }
            }
            else
            {
                // Inside a node, the speed is the original turn speed for steps 0 and 1 and the
                // stored route turn speed for later steps.
                num4 = mOrigTurnSpeed;
                if (veh_route_step > 1)
                {
                    num4 = mVehRouteTurnSpeed[veh_route_step];
                }
                if (!bRecieve)
                {
                    enter_time = -1;
                    exit_time = -1;
                    if (mVehNodePathId >= 0)
                    {
                        num = ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].GetExtendedCurveLength(mVehNodePathId);
                        lane_id = ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mSourceLaneId;
                        // This is the remaining distance before the vehicle's tail clears the
                        // crosswalk. For example, curve 200, width 30, link distance −250 and
                        // length 45 give −170 + 295 = 125, which is positive, so an exit time is
                        // computed. A non-positive value leaves the exit time at −1.
                        num3 = -(num - gCrosswalkStandardWidth) - (mVehLinkDistance - (double)mVehLength);
                        if (num3 <= 0.0)
                        {
                            exit_time = -1;
                        }
                        else
                        {
                            exit_time = (int)(MaxPassDistanceTime(num4, num3) + 10);
                        }
                    }
                }
                else
                {
                    // When receiving inside a node, the exit time is based on length minus link
                    // distance. The enter time is based on the distance to the crosswalk's far
                    // edge, including the node path's exit-to-lane-entry distance when there is
                    // one. It is then reduced by 5 and floored at 0.
                    num3 = (double)mVehLength - mVehLinkDistance;
                    exit_time = (int)(MaxPassDistanceTime(num4, num3) + 10);
                    num3 = -gCrosswalkStandardWidth - mVehLinkDistance;
                    if (mVehNodePathId >= 0)
                    {
                        num3 -= ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mNodePathExitToLaneEntry;
                    }
                    enter_time = (int)(MaxPassDistanceTime(num4, num3) - 5);
                    if (enter_time < 0)
                    {
                        enter_time = 0;
                    }
                    lane_id = mCurLaneId;
                }
            }
            // Longer exit times get larger margins, using integer division: 90 → 180, 70 → 105, 40
            // → 53 and 20 → 22. Values of 10 or less, including −1, stay unchanged.
            if (exit_time > 10)
            {
                if (exit_time > 80)
                {
                    exit_time *= 2;
                }
                else if (exit_time > 60)
                {
                    exit_time = exit_time * 3 / 2;
                }
                else if (exit_time > 30)
                {
                    exit_time = exit_time * 4 / 3;
                }
                else
                {
                    exit_time = exit_time * 11 / 10;
                }
            }
            // Enter times above 10 are cut to 90 percent, so 50 → 45 and 15 → 13.
            if (enter_time > 10)
            {
                enter_time = enter_time * 9 / 10;
            }
        }

        /// <summary>
        /// Only slot 1 of vehs is produced, and slots 2 and 3 are cleared. The method walks the
        /// link's vehicle list through mNextVeh and stops with the first vehicle that blocks the
        /// source vehicle's move from SourceVehLaneId to TargetLaneId. If none is found, slot 1 is
        /// left null. A null LookLink leaves every slot null.
        /// </summary>
        public void GetVehInFront(ref TVehicle[] vehs, object LookLink, int SourceVehId, int SourceVehLaneId, int TargetLaneId, double SourceLinkDist, double SourceVehNewSpeed, bool InDirectionRTI, bool OnRTI)
        {
            TLink tLink = (TLink)LookLink;
            vehs[1] = null;
            vehs[3] = null;
            vehs[2] = null;
            if (tLink != null)
            {
                vehs[1] = tLink.FirstSortedVeh();
            }
            // The first pass skips vehicles at or behind SourceLinkDist and the source vehicle
            // itself. When OnRTI is set, it also skips vehicles that are not on the RTI.
            while (vehs[1] != null)
            {
                if (vehs[1].mVehLinkDistance > SourceLinkDist && vehs[1].mVehicleId != SourceVehId && (!OnRTI || vehs[1].VehOnRTI(vehs[1].mVehLinkDistance)))
                {
                    break;
                }
                vehs[1] = vehs[1].mNextVeh;
            }
            while (vehs[1] != null)
            {
                // A vehicle whose link distance exceeds this bound ends the search and is left in
                // slot 1.
                if (vehs[1].mVehLinkDistance > 1.34217727E+08)
                {
                    return;
                }
                bool flag = false;
                // flag marks the current vehicle as passed over. The source itself and vehicles on
                // lanes other than the source and target lanes are never returned.
                if (vehs[1].mVehicleId == SourceVehId || (vehs[1].mCurLaneId != SourceVehLaneId && vehs[1].mCurLaneId != TargetLaneId))
                {
                    flag = true;
                }
                // num is the vehicle's lateral position relative to the source lane. For example,
                // lane 2 with an offset of 0.5 and a source lane of 2 gives 0.5.
                double num = ((double)vehs[1].mCurLaneId + vehs[1].mVehLaneOffset) - (double)SourceVehLaneId;
                // For a vehicle still in the source lane during a lane change, an exact lane
                // position is passed over. When moving to a higher lane, a positive shift is
                // passed over. When moving to a lower lane, a positive shift ends the search with
                // that vehicle.
                if (!flag && SourceVehLaneId != TargetLaneId && vehs[1].mCurLaneId == SourceVehLaneId && Math.Abs(num) < 1.0)
                {
                    if (num == 0.0)
                    {
                        flag = true;
                    }
                    else if (SourceVehLaneId < TargetLaneId)
                    {
                        if (num > 0.0)
                        {
                            flag = true;
                        }
                    }
                    else if (num > 0.0)
                    {
                        return;
                    }
                }
                // For a vehicle in the target lane, an exact one-lane step with InDirectionRTI
                // ends the search only if that vehicle is on the RTI. Otherwise a distance of
                // exactly one lane ends it. For example, source 1, target 2 and a vehicle on lane
                // 2 with offset 0 give num = 1.
                if (!flag && SourceVehLaneId != TargetLaneId && vehs[1].mCurLaneId == TargetLaneId)
                {
                    if (((SourceVehLaneId > TargetLaneId && (double)SourceVehLaneId - Math.Abs(num) == (double)TargetLaneId) || (SourceVehLaneId < TargetLaneId && (double)SourceVehLaneId + Math.Abs(num) == (double)TargetLaneId)) & InDirectionRTI)
                    {
                        flag = vehs[1].VehOnRTI(vehs[1].mVehLinkDistance);
                        if (flag)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (Math.Abs(num) == 1.0)
                        {
                            return;
                        }
                        if (SourceVehLaneId < TargetLaneId)
                        {
                            if (num > 1.0)
                            {
                                flag = true;
                            }
                        }
                        else if (num < 0.0)
                        {
                            flag = true;
                        }
                    }
                }
                // Without a lane change, only a vehicle exactly in the target lane is returned,
                // and vehicles partly shifted out of it are passed over.
                if (!flag && SourceVehLaneId == TargetLaneId && vehs[1].mCurLaneId == TargetLaneId && Math.Abs(num) < 1.0)
                {
                    if (num == 0.0)
                    {
                        return;
                    }
                }
                vehs[1] = vehs[1].mNextVeh;
            }
        }

        /// <summary>
        /// Copies the vehicle's type, driver type plus one, payment, nodes, route turns for steps 1
        /// to MAX_VEH_ROUTE_STEP, speed and flags into vs. It then derives acceleration, the
        /// distance to a stop point in tenths, and the current and destination lanes.
        /// </summary>
        public void GetVehStat(ref TVehStat vs)
        {
            DirectionEnum directionEnum = DirectionEnum.LN_NONE;
            int num = 0;
            int num2 = 0;
            TLink tLink;
            int num3 = 0;
            vs.vehType = mVehicleType;
            vs.driverType = mDriverType + 1;
            vs.payment = mPayment;
            vs.node = mCurNodeId;
            vs.upNode = gNetManager.mNodes[mCurNodeId].mTCNode.GetAdjacentNodeId(mCurLinkId);
            num3 = 1;
            while (num3 <= MAX_VEH_ROUTE_STEP)
            {
                vs.turns_array[num3] = mVehRouteDirections[num3];
                num3++;
            }
            vs.mVehSpeed = mVehSpeed;
            // Each bApproved entry mirrors one VF_APPROVED flag bit, index for index.
            vs.bApproved[0] = (mVehFlags & eVehFlags.VF_APPROVED_0) == eVehFlags.VF_APPROVED_0;
            vs.bApproved[1] = (mVehFlags & eVehFlags.VF_APPROVED_1) == eVehFlags.VF_APPROVED_1;
            vs.bApproved[2] = (mVehFlags & eVehFlags.VF_APPROVED_2) == eVehFlags.VF_APPROVED_2;
            vs.bApproved[3] = (mVehFlags & eVehFlags.VF_APPROVED_3) == eVehFlags.VF_APPROVED_3;
            vs.mVehFlags = mVehFlags;
            // Acceleration is the speed change over DECSECONDS_PER_SLICE, and it is 0 when there
            // is no previous node to compare against.
            if (mPrevNodeId != 0)
            {
                vs.mVehAccel = (mVehSpeed - mPrevVehSpeed) / DECSECONDS_PER_SLICE;
            }
            else
            {
                vs.mVehAccel = 0.0;
            }
            tLink = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
            if (tLink != null)
            {
                // When the link has an outgoing RTIsland and the first route turn is its rightmost
                // direction, the distance runs to the path curve entry. It then adds the
                // destination link's RTI curve length, subtracts the absolute RTI
                // exit-to-lane-entry distance and adds its RT lane stop distance.
                directionEnum = tLink.mLinkApproach.FindRightestDirection();
                if (tLink.mBuiltOutgoingRTIsland && mVehRouteDirections[1] == directionEnum)
                {
                    num = tLink.mRTIDestNodeId;
                    num2 = tLink.mRTIDestApproachId;
                    TLink tLink2 = gNetManager.mNodes[num].mNodeLinks[num2];
                    vs.dist = tLink.DistanceToPathCurveEntry(mVehLinkDistance, mCurLaneId, true) + (double)tLink2.mRTICurveLength - Math.Abs(tLink2.mRTINodePathExitToLaneEntry) + (double)tLink2.mRTIRTLaneStopFromLaneEntry;
                }
                else if (mVehNodePathId >= 0 && tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is TNodeRTPathCurve && mVehLinkDistance < (double)tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mRTLaneStopFromLaneEntry)
                {
                    // Both branches give the stop distance minus the link distance. For example, a
                    // link distance of −40 and a stop of 100 give 140 either way.
                    if (mVehLinkDistance < 0.0)
                    {
                        vs.dist = Math.Abs(mVehLinkDistance) + (double)tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mRTLaneStopFromLaneEntry;
                    }
                    else
                    {
                        vs.dist = (double)tLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mRTLaneStopFromLaneEntry - mVehLinkDistance;
                    }
                }
                else
                {
                    // Otherwise the distance is the link length minus the link distance minus the
                    // lane's exit-to-curve-entry distance. For example, 1000 − 600 − 20 = 380.
                    vs.dist = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mInputLinkLength - mVehLinkDistance - (double)gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mLanes[mCurLaneId].mLaneExitToCurveEntryNegativeDist;
                }
            }
            else
            {
                vs.dist = gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mInputLinkLength - mVehLinkDistance - (double)gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].mLanes[mCurLaneId].mLaneExitToCurveEntryNegativeDist;
            }
            // The distance is divided by 10 and rounded half to even, so 385 becomes 38.5 and then
            // 38.
            vs.dist = Math.Round(vs.dist / 10.0, MidpointRounding.ToEven);
            vs.lane = mCurLaneId;
            vs.mDestLane = mCurLaneId;
            // During a lateral shift, a negative lane-change time moves the reported lane up one.
            // Otherwise the destination lane is moved up one.
            if (!(mVehLaneOffset > 0.0))
            {
                return;
            }
            if (mLaneChangeTime10 < 0.0)
            {
                vs.lane++;
            }
            else
            {
                vs.mDestLane++;
            }
        }

        /// <summary>
        /// The link is found through the current node, link and lane ids, so this must run while
        /// they still name the link the vehicle is on.
        /// </summary>
        public void RemoveFromLink()
        {
            gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId].RemoveVehicle(mCurLaneId, this);
        }

        /// <summary>
        /// Returns how much link distance behind this vehicle can be counted as free, up to
        /// max_needed_dist. It recurses into neighbour vehicles ahead, each with the needed
        /// distance grown by this vehicle's length plus the standard gap, and with
        /// vehs_ahead_number raised by one. The depth check below therefore stops the recursion
        /// after at most four levels.
        /// </summary>
        private double AvailableDistBehindVehicle(double max_needed_dist, int vehs_ahead_number)
        {
            double result;
            TVehicle[] array = new TVehicle[4];
            SIM_NeighborVehType sIM_NeighborVehType;
            TLink tLink = (TLink)mVehRouteLinks[1];
            // The tail is already far enough along, so the full amount asked for is available.
            if (mVehLinkDistance - (double)mVehLength >= max_needed_dist)
            {
                result = max_needed_dist;
                return result;
            }
            // A stopped or nearly stopped vehicle, or one reached at depth 4, yields its tail
            // position plus its stopping distance v² / (20 · hard deceleration). For example,
            // distance 300, length 45, speed 20 and deceleration 10 give 255 + 2 = 257.
            if (mVehSpeed < gStopMovingSpeed || vehs_ahead_number >= 4)
            {
                result = mVehLinkDistance - (double)mVehLength + mVehSpeed * mVehSpeed / (20.0 * gVehHardDeceleration);
                return result;
            }
            // With step 1 approved and a route that does not end at a sink, the whole link length
            // is treated as free.
            if (RouteStepIsApproved(1) && mVehRouteDirections[1] != DirectionEnum.LN_SINK)
            {
                result = tLink.mInputLinkLength;
                return result;
            }
            double val = tLink.mInputLinkLength;
            // Takes the smallest result among the route-step-1 neighbours in slots SIM_VEH_AHEAD
            // through 3.
            for (sIM_NeighborVehType = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)sIM_NeighborVehType <= 3; sIM_NeighborVehType = (SIM_NeighborVehType)((int)sIM_NeighborVehType + 1))
            {
                if (mRouteNeighborVehs[1][(int)sIM_NeighborVehType] != null)
                {
                    val = Math.Min(val, mRouteNeighborVehs[1][(int)sIM_NeighborVehType].AvailableDistBehindVehicle(max_needed_dist + (double)mVehLength + gIntervalBetweenVehs10, vehs_ahead_number + 1));
                }
            }
            // A mandatory lane change, judged by the rounded distance left to the link end, also
            // brings in the vehicle ahead in the target lane. It uses slot 2 for right and slot 3
            // for left, but only while the vehicle has no lateral offset.
            SIM_ChangeLaneDirection sIM_ChangeLaneDirection = MandatoryChangeLaneDirection((int)Math.Round(tLink.mInputLinkLength - mVehLinkDistance, MidpointRounding.ToEven));
            if (sIM_ChangeLaneDirection == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT && mVehLaneOffset == 0.0)
            {
                GetVehicleAhead(ref array, SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT, val, InDirectionToRTI(1), (short)mCurLaneId);
                if (array[2] != null)
                {
                    val = Math.Min(val, array[2].AvailableDistBehindVehicle(max_needed_dist + (double)mVehLength + gIntervalBetweenVehs10, vehs_ahead_number + 1));
                }
            }
            if (sIM_ChangeLaneDirection == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT && mVehLaneOffset == 0.0)
            {
                GetVehicleAhead(ref array, SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT, val, InDirectionToRTI(1), (short)mCurLaneId);
                if (array[3] != null)
                {
                    val = Math.Min(val, array[3].AvailableDistBehindVehicle(max_needed_dist + (double)mVehLength + gIntervalBetweenVehs10, vehs_ahead_number + 1));
                }
            }
            // The result subtracts this vehicle's length and the gap from the limit. A vehicle
            // heading to a sink whose limit is beyond half the link keeps the limit unreduced.
            result = val - gIntervalBetweenVehs10 - (double)mVehLength;
            if (mVehRouteDirections[1] == DirectionEnum.LN_SINK && val > tLink.mInputLinkLength / 2.0)
            {
                result = val;
            }
            return result;
        }

        /// <summary>
        /// Reads the curve direction of the current node path on route link 1, so mVehNodePathId
        /// must be a valid path index for the current lane.
        /// </summary>
        private DirectionEnum CurPathDirection()
        {
            return ((TLink)mVehRouteLinks[1]).mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mCurveDirection;
        }

        /// <summary>
        /// Returns the speed v with v² = u² + 20 · normal deceleration · s, or u when s is not
        /// positive. The result is floored at the current speed minus gVehNormalDecelPlus. For
        /// example, u 10, deceleration 5 and s 30 give √3100 ≈ 55.7.
        /// </summary>
        private double FindSlowingSpeed(double u, double s)
        {
            double result;
            if (s <= 0.0)
            {
                result = u;
            }
            else
            {
                result = Math.Sqrt(20.0 * gVehNormalDeceleration * s + u * u);
            }
            return Math.Max(result, mVehSpeed - gVehNormalDecelPlus);
        }

        /// <summary>
        /// Picks the vehicle on lane lne that this vehicle should follow. It scans a window from
        /// twice the link speed behind to the look-ahead distance ahead, and can lower minSpd and
        /// set bWait. bWait is set to true in several branches but is set to false only in the
        /// merge case. minSpd is only ever lowered, so callers must initialise both values.
        /// </summary>
        private TVehicle findVehToTrack(int lne, eVehFlags flgs, bool bToRight, ref bool bWait, ref double minSpd)
        {
            TVehicle[] array = new TVehicle[4];
            TLink tLink = (TLink)mVehRouteLinks[1];
            double num = mVehLinkDistance - tLink.GetLinkSpeed() * 2.0;
            double num2 = mVehLinkDistance + (double)LookAheadDistance();
            TVehicle tVehicle = null;
            TVehicle tVehicle2 = null;
            TVehicle tVehicle3 = null;
            bool flag;
            bool flag2;
            // Each pass asks the link for vehicles ahead of the last one seen, and num is moved
            // just past the furthest vehicle. Scanning stops when a pass finds no new vehicle, or
            // when the window end or a vehicle beyond the chosen one is reached.
            do
            {
                flag = true;
                flag2 = false;
                tLink.GetLinkVehicleAhead(ref array, lne, num, num2, mVehicleId, tVehicle2, false, -1, 0.0);
                for (SIM_NeighborVehType sIM_NeighborVehType = SIM_NeighborVehType.SIM_VEH_AHEAD; (int)sIM_NeighborVehType <= 3; sIM_NeighborVehType = (SIM_NeighborVehType)((int)sIM_NeighborVehType + 1))
                {
                    if (array[(int)sIM_NeighborVehType] == null || array[(int)sIM_NeighborVehType] == this)
                    {
                        continue;
                    }
                    flag = false;
                    if (array[(int)sIM_NeighborVehType].mVehLinkDistance >= num)
                    {
                        num = array[(int)sIM_NeighborVehType].mVehLinkDistance + 1.0;
                        tVehicle2 = array[(int)sIM_NeighborVehType];
                    }
                    if (num >= num2)
                    {
                        flag2 = true;
                    }
                    if (tVehicle != null && array[(int)sIM_NeighborVehType].mVehLinkDistance > tVehicle.mVehLinkDistance)
                    {
                        flag2 = true;
                        continue;
                    }
                    // A candidate must carry all of flgs. When flgs is not empty, it must also
                    // already be in lane lne.
                    if ((array[(int)sIM_NeighborVehType].mVehFlags & flgs) != flgs)
                    {
                        continue;
                    }
                    if (flgs != noFlags && array[(int)sIM_NeighborVehType].mCurLaneId != lne)
                    {
                        continue;
                    }
                    double num3;
                    double num4;
                    // Positions are projected over a number of steps equal to the speed gap
                    // divided by the deceleration step, with at least 1. For example, the other
                    // vehicle at 200 doing 30 and this vehicle at 150 doing 20, with a step of 5,
                    // give n = 2. Then num3 = 200 + 50 · 2 / 20 = 205 and num4 = 150 + 20 · 2 / 10
                    // = 154.
                    if (array[(int)sIM_NeighborVehType].mVehSpeed > mVehSpeed)
                    {
                        int num5 = (int)Math.Round((array[(int)sIM_NeighborVehType].mVehSpeed - mVehSpeed) / gVehNormalDecelPlus, MidpointRounding.ToEven);
                        if (num5 == 0)
                        {
                            num5 = 1;
                        }
                        num3 = array[(int)sIM_NeighborVehType].mVehLinkDistance + (array[(int)sIM_NeighborVehType].mVehSpeed + mVehSpeed) * (double)num5 / 20.0;
                        num4 = mVehLinkDistance + mVehSpeed * (double)num5 / 10.0;
                    }
                    else if (array[(int)sIM_NeighborVehType].mVehSpeed < mVehSpeed)
                    {
                        int num6;
                        // A mandatory lane change with no required flags uses the maximum
                        // deceleration, giving fewer steps to close the gap.
                        if (flgs == noFlags && (mNewVehFlags & eVehFlags.VF_LC_MAND) == eVehFlags.VF_LC_MAND)
                        {
                            num6 = (int)Math.Round((mVehSpeed - array[(int)sIM_NeighborVehType].mVehSpeed) / gVehMaxDeceleration, MidpointRounding.ToEven);
                        }
                        else
                        {
                            num6 = (int)Math.Round((mVehSpeed - array[(int)sIM_NeighborVehType].mVehSpeed) / gVehNormalDecelPlus, MidpointRounding.ToEven);
                        }
                        if (num6 == 0)
                        {
                            num6 = 1;
                        }
                        num3 = array[(int)sIM_NeighborVehType].mVehLinkDistance + array[(int)sIM_NeighborVehType].mVehSpeed * (double)num6 / 10.0;
                        num4 = mVehLinkDistance + (array[(int)sIM_NeighborVehType].mVehSpeed + mVehSpeed) * (double)num6 / 20.0;
                    }
                    else
                    {
                        num3 = array[(int)sIM_NeighborVehType].mVehLinkDistance;
                        num4 = mVehLinkDistance;
                    }
                    bool flag3 = false;
                    if (flgs == noFlags && (mVehFlags & eVehFlags.VF_LC_MAND) == eVehFlags.VF_LC_MAND)
                    {
                        flag3 = true;
                    }
                    if ((array[(int)sIM_NeighborVehType].mVehFlags & eVehFlags.VF_LC_MAND) == eVehFlags.VF_LC_MAND)
                    {
                        flag3 = true;
                    }
                    // When either vehicle is making a mandatory lane change, positions are
                    // compared by midpoint, using integer half of the length difference. A tie is
                    // broken toward going behind when bToRight is set. Otherwise a full length
                    // plus gap must fit ahead.
                    if (flag3)
                    {
                        num3 += (double)((mVehLength - array[(int)sIM_NeighborVehType].mVehLength) / 2);
                        if (num3 == num4 && bToRight)
                        {
                            num4 += 1.0;
                        }
                    }
                    else
                    {
                        num3 = num3 - (double)array[(int)sIM_NeighborVehType].mVehLength - gIntervalBetweenVehs10;
                    }
                    // A candidate is kept when this vehicle's projected position does not pass the
                    // candidate's limit. Later candidates beyond it are skipped by the check
                    // above.
                    if (num4 <= num3)
                    {
                        tVehicle = array[(int)sIM_NeighborVehType];
                    }
                }
            }
            while (!(flag | flag2));
            if (tVehicle != null)
            {
                tVehicle3 = tVehicle;
                // If the chosen vehicle's tail plus the gap overlaps this vehicle's position, the
                // vehicle must wait. The exception is a vehicle merging into this lane from an
                // adjacent lane that is no faster, which is returned without waiting.
                if (tVehicle.mVehLinkDistance - (double)tVehicle.mVehLength - gIntervalBetweenVehs10 < mVehLinkDistance)
                {
                    if (((tVehicle.mCurLaneId == mCurLaneId + 1 && (tVehicle.mVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT) || (tVehicle.mCurLaneId == mCurLaneId - 1 && (tVehicle.mVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT)) && tVehicle.mVehSpeed <= mVehSpeed)
                    {
                        bWait = false;
                        return tVehicle3;
                    }
                    // The cap keeps the speed drop within one hard-deceleration step, and not
                    // below the leader's speed minus 12 such steps.
                    double num7 = Math.Max(mVehSpeed - gVehHardDeceleration, tVehicle.mVehSpeed - 12.0 * gVehHardDeceleration);
                    minSpd = Math.Min(minSpd, num7);
                    bWait = true;
                }
                else
                {
                    // Without overlap, the ordinary following speed limits minSpd, and a wait is
                    // flagged only if it is below the current speed.
                    double num8 = GetFollowSpeed(mVehLinkDistance, tVehicle, 0.0);
                    minSpd = Math.Min(num8, minSpd);
                    if (num8 < mVehSpeed)
                    {
                        bWait = true;
                    }
                }
            }
            return tVehicle3;
        }
    }
}
