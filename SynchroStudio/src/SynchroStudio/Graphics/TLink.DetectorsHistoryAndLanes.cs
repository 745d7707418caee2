/*
 * Bridges a link's vehicles, pedestrians and geometry to the rest of the simulation. On each run
 * step it places actuated-detector calls by comparing vehicle spans against each exit lane's
 * detector zones, including vehicles on a right-turn island link. It writes pedestrian history
 * either as one record per live pedestrian slot (3D) or as one summary record, and streams link
 * and statistics data to binary files. The rest builds geometry for drawing: detector highlights,
 * lane stop-line stations, right-turn island curbs, lane points and lane polygons. CreateLanes
 * must run before any method that reads mLanes or mLanesStatInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudio.Common.Constants.ColorConstants;
using SynchroStudioCore.Models.V12.Geometry;

namespace SynchroStudio.Graphics
{
    public partial class TLink : TVehSortedList, IDisposable
    {
        #region TVehSortedList

        ///以下事Node相关的信息
        public int[] DestApprID
        {
            // Returns and stores the array reference itself, so changing its elements changes this
            // link's data.
            get { return mDestinationApproachIds; }
            set { mDestinationApproachIds = value; }
        }
        public int[] DestNodeID
        {
            get { return mDestinationNodeIds; }
            set { mDestinationNodeIds = value; }
        }

        public IReadOnlyList<int> PedEntLnTm
        {
            get
            {
                return Geometry.PedEnterLaneTime;
            }
        }

        public int PedPathLen
        {
            get { return Geometry.PedestrianPathLength; }
        }

        public IReadOnlyList<PointInfo> PedPoints
        {
            get
            {
                return Geometry.PedestrianPnts;
            }
        }
        #endregion

        #region 服务端在车辆运行时更新检测器状态

        /// <summary>
        /// 服务端在车辆运行时更新检测器状态
        /// </summary>
        public void UpdateLinkDetectors()
        {
            // Detector calls are only placed when the owning node is signalized and its controller
            // is actuated; any other setup returns without changes.
            if (!(mOwnerTObject is TSignalized))
            {
                return;
            }

            if (!(((TSignalized)mOwnerTObject).mSignalController is TActuatedController))
            {
                return;
            }

            double dist, distByLink;
            double distUp = 0, reqDist = 0, maxStartOffset = 0;
            int nextNodePathId = 0, minLauneNum = 0;
            int j, offset;
            TVehicle veh;
            TActuatedController reqControl;
            LaneDetectInfo ldi;

            reqControl = (TActuatedController)((TSignalized)mOwnerTObject).mSignalController;
            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                ldi = mLanes[i].mLDI;
                // Lanes without detectors are skipped, which also keeps the mDetectors[0] and
                // mDetectors[mDetectorsNumber - 1] reads below in range.
                if (ldi.mDetectorsNumber == 0)
                {
                    continue;
                }

                // If calls are already placed on this lane and its first detector has no delay,
                // the lane gets no further work this step; a nonzero delay keeps it in evaluation.
                if (reqControl.CallsPlaced(ldi))
                {
                    if (ldi.mDetectors[0].Delay == 0)
                    {
                        continue;
                    }
                }
                // Fills distUp, reqDist, minLauneNum and nextNodePathId by reference; they are
                // declared outside the lane loop, so a value not written here keeps the previous
                // lane's value.
                mLanes[i].GetDownLaneList(0, ref distUp, ref reqDist, ref minLauneNum, ref nextNodePathId);
                if (distUp > 0 && minLauneNum == 0)
                {
                    // Uses the same stop-relative measure as the vehicle scan below, e.g.
                    // InputLinkLength 1000, negative curve distance 0 and distUp 40 give 960,
                    // which calls detector 0 at position 300.
                    distByLink = Geometry.InputLinkLength - mLanes[i].Geometry.LaneExitToCurveEntryNegativeDist - distUp;
                    if (distByLink >= ldi.mDetectors[0].mDetectorPosition)
                    {
                        reqControl.PlaceDetectorCall(ldi, 0);
                    }
                }

                // Only the rightmost RTIslandLanesNumber lanes take part: with 4 exit lanes and 1
                // island lane, only i = 3 gives 4 - 1 - 3 = 0 < 1.
                if (Geometry.BuiltOutgoingRTIsland && mLinkApproach.mRightChannelType == 4 &&
                    (Geometry.LinkLanesNumberAtExit - 1 - i) < Geometry.RTIslandLanesNumber)
                {
                    var dir = mLinkApproach.FindRightestDirection();
                    var nextLinkByDirection = NextLinkByDirection(dir);
                    // Scans the link reached through the approach's rightmost direction, starting
                    // at its mFirstVeh and following mNextVeh.
                    TVehicle firstVeh = nextLinkByDirection.mFirstVeh;
                    while (firstVeh != null)
                    {
                        // Vehicles with a negative node path id get no distance check but still
                        // reach the stop test below.
                        if (firstVeh.mVehNodePathId >= 0)
                        {
                            var laneEntryNodePaths = nextLinkByDirection.mLanes[firstVeh.mCurLaneId].mLaneEntryNodePaths[firstVeh.mVehNodePathId];
                            if (laneEntryNodePaths is TNodeRTPathCurve)
                            {
                                var geometry = (laneEntryNodePaths as TNodeRTPathCurve).Geometry;
                                // Distance from the vehicle's rear to the right-turn lane stop,
                                // e.g. stop 200, link distance 150 and length 50 give 100.
                                var posn = geometry.RTLaneStopFromLaneEntry - (firstVeh.mVehLinkDistance - firstVeh.mVehLength);
                                if (posn > 0 && posn >= (double)ldi.mDetectors[0].mDetectorPosition)
                                {
                                    reqControl.PlaceDetectorCall(ldi, 0);
                                }
                            }
                        }
                        // Checked after the vehicle is evaluated, so the first vehicle past
                        // UpNodeToRTIDist is still considered before the scan ends.
                        if (firstVeh.mVehLinkDistance > nextLinkByDirection.Geometry.UpNodeToRTIDist)
                        {
                            break;
                        }
                        firstVeh = firstVeh.mNextVeh;
                    }
                }
                // Starts at mLastVeh and moves through mPrevVeh; the lane filter below decides
                // which vehicles count for lane i.
                veh = mLastVeh;
                while (veh != null)
                {
                    dist = Geometry.InputLinkLength - mLanes[i].Geometry.LaneExitToCurveEntryNegativeDist - veh.mVehLinkDistance;
                    //如果这一点车辆的起始位置大于检测器的最终位置则不用计算，因为是从link的最后一辆车开始的
                    if (dist > ldi.mDetectors[ldi.mDetectorsNumber - 1].mDetectorPosition + ldi.mDetectors[ldi.mDetectorsNumber - 1].mDetectorSize)
                    {
                        // With a last detector at 100 of size 20, the scan ends at the first
                        // vehicle whose dist exceeds 120.
                        break;
                    }

                    // consider the case of a lane with a vehicle on it and its parent lane
                    // with a vehicle on but slightly further forward blocking such that the
                    // parent lane vehicle cannot change
                    if (veh.mCurLaneId == i || (veh.mCurLaneId == i - 1 && veh.mVehLaneOffset > 0))
                    {
                        // Adds a speed-dependent lead to the vehicle's span: speed 125 gives 12.5,
                        // which rounds to even as 12; with dist 80 and length 45 the span ends at
                        // 137.
                        offset = (int)Math.Round(veh.mVehSpeed / 10, MidpointRounding.ToEven);
                        maxStartOffset = dist + veh.mVehLength + offset;
                        for (j = 0; j <= ldi.mDetectorsNumber - 1; j++)
                        {
                            // The detector is hit when the span [dist, maxStartOffset] overlaps
                            // [position, position + size]; e.g. dist 80 and end 137 overlap a
                            // detector at 120 with size 20.
                            if (dist <= ldi.mDetectors[j].mDetectorPosition + ldi.mDetectors[j].mDetectorSize &&
                                 maxStartOffset >= ldi.mDetectors[j].mDetectorPosition)
                            {
                                // Once a call is accepted for this vehicle, the remaining
                                // detectors of the lane are not tested for it.
                                if (reqControl.PlaceDetectorCall(ldi, j))
                                {
                                    break;
                                }
                            }
                        }
                    }

                    veh = veh.mPrevVeh;
                }
            }
        }

        #endregion 服务端在车辆运行时更新检测器状态

        #region Write Data en U / TtraHistoryManager写各个方向的历史数据

        /// <summary>
        /// Pedestrians are tracked in [type, direction] slots whose remaining life shows whether
        /// they are active. In 3D mode each active slot is written with AddRecord0 and gets a
        /// persistent id from hist; otherwise all six remaining lives go into one link record
        /// through AddRecord.
        /// </summary>
        public void WriteLinkHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            byte[] buffer;
            // The same record instance is filled for every pedestrian written, with room for two
            // points.
            TPedInfo r = new TPedInfo
            {
                pts = new PointInfoF[2]
            };

            if (b3d)
            {
                //write ped pos history
                for (SIM_PedestrianType pedTp = SIM_PedestrianType.SIM_FIRST_PED; pedTp <= SIM_PedestrianType.SIM_READY_PED; pedTp++)
                {
                    // Types run FIRST_PED through READY_PED and directions LEFT_TO_RIGHT through
                    // RIGHT_TO_LEFT; their int values index the [type, direction] arrays.
                    for (SIM_PedestrianDirection pedDir = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT;
                        pedDir <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT;
                        pedDir++)
                    {
                        if (mPedestrianRemainLife[(int)pedTp, (int)pedDir] > 0)
                        {
                            GetPedSlicePosnSpeed(pedTp,
                                pedDir,
                                ref r);

                            r.mPedInfoTag = (byte)'D';
                            // Evaluates to 8 - 4 = 4.
                            r.size = (short)(Marshal.SizeOf<double>() - 4);      //temp remember this length!

                            if (pedTp == SIM_PedestrianType.SIM_LAST_PED)
                            {
                                // A LAST_PED slot gets the next id from hist.mCurrentPedId only
                                // while its stored index is -1, so the pedestrian keeps one id
                                // across steps.
                                if (mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_LAST_PED, (int)pedDir] == -1)
                                {
                                    hist.mCurrentPedId = hist.mCurrentPedId + 1;
                                    mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_LAST_PED, (int)pedDir] = hist.mCurrentPedId;
                                }

                                // Ids are narrowed to short when stored in the record.
                                r.id = (short)mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_LAST_PED, (int)pedDir];
                            }
                            else
                            {
                                // FIRST_PED and READY_PED share the FIRST_PED index; a new id is
                                // drawn only when both the FIRST_PED and LAST_PED indexes are -1.
                                if (mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)pedDir] == -1
                                    && mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_LAST_PED, (int)pedDir] == -1)
                                {
                                    hist.mCurrentPedId = hist.mCurrentPedId + 1;
                                    mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)pedDir] = hist.mCurrentPedId;
                                }

                                r.id = (short)mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)pedDir];
                            }

                            r.node = (short)mLinkNodeId;
                            buffer = MarshalHelper.StructToBytes(r);
                            hist.AddRecord0(buffer, Marshal.SizeOf(r));
                        }
                        else
                        {
                            if (pedTp == SIM_PedestrianType.SIM_LAST_PED)
                            {
                                // An inactive LAST_PED slot frees its id at once.
                                mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_LAST_PED, (int)pedDir] = -1;
                            }
                            else if (mPedestrianRemainLife[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)pedDir] <= 0
                                && mPedestrianRemainLife[(int)SIM_PedestrianType.SIM_READY_PED, (int)pedDir] <= 0)
                            {
                                mLinkPedestrianIndex[(int)SIM_PedestrianType.SIM_FIRST_PED, (int)pedDir] = -1;
                            }
                        }
                    }
                }
            }
            else
            {
                // Adds all six remaining lives (three types by two directions); a zero total
                // writes no record.
                if (mPedestrianRemainLife[0, 0] + mPedestrianRemainLife[1, 0] + mPedestrianRemainLife[2, 0]
                    + mPedestrianRemainLife[0, 1] + mPedestrianRemainLife[1, 1] + mPedestrianRemainLife[2, 1] == 0)
                {
                    return;
                }
                // Fills a shared static record, so each call overwrites the values written by the
                // previous one.
                LinkDoctoredVol.gPedestrianRecord.node = (short)mLinkNodeId;
                LinkDoctoredVol.gPedestrianRecord.link = Convert.ToByte(mLinkApproachId);
                for (SIM_PedestrianType pedTp = SIM_PedestrianType.SIM_FIRST_PED; pedTp <= SIM_PedestrianType.SIM_READY_PED; pedTp++)
                {
                    for (SIM_PedestrianDirection pedDir = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT;
                        pedDir <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT;
                        pedDir++)
                    {
                        // Slot index is type * 2 + direction, e.g. type 1 with direction 1 goes to
                        // slot 3; remaining life is narrowed to ushort.
                        LinkDoctoredVol.gPedestrianRecord.pedPosns[(int)pedTp * 2 + (int)pedDir] = (ushort)mPedestrianRemainLife[(int)pedTp, (int)pedDir];
                    }
                }
                buffer = MarshalHelper.StructToBytes(LinkDoctoredVol.gPedestrianRecord);
                hist.AddRecord(buffer, SIM_HistoryRecordType.SIM_PED_LINK_RECORD);
            }
        }
        #endregion Write Data en U /TtraHistoryManager

        #region 以下write 8coldata(WriteLinkInfos), stat(WriteStats)

        public void WriteLinkInfos(FileStream bf)
        {
            int DataSize = 1;

            // Header is a 4-byte value of 1 followed by a 4-byte block size, both in the machine's
            // byte order from BitConverter.
            bf.Write(BitConverter.GetBytes(DataSize), 0, 4);
            DataSize = DelphiFunctions.GetByteSize(GetType(), 2, "mLinkNodeId", "endMark", 0);           //不要改这个顺序！！！
            bf.Write(BitConverter.GetBytes(DataSize), 0, 4);

            // A zero-size block writes no payload, but every lane's info is still written after
            // it.
            if (DataSize > 0)
            {
                byte[] MyBuf = new byte[DataSize];
                DelphiFunctions.WriteByteData(this, MyBuf, 2, "mLinkNodeId", "endMark");      //这里重新起始位置2，这样才能与C++的数据对齐
                bf.Write(MyBuf, 0, DataSize);
            }

            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                mLanes[i].WriteLinkInfos(bf);
            }
        }

        public void WriteStats(FileStream bf)
        {
            // Runs one step past LN_RIGHT_TURN; for each direction, its own statistics are
            // followed by the change-direction statistics from each turn direction.
            for (DirectionEnum j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_RIGHT_TURN + 1; j++)
            {
                // Null entries are skipped with no placeholder, so the file layout depends on
                // which statistics exist.
                if (mDirectionsStatInfo[(int)j] != null)
                {
                    mDirectionsStatInfo[(int)j].WriteStatInfo(bf);
                }
                for (DirectionEnum k = DirectionEnum.LN_LEFT_TURN; k <= DirectionEnum.LN_RIGHT_TURN; k++)
                {
                    if (mChangeDirectionsStatInfo[(int)k, (int)j] != null)
                    {
                        mChangeDirectionsStatInfo[(int)k, (int)j].WriteStatInfo(bf);
                    }
                }
            }

            // Lane statistics follow all direction statistics, one per existing exit lane.
            for (int i = 0; i <= Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                if (mLanesStatInfo[i] != null)
                {
                    mLanesStatInfo[i].WriteStatInfo(bf);
                }
            }
        }

        #endregion 以下write 8coldata, LinkStats

        #region HighlightDetector

        public void HighlightDetector(int lnSel, int rowSel, WorldInfo wi)
        {
            LineInfo li = new LineInfo();

            // Pen width is a twentieth of the lane width in output units, e.g. width 120 with mul
            // 1 and div 1 gives 6.
            int penSize = (int)Math.Round((double)(mLanes[lnSel].Geometry.Width * wi.mWorldToOutputMul) / (wi.mWorldToOutputDiv * 20), MidpointRounding.ToEven);

            wi.mWorldOutputHandle.penColor = EFFECT1_COLOR;
            wi.mWorldOutputHandle.penSize = penSize;
            wi.mWorldOutputHandle.brush = wi.mWorldOutputHandle.penColor;

            // Nothing is drawn when DetectorLocation cannot place the detector on the lane.
            if (DetectorLocation(lnSel, mLanes[lnSel].mLDI.mDetectors[rowSel].mDetectorPosition,
                mLanes[lnSel].mLDI.mDetectors[rowSel].mDetectorSize, ref li))
            {
                li.x1 = li.x1 / 10;               //cannot be on the border lines
                li.x2 = li.x2 / 10;
                li.y1 = li.y1 / 10;               //cannot be on the border lines
                li.y2 = li.y2 / 10;
                linecalc6Unit.CalcLineInfo(ref li);
                LineCalcGraphics.DrawWorldLine(wi, li);
            }
        }

        #endregion HighlightDetector

        #region internal utilities

        /// <summary>
        /// Returns the station, along the link's draft exit line, where lane ln crosses this link's
        /// stop line. distUp receives the matching station along the draft entry line at the
        /// reverse link's stop line, or the exit station again when no reverse link exists.
        /// </summary>
        protected int GetLaneLineStation(int ln, ref int distUp)
        {
            #region code

            TLink reverseLink;
            int reverseApprId, reverseNodeId;
            int iTempVar;

            #endregion code

            #region declaration
            StationInfo pt0 = new StationInfo();
            PointInfo pt;
            LineInfo ln0, line0;
            #endregion

            pt = new PointInfo();

            #region execute

            ln0 = new LineInfo();
            line0 = new LineInfo();
            line0.p1 = Geometry.StopL;
            line0.p2 = Geometry.StopR;
            linecalc6Unit.CalcLineInfo(ref line0);
            Geometry.GetLaneExitLine(ln, ref ln0);
            // The lane line is shifted by half the lane width before it is crossed with the stop
            // line.
            linecalc6Unit.OffsetLine(ref ln0, mLanes[ln].Geometry.Width / 2);
            linecalc6Unit.CrossLines(ln0, line0, ref pt);

            // Lanes that feed the outgoing right-turn island use the island's start point instead
            // of the stop-line crossing.
            if (Geometry.BuiltOutgoingRTIsland && ln >= Geometry.LinkLanesNumberAtExit - Geometry.RTIslandLanesNumber)
            {
                pt = Geometry.RTOutStartRightPoint;
            }

            Geometry.GetLinkDraftExitLine(ref ln0);
            linecalc6Unit.PointToStationOffset(ln0, pt, ref pt0);

            iTempVar = pt0.station;
            CoreNode coreNode = mOwnerTObject.mCoreNode;
            reverseNodeId = coreNode.GetAdjacentNodeId(mLinkApproachId); //获取当前节点的相邻节点
            reverseApprId = coreNode.GetReverseApproachId(mLinkApproachId);


            // The reverse link is the link on the adjacent node that belongs to the reverse
            // approach.
            reverseLink = NetManagerHelper.gNetManager.mNodes[reverseNodeId].GetLink(reverseApprId);
            if (reverseLink != null)
            {
                line0.p1 = reverseLink.Geometry.StopL;
                line0.p2 = reverseLink.Geometry.StopR;
                linecalc6Unit.CalcLineInfo(ref line0);
                Geometry.GetLaneEntryLine(ln, ref ln0);
                linecalc6Unit.OffsetLine(ref ln0, mLanes[ln].Geometry.Width / 2);
                linecalc6Unit.CrossLines(ln0, line0, ref pt);
                if (reverseLink.Geometry.ReverseLinkHasIncomingRTI)
                {
                    // When that reverse link has an incoming right-turn island, the link on its
                    // right neighbor approach is used, and island lanes take that link's island
                    // finish point.
                    reverseApprId = NetManagerHelper.gNetManager.mNodes[reverseNodeId].mCoreNode.FindNeighborApproachId(reverseApprId, SIM_LeftRightTypeEnum.SIM_RIGHT);
                    reverseLink = NetManagerHelper.gNetManager.mNodes[reverseNodeId].GetLink(reverseApprId);
                    if (ln >= Geometry.LinkLanesNumberAtExit - reverseLink.Geometry.RTIslandLanesNumber)
                    {
                        pt = reverseLink.Geometry.RTOutFinishRightPoint;
                    }
                }

                Geometry.GetLinkDraftEntryLine(ref ln0);
                linecalc6Unit.PointToStationOffset(ln0, pt, ref pt0);

                distUp = pt0.station;

                return iTempVar;
            }
            else
            {
                // pt0 still holds the exit-side result here, so distUp equals the returned
                // station.
                distUp = pt0.station;
                return iTempVar;
            }

            #endregion execute
        }

        protected void AddRTIslandToScene(Scene img, bool bBack)
        {
            int lstep;
            LineInfo ln0;
            ln0 = new LineInfo();

            PointInfo refPt;
            PointInfo startPt;

            ln0.p1 = Geometry.RTRadiusCenterPoint;
            ln0.p2 = Geometry.RTOutRoadJuncturePoint;
            linecalc6Unit.CalcLineInfo(ref ln0);

            // Links without an outgoing right-turn island draw nothing.
            if (!Geometry.BuiltOutgoingRTIsland)
            {
                return;
            }

            // The back pass draws only the island surface; curbs are drawn on the other pass.
            if (bBack)
            {
                MakeRTIslandSurface(img);
                return;
            }

            //调整岛的右转岛弧线
            img.AddArc(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3],
                            Geometry.RTOutRightCurbRadius, Geometry.RTRadiusCenterPoint, Geometry.RTOutFinishRightPoint, Geometry.RTOutStartRightPoint);
            // Curb lines and arcs go on layer 3 with that layer's terrain item size.
            img.AddLine(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3],
                                Geometry.RTOutStartLeftPoint, Geometry.RTOutRoadJuncturePoint);
            img.AddLine(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3],
                                Geometry.RTOutRoadJuncturePoint, Geometry.RTOutFinishLeftPoint);
            img.AddArc(NetManagerHelper.gNetManager.mLayers[3], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3],
                            Geometry.RTOutLeftCurbRadius, Geometry.RTRadiusCenterPoint, Geometry.RTOutFinishLeftPoint, Geometry.RTOutStartLeftPoint);


            //如果岛屿大于1车道，则从出口动作点添加连续弧线
            if (Geometry.RTIslandLanesNumber > 1)
            {
                // Each extra island lane adds an arc whose radius grows by one lane width times
                // 10; the start and finish points are scaled along rays from the center by lstep /
                // radius, e.g. radius 300 and lane width 12 give 420 for i = 1, moving a point 300
                // units from the center to 420.
                for (int i = 1; i <= Geometry.RTIslandLanesNumber - 1; i++)
                {
                    lstep = Geometry.RTOutRightCurbRadius + mLinkApproach.lngrps[(byte)mLinkApproach.FindRightestDirection()].mLaneWidth * 10 * i;
                    startPt = default(PointInfo);
                    startPt = Geometry.RTRadiusCenterPoint;
                    startPt.x = startPt.x + DelphiFunctions.MulDiv(Geometry.RTOutStartRightPoint.x - Geometry.RTRadiusCenterPoint.x, lstep, Geometry.RTOutRightCurbRadius);
                    startPt.y = startPt.y + DelphiFunctions.MulDiv(Geometry.RTOutStartRightPoint.y - Geometry.RTRadiusCenterPoint.y, lstep, Geometry.RTOutRightCurbRadius);
                    refPt = default(PointInfo);
                    refPt = Geometry.RTRadiusCenterPoint;
                    refPt.x = refPt.x + DelphiFunctions.MulDiv(Geometry.RTOutFinishRightPoint.x - Geometry.RTRadiusCenterPoint.x, lstep, Geometry.RTOutRightCurbRadius);
                    refPt.y = refPt.y + DelphiFunctions.MulDiv(Geometry.RTOutFinishRightPoint.y - Geometry.RTRadiusCenterPoint.y, lstep, Geometry.RTOutRightCurbRadius);
                    // Lane divider arcs go on layer 2, below the curbs.
                    img.AddArc(NetManagerHelper.gNetManager.mLayers[2], -2, (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[2],
                        lstep, Geometry.RTRadiusCenterPoint, refPt, startPt);
                }
            }
        }

        #endregion internal utilities

        #region virtual

        public void CreateLanes()
        {
            // Every exit lane gets a new TLane and a new statistics object.
            for (int ln = 0; ln <= Geometry.LinkLanesNumberAtExit - 1; ln++)
            {
                DelphiFunctions.FreeAndNil(ref mLanes[ln]);
                mLanes[ln] = new TLane(mOwnerTObject, this, ln);
                mLanesStatInfo[ln] = new TStatInfo();
            }

            // Entries from the exit lane count up to SIM_MAX_LANE_ID are freed, so both arrays
            // must hold SIM_MAX_LANE_ID + 1 entries.
            for (int ln = Geometry.LinkLanesNumberAtExit; ln <= CommonConstants.SIM_MAX_LANE_ID; ln++)
            {
                DelphiFunctions.FreeAndNil(ref mLanes[ln]);
                //分开的指针销毁
                DelphiFunctions.FreeAndNil(ref mLanesStatInfo[ln]);
            }
        }

        protected virtual void GetLinkLanePoint(int lane_id, double dist, double posn, ref PointInfo pnt)
        {
            StationInfo sta = new StationInfo();

            LineInfo linf = new LineInfo();


            // An out-of-range lane leaves pnt unchanged.
            if (lane_id < 0 || lane_id >= Geometry.LinkLanesNumberAtExit)
            {
                return;
            }

            //lane_id为Link的车道编号，
            linf.p1 = mLanes[lane_id].Geometry.LaneEntryPoint;
            linf.p2 = mLanes[lane_id].Geometry.LaneExitPoint;

            linecalc6Unit.CalcLineInfo(ref linf);
            // posn 0 gives an offset of -width/2, 0.5 gives the lane line itself and 1 gives
            // +width/2.
            sta.offset = (int)Math.Round(Convert.ToDouble(mLanes[lane_id].Geometry.Width * (posn - 0.5)), MidpointRounding.ToEven);
            sta.station = (int)Math.Round(dist, MidpointRounding.ToEven);

            if (Geometry.InputLinkLength != Geometry.LinkLength && Geometry.InputLinkLength > 0)
            {
                // Rescales the input distance to the drawn length, e.g. dist 500 with LinkLength
                // 900 and InputLinkLength 1000 gives 450.
                sta.station = (int)Math.Round(dist * Geometry.LinkLength / Geometry.InputLinkLength, MidpointRounding.ToEven);
            }

            linecalc6Unit.StationOffsetToPoint(linf, sta, ref pnt);
        }

        protected virtual void MakeLaneShape(Scene img, int ln, Color clr)
        {
            StationInfo sta = new StationInfo();

            LineInfo ln_L0, ln_R0, ln_OP;
            ln_L0 = new LineInfo();
            ln_R0 = new LineInfo();
            ln_OP = new LineInfo();

            PointInfo[] pts = new PointInfo[4];

            ln_L0.p1 = mLanes[ln].Geometry.LaneEntryPoint;
            ln_L0.p2 = mLanes[ln].Geometry.LaneExitPoint;

            linecalc6Unit.CalcLineInfo(ref ln_L0);


            // The left reserved-lane entry/exit outline points form the line that closes the
            // polygon's near end.
            ln_R0.p1 = Geometry.OutlinePnts[(int)OutlinePointsEnum.SIM_OP_L_RESV_LN_ENTRY];
            ln_R0.p2 = Geometry.OutlinePnts[(int)OutlinePointsEnum.SIM_OP_L_RESV_LN_EXIT];


            linecalc6Unit.CalcLineInfo(ref ln_R0);

            ln_OP.p1 = Geometry.OutlinePnts[(int)OutlinePointsEnum.SIM_OP_R_RESV_LN_EXIT];
            ln_OP.p2 = Geometry.OutlinePnts[(int)OutlinePointsEnum.SIM_OP_EXIT];

            linecalc6Unit.CalcLineInfo(ref ln_OP);

            // A zero-length reserved-lane line is given an end point one lane width away in both
            // axes, so it has a direction to cross.
            if (ln_R0.length == 0)
            {
                ln_L0.p1 = mLanes[ln].Geometry.LaneEntryPoint;
                ln_L0.p2 = mLanes[ln].Geometry.LaneExitPoint;

                ln_R0.x2 = ln_R0.x1 + mLanes[ln].Geometry.Width;
                ln_R0.y2 = ln_R0.y1 + mLanes[ln].Geometry.Width;

                linecalc6Unit.CalcLineInfo(ref ln_R0);
            }

            // The lane line is shifted half a width one way for the first edge; the later
            // full-width shift gives the opposite edge.
            linecalc6Unit.OffsetLine(ref ln_L0, -mLanes[ln].Geometry.Width / 2);
            linecalc6Unit.CrossLines(ln_L0, ln_R0, ref pts[0]);

            if (mLanes[ln].Geometry.LaneStorageLength > 0)
            {
                // A storage lane ends its far side at LinkLength minus the storage length, e.g.
                // 1000 - 300 = 700; without storage the edge is cut by the exit outline line.
                sta.station = Geometry.LinkLength - mLanes[ln].Geometry.LaneStorageLength;
                sta.offset = 0;
                linecalc6Unit.StationOffsetToPoint(ln_L0, sta, ref pts[1]);
            }
            else
            {
                linecalc6Unit.CrossLines(ln_L0, ln_OP, ref pts[1]);
            }
            linecalc6Unit.OffsetLine(ref ln_L0, mLanes[ln].Geometry.Width);
            if (mLanes[ln].Geometry.LaneStorageLength > 0)
            {
                linecalc6Unit.StationOffsetToPoint(ln_L0, sta, ref pts[2]);
            }
            else
            {
                linecalc6Unit.CrossLines(ln_L0, ln_OP, ref pts[2]);
            }
            linecalc6Unit.CrossLines(ln_L0, ln_R0, ref pts[3]);

            //这里的Pts里的xy坐标形状有些类似于梯形的四个点
            //AddPolygon的最后一个参数为点的个数，4个点
            img.AddPolygon(null, clr.ColorToInt(), pts, 4);
        }

        #endregion
    }
}
