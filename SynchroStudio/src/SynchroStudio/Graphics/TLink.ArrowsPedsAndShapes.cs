/*
 * Builds what a link between two intersections draws on a Scene: lane arrow anchors, pedestrian
 * markers with animation frames, the volume diagram, hot-spot areas, the right-turn island
 * (porkchop) surface with its stop bar, and detector outlines. Each method reads the link's
 * Geometry and project parameters and works in station/offset coordinates along a reference line
 * through linecalc6Unit or LineCalcFloatUnitUnit. Results go out through ref parameters or as
 * polygons added to the Scene on layers of the global net manager.
 */
using System;
using static System.Math;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;

namespace SynchroStudio.Graphics
{
	/// <summary>
	/// Represent a link between two intersections
	/// </summary>
	public partial class TLink : TVehSortedList, IDisposable
	{
		/// <summary>
		/// Finds where the arrow of lane lane_id sits. bezPt gets the point, sbUpExt how far it
		/// lies past the end of the lane exit line (station minus line length), and station the
		/// same point measured as the rounded InputLinkLength plus sbUpExt. For a lane index
		/// outside 0..LinkLanesNumberAtExit-1 nothing is written.
		/// </summary>
		private void GetArrowPosition(int lane_id, bool bInside, ref LineInfo liA, ref PointInfo bezPt, ref int sbUpExt, ref int station, bool is_porkchop)
		{
            StationInfo stationInfo = default(StationInfo);
            LineInfo li_stopStop = default(LineInfo);

            bool flag = lane_id >= 0 && lane_id < this.Geometry.LinkLanesNumberAtExit;
			if (flag)
			{
				this.Geometry.GetLaneExitLine(lane_id, ref liA);
				linecalc6Unit.CalcLineInfo(ref liA);

                bool flag2 = bInside;
				if (flag2)
				{
					// When bInside is set, the reference line moves half this lane's width to the
					// negative-offset side.
					linecalc6Unit.OffsetLine(ref liA, - this.mLanes[lane_id].Geometry.Width / 2);
				}
				bool flag3 = is_porkchop;

                if (flag3)
				{
					// Porkchop case: the island's start-right point is projected onto the lane
					// line with its offset dropped, giving the foot point on the line. Here
					// sbUpExt is not clamped and can be negative.
					linecalc6Unit.PointToStationOffset(liA, this.Geometry.RTOutStartRightPoint, ref stationInfo);
					stationInfo.offset = 0;
					linecalc6Unit.StationOffsetToPoint(liA, stationInfo, ref bezPt);
					sbUpExt = stationInfo.station - liA.length;
					station = (int)Math.Round(this.Geometry.InputLinkLength, MidpointRounding.ToEven) + sbUpExt;
				}
				else
				{
					li_stopStop.p1 = this.Geometry.StopL;
					li_stopStop.p2 = this.Geometry.StopR;
					linecalc6Unit.CalcLineInfo(ref li_stopStop);
					// Otherwise the arrow goes where the lane line crosses the stop line
					// StopL-StopR.
					linecalc6Unit.CrossLines(liA, li_stopStop, ref bezPt);
					linecalc6Unit.PointToStationOffset(liA, bezPt, ref stationInfo);
					sbUpExt = stationInfo.station - liA.length;
					// station is taken before the clamp below. For example, line length 1000,
					// crossing at station 950 and InputLinkLength 1200.4 give sbUpExt -50 and
					// station 1150, and sbUpExt then becomes 0.
					station = (int)Math.Round(this.Geometry.InputLinkLength, MidpointRounding.ToEven) + sbUpExt;
					bool flag4 = sbUpExt < 0;
					if (flag4)
					{
						sbUpExt = 0;
					}
				}
			}
		}

		/// <summary>
		/// Places one pedestrian of kind n walking in direction j as a short two-point segment in
		/// pi.pts and picks its frame. interplt adds (100 - interplt)/20 life units to
		/// mPedestrianRemainLife[n, j], so 0 adds 5 and 100 adds none.
		/// </summary>
		private void GetPedPosn(SIM_PedestrianType n, SIM_PedestrianDirection j, int interplt, ref TPedInfo pi)
		{
			LineInfo li_ped = default(LineInfo);
			StationInfoF si_ped = default(StationInfoF);
			double remainlen = 0.0;
			li_ped.p1 = this.Geometry.PedestrianPnts[0];
			li_ped.p2 = this.Geometry.PedestrianPnts[1];
			linecalc6Unit.CalcLineInfo(ref li_ped);
			// For example, remaining life 3, interplt 40, path length 600 and walk duration 10
			// give (60 + 60) * 600 / 200 = 360. The result is then clamped to
			// 0..PedestrianPathLength.
			remainlen = (double)((this.mPedestrianRemainLife[(int)n, (int)j] * 20 + (100 - interplt)) * this.Geometry.PedestrianPathLength) / (double)(20 * this.Geometry.PedestrianWalkDuration);
			bool flag = remainlen < 0.0;
			if (flag)
			{
				remainlen = 0.0;
			}
			bool flag2 = remainlen > (double)this.Geometry.PedestrianPathLength;
			if (flag2)
			{
				remainlen = (double)this.Geometry.PedestrianPathLength;
			}

			// Left-to-right walkers count from the far end on the positive-offset side, and the
			// second point lies three offsets further along. Right-to-left walkers use the length
			// directly, on the negative side, stepping back.
			bool flag3 = j == SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT;
			if (flag3)
			{
				si_ped.station = (double)this.Geometry.PedestrianPathLength - remainlen;
                si_ped.offset = SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset;
                LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_ped, ref pi.pts[0]);

                si_ped.station = si_ped.station + SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset * 3.0;
                LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_ped, ref pi.pts[1]);
			}
			else
			{
				si_ped.station = remainlen;
				si_ped.offset = -SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset;
				LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_ped, ref pi.pts[0]);

				si_ped.station = si_ped.station - SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset * 3.0;
				LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_ped, ref pi.pts[1]);
			}
			
            // The frame cycles 0..5 as the second point's rounded station advances 30 units
            // (metric) or 10. For example, station 240 metric gives 8 % 6 = 2.
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
			{
				pi.frame = (short)(Abs((int)Math.Round(si_ped.station, MidpointRounding.ToEven) / 30) % 6);
			}
			else
			{
				pi.frame = (short)(Abs((int)Math.Round(si_ped.station, MidpointRounding.ToEven) / 10) % 6);
			}
		}

		/// <summary>
		/// Slice version of GetPedPosn: pts[0] is the interplt-0 position and pts[1] the position
		/// from remaining life alone, and speed comes from gPedSpeed. A ready pedestrian, or one
		/// whose two clamped lengths are equal, is standing: speed 0, with pts[1] one three-offset
		/// step away.
		/// </summary>
		private void GetPedSlicePosnSpeed(SIM_PedestrianType n, SIM_PedestrianDirection j, ref TPedInfo pedi)
		{
			LineInfo li_ped = default(LineInfo);
			StationInfoF si_sideWalk = default(StationInfoF);
			double remainlen = 0.0;
			double remainlen2 = 0.0;
			pedi.speed = (short)Math.Round(Convert.ToDouble(SynchroDesktopSession.ProjectModel.ProjectParameters.gPedSpeed), MidpointRounding.ToEven);
			li_ped.p1 = this.Geometry.PedestrianPnts[0];
			li_ped.p2 = this.Geometry.PedestrianPnts[1];
			linecalc6Unit.CalcLineInfo(ref li_ped);
			// With remaining life 3, path 600 and duration 10, remainlen is 160 * 600 / 200 = 480
			// and remainlen2 is 180.
			remainlen = (double)((this.mPedestrianRemainLife[(int)n, (int)j] * 20 + 100) * this.Geometry.PedestrianPathLength) / (double)(20 * this.Geometry.PedestrianWalkDuration);
			remainlen2 = (double)(this.mPedestrianRemainLife[(int)n, (int)j] * 20 * this.Geometry.PedestrianPathLength) / (double)(20 * this.Geometry.PedestrianWalkDuration);
			bool flag = remainlen < 0.0;
			if (flag)
			{
				remainlen = 0.0;
			}
			bool flag2 = remainlen2 < 0.0;
			if (flag2)
			{
				remainlen2 = 0.0;
			}
			bool flag3 = remainlen > (double)this.Geometry.PedestrianPathLength;
			if (flag3)
			{
				remainlen = (double)this.Geometry.PedestrianPathLength;
			}
			bool flag4 = remainlen2 > (double)this.Geometry.PedestrianPathLength;
			if (flag4)
			{
				remainlen2 = (double)this.Geometry.PedestrianPathLength;
			}
			bool flag5 = j == SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT;
            if (flag5)
			{
				si_sideWalk.offset = SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset;
				si_sideWalk.station = (double)this.Geometry.PedestrianPathLength - remainlen;
				LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_sideWalk, ref pedi.pts[0]);
				// Equal lengths arise when clamping cuts both to 0 or both to the path length.
				bool flag6 = n == SIM_PedestrianType.SIM_READY_PED || remainlen == remainlen2;
                if (flag6)
				{
                    pedi.speed = 0;
					si_sideWalk.station = si_sideWalk.station + SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset * 3.0;
				}
				else
				{
					si_sideWalk.station = (double)this.Geometry.PedestrianPathLength - remainlen2;
				}
				LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_sideWalk, ref pedi.pts[1]);
			}
			else
			{
				si_sideWalk.offset = -SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset;
				si_sideWalk.station = remainlen;
				LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_sideWalk, ref pedi.pts[0]);
				bool flag7 = n == SIM_PedestrianType.SIM_READY_PED || remainlen == remainlen2;
                if (flag7)
				{
					pedi.speed = 0;
					si_sideWalk.station = si_sideWalk.station - SynchroDesktopSession.ProjectModel.ProjectParameters.gPedOffset * 3.0;
				}
				else
				{
					si_sideWalk.station = remainlen2;
				}
				LineCalcFloatUnitUnit.StationOffsetToPointIF(li_ped, si_sideWalk, ref pedi.pts[1]);
			}
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
			{
				pedi.frame = (short)(Abs((int)Math.Round(si_sideWalk.station, MidpointRounding.ToEven) / 30) % 6);
			}
			else
			{
				pedi.frame = (short)(Abs((int)Math.Round(si_sideWalk.station, MidpointRounding.ToEven) / 10) % 6);
			}
		}

		/// <summary>
		/// Replaces VolDiagram with a new diagram and draws it, unless the project is a SimTraffic
		/// launch. The flag set by FindVolDiagramLineInfo goes to SetVolDiagramPosition along with
		/// the line.
		/// </summary>
		private void MakeDiagram(Scene scene)
		{
            bool flag;

            LineInfo li_draw;

            flag = false;

            bool isSimTrafficLaunch = SynchroDesktopSession.ProjectModel.IsSimTrafficLaunch;

            bool flag2 = isSimTrafficLaunch;
			if (!flag2)
			{
                this.VolDiagram = new TVolDiagram(this.mLinkApproach, (CoreNetwork)this.mLinkApproach.mApproachNet);
				li_draw = this.FindVolDiagramLineInfo(ref flag, -1.0);
				linecalc6Unit.CalcLineInfo(ref li_draw);
				this.VolDiagram.SetVolDiagramPosition(li_draw, flag, this.mLinkApproach.mVolDiagramSwitchPosition);
				bool builtOutgoingRTIsland = this.Geometry.BuiltOutgoingRTIsland;
				if (builtOutgoingRTIsland)
				{
					this.VolDiagram.mVolDiagramSetBackDr = - (this.Geometry.DownRTIToNodeDist - this.Geometry.LinkExitToNode);
				}
                this.VolDiagram.DrawVolDiagram(scene, NetManagerHelper.gNetManager.mLayers[14],
                    NetManagerHelper.gNetManager.mDiagramTextStyle, NetManagerHelper.gNetManager.mLayers[0],
                    NetManagerHelper.gNetManager.mNetTerrainItemsVisible[0]);
			}
		}

		/// <summary>
		/// Fills the area spanning lanes ln1 to ln2, from dist to dist + leng before
		/// InputLinkLength, in clr. Corners run up ln1 and back down ln2 so the outline does not
		/// cross itself. For example, length 1000, dist 50 and leng 200 span stations 950 to 750.
		/// </summary>
		private void MakeHotSpotShape(Scene img, int ln1, int ln2, int dist, int leng, System.Windows.Media.Color clr)
		{
			PointInfo[] pr = new PointInfo[4];
			GetLinkLanePoint(ln1, this.Geometry.InputLinkLength - (double)dist, 0.0, ref pr[0]);
			GetLinkLanePoint(ln1, this.Geometry.InputLinkLength - (double)dist - (double)leng, 0.0, ref pr[1]);
			GetLinkLanePoint(ln2, this.Geometry.InputLinkLength - (double)dist - (double)leng, 1.0, ref pr[2]);
			GetLinkLanePoint(ln2, this.Geometry.InputLinkLength - (double)dist, 1.0, ref pr[3]);
			img.AddPolygon(null, ColorExtensions.ColorToInt(clr), pr, 4);
		}

		/// <summary>
		/// Triangulates the surface beside an outgoing right-turn island and, if visible, its stop
		/// bar. The outer curb is walked around RTRadiusCenterPoint in 10-degree steps as three
		/// arcs: start to middle start, the middle stretch where both curbs run side by side, and
		/// on to PorkchopEndAngle. Each point is center + (sin a, cos a) * radius, and z is
		/// interpolated linearly per arc.
		/// </summary>
		private void MakeRTIslandSurface(Scene img)
		{
			StationInfo si_ext = default(StationInfo);
			LineInfo liA = default(LineInfo);
			int circlArrayInd = 0;
			int MiddleArrayInd;
			double angle = 0.0;
			double dZ = 0.0;
			double rInRad, rOutRad;
			// Sizes allow about 36 middle steps and 18 steps per outer arc, plus closing points.
			PointInfo[] RTILeftCurbPoints = new PointInfo[37];
			PointInfo[] RTIRightCurbPoints = new PointInfo[37];
			PointInfo[] RTIOutBeforeMiddleCurbPoints = new PointInfo[19];
			int RTIOutBeforeMiddleCurbPointsCount = 0;
			PointInfo[] RTIOutAfterMiddleCurbPoints = new PointInfo[19];
			int RTIOutAfterMiddleCurbPointsCount = 0;
			PointInfo[] SurfPts = new PointInfo[3];
			PointInfo[] SpPTs = new PointInfo[4];
			bool flag = !this.Geometry.BuiltOutgoingRTIsland;
			if (!flag)
			{
				// Equal start and end angles leave no arc, so nothing is drawn.
				bool flag2 = this.Geometry.PorkchopStartAngle == this.Geometry.PorkchopEndAngle;
				if (!flag2)
				{
					rInRad = this.Geometry.RTOutLeftCurbRadius;
					rOutRad = this.Geometry.RTOutRightCurbRadius;


                    int nodeId = mOwnerTObject.mCoreNode.mNodeId;
                    int nodeType = mOwnerTObject.mCoreNode.GetIntType(mOwnerTObject.mCoreNode);
                    int approachId = mLinkApproachId;


                    double angleStretch = 0.0;
					// For example, a stretch of 0.5 rad runs at 0, 10 and 20 degrees, filling
					// indices 0 to 2; the closing point then goes to index 3.
					while (angleStretch < this.Geometry.PorkchopAngleStretch)
					{
						angle = this.Geometry.PorkchopMiddleStartAngle + angleStretch;
						RTILeftCurbPoints[circlArrayInd].x = (int)Math.Round(Convert.ToDouble(Math.Sin(angle) * rInRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.x;
						RTILeftCurbPoints[circlArrayInd].y = (int)Math.Round(Convert.ToDouble(Math.Cos(angle) * rInRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.y;
						RTILeftCurbPoints[circlArrayInd].z = this.Geometry.PorkchopStartZ + (int)Math.Round(Convert.ToDouble(this.Geometry.PorkchopZcoef * angleStretch), MidpointRounding.ToEven);
						RTIRightCurbPoints[circlArrayInd].x = (int)Math.Round(Convert.ToDouble(Math.Sin(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.x;
						RTIRightCurbPoints[circlArrayInd].y = (int)Math.Round(Convert.ToDouble(Math.Cos(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.y;
						RTIRightCurbPoints[circlArrayInd].z = RTILeftCurbPoints[circlArrayInd].z;
						circlArrayInd++;
						angleStretch += 0.17453292519943295;
					}

					// End points snap to the island's exact start and finish points.
					// MiddleArrayInd keeps the last index for the strip and the second arc.
					RTILeftCurbPoints[0] = this.Geometry.RTOutStartLeftPoint;
					angle = this.Geometry.PorkchopMiddleStartAngle + this.Geometry.PorkchopAngleStretch;

					RTILeftCurbPoints[circlArrayInd] = this.Geometry.RTOutFinishLeftPoint;
					RTIRightCurbPoints[circlArrayInd].x = (int)Math.Round(Convert.ToDouble(Math.Sin(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.x;
					RTIRightCurbPoints[circlArrayInd].y = (int)Math.Round(Convert.ToDouble(Math.Cos(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.y;
					RTIRightCurbPoints[circlArrayInd].z = RTILeftCurbPoints[circlArrayInd].z;
					MiddleArrayInd = circlArrayInd;
					RTIOutBeforeMiddleCurbPoints[0] = this.Geometry.RTOutStartRightPoint;

					bool sameStartAngles = this.Geometry.PorkchopMiddleStartAngle == this.Geometry.PorkchopStartAngle;
					if (sameStartAngles)
					{
						dZ = 0.0;
					}
					else
					{
						// The slope runs from the start-right z to the first middle right-curb z,
						// so the arcs meet. Equal angles give a flat arc and avoid dividing by
						// zero.
						dZ = (double)(RTIRightCurbPoints[0].z - this.Geometry.RTOutStartRightPoint.z) / (this.Geometry.PorkchopMiddleStartAngle - this.Geometry.PorkchopStartAngle);
					}
					// Starts at 1 because index 0 holds the start-right point. It ends as the
					// closing point's index, which is the segment count copied into
					// RTIOutBeforeMiddleCurbPointsCount.
					RTIOutAfterMiddleCurbPointsCount = 1;
					angle = this.Geometry.PorkchopStartAngle + 0.17453292519943295;
					while (angle < this.Geometry.PorkchopMiddleStartAngle)
					{
						RTIOutBeforeMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount].x = (int)Math.Round(Convert.ToDouble(Math.Sin(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.x;
						RTIOutBeforeMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount].y = (int)Math.Round(Convert.ToDouble(Math.Cos(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.y;
						RTIOutBeforeMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount].z = (int)Math.Round(Convert.ToDouble(this.Geometry.RTOutStartRightPoint.z + dZ * (angle - this.Geometry.PorkchopStartAngle)), MidpointRounding.ToEven);
						RTIOutAfterMiddleCurbPointsCount++;
						angle += 0.17453292519943295;
					}
					RTIOutBeforeMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount] = RTIRightCurbPoints[0];
					RTIOutBeforeMiddleCurbPointsCount = RTIOutAfterMiddleCurbPointsCount;
					RTIOutAfterMiddleCurbPoints[0] = RTIRightCurbPoints[MiddleArrayInd];
					// This is the second arc's span; spans under 1E-05 rad get a flat slope.
					angle = this.Geometry.PorkchopEndAngle - this.Geometry.PorkchopMiddleStartAngle - this.Geometry.PorkchopAngleStretch;

					bool noAngleSpan = Math.Abs(angle) < 1E-05;
					if (noAngleSpan)
					{
						dZ = 0.0;
					}
					else
					{
						dZ = (double)(this.Geometry.RTOutFinishRightPoint.z - RTIRightCurbPoints[MiddleArrayInd].z) / angle;
					}
					RTIOutAfterMiddleCurbPointsCount = 1;
					angle = this.Geometry.PorkchopMiddleStartAngle + this.Geometry.PorkchopAngleStretch + 0.17453292519943295;
					while (angle < this.Geometry.PorkchopEndAngle)
					{
						RTIOutAfterMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount].x = (int)Math.Round(Convert.ToDouble(Math.Sin(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.x;
						RTIOutAfterMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount].y = (int)Math.Round(Convert.ToDouble(Math.Cos(angle) * rOutRad), MidpointRounding.ToEven) + this.Geometry.RTRadiusCenterPoint.y;
						RTIOutAfterMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount].z = (int)Math.Round(Convert.ToDouble(RTIRightCurbPoints[MiddleArrayInd].z + dZ * (angle - this.Geometry.PorkchopMiddleStartAngle - this.Geometry.PorkchopAngleStretch)), MidpointRounding.ToEven);
						RTIOutAfterMiddleCurbPointsCount++;
						angle += 0.17453292519943295;
					}
					RTIOutAfterMiddleCurbPoints[RTIOutAfterMiddleCurbPointsCount] = this.Geometry.RTOutFinishRightPoint;
					for (int i = 0; i <= RTIOutBeforeMiddleCurbPointsCount - 1; i++)
					{
						SurfPts[0] = RTIOutBeforeMiddleCurbPoints[i];
						SurfPts[1] = RTIOutBeforeMiddleCurbPoints[i + 1];
						SurfPts[2] = RTILeftCurbPoints[0];
						img.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, SurfPts, 3);
					}

                    // Each middle step adds two layer-1 triangles between the curbs and one
                    // layer-11 triangle from RTOutRoadJuncturePoint.
                    int j = 1;
					while (j <= MiddleArrayInd)
					{
						SurfPts[0] = RTILeftCurbPoints[j];
						SurfPts[1] = RTIRightCurbPoints[j - 1];
						SurfPts[2] = RTIRightCurbPoints[j];
                        img.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, SurfPts, 3);
						SurfPts[0] = RTILeftCurbPoints[j];
						SurfPts[1] = RTILeftCurbPoints[j - 1];
						SurfPts[2] = RTIRightCurbPoints[j - 1];
						img.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, SurfPts, 3);
						SurfPts[0] = this.Geometry.RTOutRoadJuncturePoint;
						SurfPts[1] = RTILeftCurbPoints[j];
						SurfPts[2] = RTILeftCurbPoints[j - 1];
						img.AddPolygon(NetManagerHelper.gNetManager.mLayers[11], -2, SurfPts, 3);
						j++;
					}
					for(int i = 0; i <= RTIOutAfterMiddleCurbPointsCount - 1; i++)
					{
						SurfPts[0] = RTIOutAfterMiddleCurbPoints[i];
						SurfPts[1] = RTIOutAfterMiddleCurbPoints[i + 1];
						SurfPts[2] = RTILeftCurbPoints[MiddleArrayInd];
						img.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, SurfPts, 3);
					}
					bool stopBarVisible = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[5];

					if (stopBarVisible)
					{
						byte rightChannelType = mLinkApproach.mRightChannelType;
						// Below 3 the uint cast wraps, so only channel types 1, 3 and 4 pass.
						if((rightChannelType == 1) || ((uint)(rightChannelType - 3) <= 1U))
						{
							SpPTs[0] = this.Geometry.RTOutFinishLeftPoint;
							SpPTs[1] = RTIRightCurbPoints[MiddleArrayInd];
							// The bar runs from the finish-left point to the last outer-curb
							// point, then back along the curb by mNetTerrainItemsSizes[5].
							// SpPTs[3] keeps SpPTs[0]'s offset, and offset 0 puts SpPTs[2] on the
							// curb.
							liA.p1 = RTIRightCurbPoints[MiddleArrayInd];
							bool hasMiddlePoints = MiddleArrayInd > 0;
							if (hasMiddlePoints)
							{
								liA.p2 = RTIRightCurbPoints[MiddleArrayInd - 1];
							}
							else
							{
								liA.p2 = this.Geometry.RTOutStartRightPoint;
							}
							linecalc6Unit.CalcLineInfo(ref liA);
							linecalc6Unit.PointToStationOffset(liA, SpPTs[0], ref si_ext);
							si_ext.station = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[5];
							linecalc6Unit.StationOffsetToPoint(liA, si_ext, ref SpPTs[3]);
							si_ext.offset = 0;
							linecalc6Unit.StationOffsetToPoint(liA, si_ext, ref SpPTs[2]);
							SpPTs[0].z++;
							SpPTs[1].z++;
							SpPTs[2].z++;
							SpPTs[3].z++;
							TrianglesHelper.SlicePolygon(SpPTs, 4, img, NetManagerHelper.gNetManager.mLayers[5], nodeId, approachId, nodeType, "RTI Stopbar Points", -2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Outlines a detector along li from station 0 to li.length at plus and minus 0.17 * wid,
		/// rounded to even. For example, wid 120 gives 20.4, rounded to 20, so the outline is 40
		/// wide.
		/// </summary>
		private void PaintDetector(Scene img, int wid, LineInfo li)
		{
			StationInfo si_Ext = default(StationInfo);
			PointInfo[] pr = new PointInfo[4];
			si_Ext.station = 0;
			si_Ext.offset = (int)Math.Round(Convert.ToDouble(wid * 0.17), MidpointRounding.ToEven);
			linecalc6Unit.StationOffsetToPoint(li, si_Ext, ref pr[0]);
			si_Ext.offset = (int)(- Math.Round(Convert.ToDouble(wid * 0.17), MidpointRounding.ToEven));
			linecalc6Unit.StationOffsetToPoint(li, si_Ext, ref pr[1]);
			si_Ext.station = li.length;
			linecalc6Unit.StationOffsetToPoint(li, si_Ext, ref pr[2]);
			si_Ext.offset = (int)Math.Round(Convert.ToDouble(wid * 0.17), MidpointRounding.ToEven);
			linecalc6Unit.StationOffsetToPoint(li, si_Ext, ref pr[3]);
			img.AddPolyline(NetManagerHelper.gNetManager.mLayers[10], -2, pr, 4, 0, true);
		}

		private delegate void DrawLaneArrow_addArrow(PointInfo[] ptArray);

		private delegate void DrawLaneArrow_addArrowMirror(PointInfo[] ptArray);
	}
}
