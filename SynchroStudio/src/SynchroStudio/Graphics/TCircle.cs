/*
 * Models a roundabout node: it draws the circle into a scene and decides when waiting vehicles may
 * enter. AddNodeToScene either collects the outer curb outline and fills the carriageway (bBack)
 * or draws curbs, lane dashes and lane-guide curves. SetupTrackingTable rebuilds mCircleVehList
 * from vehicles already on the circle paths and vehicles approved near the entries.
 * IncrementNodeTime then checks each pending vehicle against its approach's yield or stop
 * distances. For non-free approaches it calls CircleConflictingVehs, which tests pedestrians and
 * angular gaps against that list. ClearGapTimes empties the list, so conflict checks only see
 * entries added since the last rebuild.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudio.Graphics;
using System;

namespace SynchroStudio.Graphics
{

#pragma warning disable CS8618, CS8602, CS0168, CS0219, CS8600

	public class TCircle : TUnsig, IDisposable
	{
		/// <summary>
		/// Narrows the base geometry to the roundabout type by casting base.Geometry; reading this
		/// throws if the base geometry is of another type.
		/// </summary>
		new public SynchroStudioCore.Models.V12.Geometry.RoundaboutGeometry Geometry
        {
			get { return (SynchroStudioCore.Models.V12.Geometry.RoundaboutGeometry)base.Geometry; }
		}


		/// <summary>
		/// Circulating speed limit in internal speed units, set once in the constructor from the
		/// node scenario and the network's unit system; CircleConflictingVehs caps its projected
		/// entry speed with it.
		/// </summary>
		public int speedLimit;

		/// <summary>
		/// Tracking table of vehicles on or about to join the circle. SetupTrackingTable refills
		/// it, ClearGapTimes empties it, CircleConflictingVehs reads it, and Dispose frees it.
		/// </summary>
		public TVehInfoList mCircleVehList;

		public static TCircle CreateNode(int i)
		{
			return new TCircle(i);
		}

        public TCircle(int i) : base(i)
        {
            // MulDiv multiplies then divides, keeping the product exact before the division. For a
            // scenario circspeed of 30, the metric branch gives 30*100000/3600 = 833 and the
            // imperial branch gives 30*52800/3600 = 440.
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                speedLimit = DelphiFunctions.MulDiv(mCoreNode.nodeScenario.circspeed, 100000, 3600);
            }
            else
            {
                speedLimit = DelphiFunctions.MulDiv(mCoreNode.nodeScenario.circspeed, 52800, 3600);
            }
            mCircleVehList = new TVehInfoList();
        }

        /// <summary>
        /// Runs only once per instance: disposedValue guards against a second release. Managed
        /// state (the vehicle list) is freed only when disposing, and the base class is always
        /// released before the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    DelphiFunctions.FreeAndNil(ref this.mCircleVehList);
                }
                base.Dispose(disposing);
                this.disposedValue = true;
            }
        }

		/// <summary>
		/// Returns the approach id that the geometry's RightDirectAppId table maps to the given
		/// approach; the argument indexes that table directly, with no range check here.
		/// </summary>
		public int NextDirectApproachId(int approach_id)
		{
			return Geometry.RightDirectAppId[approach_id];
		}


		/// <summary>
		/// Node geometry is drawn only at the layer whose z equals the node elevation; links and
		/// the node name are added for every z. With bBack set, curb curves are gathered into pts
		/// to fill the carriageway; otherwise they are drawn as lines along with lane markings.
		/// </summary>
		public override void AddNodeToScene(Scene scene, bool bBack, SIM_PaintingPrinting prn, int z)
		{
			bool simulation;
			// Simulation scenes fill the carriageway with small quads or triangles; other scenes
			// fill it with one outlined polygon.
			if (scene is SimSceneFile)
			{
				simulation = true;
			}
			else
			{
				simulation = false;
			}

			if (z == Geometry.NodeElevation)
			{
				// Shared point buffer. The simulation fill writes island projections into
				// pts[nPts..2*nPts-1], so it only holds an outline of at most 200 points.
				PointInfo[] pts = new PointInfo[400];
				int nPts = 0;
				PointInfo[] pp = new PointInfo[4];
				LineInfo x = default, y = default, v = default, w = default, ac = default, ai = default;
				TCirclePathPoint path_d = default;
				int StartExitTimeInterval = 0, EndExitTimeInterval = 0, EndSourceTimeInterval = 0;

				// Visits approaches in eight-direction order from LeftApproachByEights(1, nn) with
				// nn counting down. Each approach with a nonzero total curb offset adds the curb
				// segment from its exit to the next such approach on its left, so consecutive
				// segments chain into one closed outline.
				for (int nn = 7; nn >= 0; nn--)
				{
					int n = GrapHelpUnitUnit.LeftApproachByEights(1, nn);
					if (mNodeLinks[n] != null && mNodeLinks[n].Geometry.LinkEntryRightCurbeOffset + mNodeLinks[n].Geometry.LinkExitRightCurbeOffset != 0)
					{
						int i = Geometry.FindNeighborLinkId(n, SIM_LeftRightTypeEnum.SIM_LEFT);
						// Steps further left past approaches with no curb offset; the test against
						// n ends the search after one full turn.
						while (mNodeLinks[i].Geometry.LinkEntryRightCurbeOffset + mNodeLinks[i].Geometry.LinkExitRightCurbeOffset == 0)
						{
							i = Geometry.FindNeighborLinkId(i, SIM_LeftRightTypeEnum.SIM_LEFT);
							if (i == n) break;
						}

						// Right-direct approaches join the two stop-bar corners with a single
						// Bezier. Other approaches go exit curve, then island-side arc, then entry
						// curve.
						if (Geometry.IsRightDirect[n])
						{
							Geometry.GetApproachDraftExitLine(n, ref x);
							linecalc6Unit.OffsetLine(ref x, mNodeLinks[n].Geometry.LinkExitRightCurbeOffset);
							pp[0] = mNodeLinks[n].Geometry.StopR;

							Geometry.GetReverceApproachDraftEntryBaseline(i, ref y);
							linecalc6Unit.OffsetLine(ref y, -mNodeLinks[i].Geometry.LinkEntryRightCurbeOffset);
							pp[3] = mNodeLinks[i].Geometry.StopL;

							// Guide lines are flattened to the node elevation before their line
							// info is computed, so the Bezier lies in the node plane.
							x.z1 = Geometry.NodePoint.z;
							x.z2 = Geometry.NodePoint.z;
							y.z1 = Geometry.NodePoint.z;
							y.z2 = Geometry.NodePoint.z;

							linecalc6Unit.CalcLineInfo(ref y);
							linecalc6Unit.CalcLineInfo(ref x);

							linecalc6Unit.CalcBezPoints(ref pp, x, y, SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth / 3);

							if (bBack)
							{
								linecalc6Unit.AddBezPoints(ref pts, ref nPts, pp);
							}
							else
							{
								scene.AddBezier(NetManagerHelper.gNetManager.mLayers[3], -2, NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], pp);
							}
						}
						else
						{
							Geometry.GetApproachDraftExitLine(n, ref x);
							linecalc6Unit.OffsetLine(ref x, mNodeLinks[n].Geometry.LinkExitRightCurbeOffset);
							pp[0] = mNodeLinks[n].Geometry.StopR;
							pp[3] = Geometry.RightCurbeArcPoint[n];

							// ac is the radius from the node centre to the right curb arc point.
							// Offsetting its end sideways by gMinCurveRad gives ai, a guide
							// tangent to the arc there, which the exit Bezier blends into.
							ac.p1 = Geometry.NodePoint;
							ac.p2 = Geometry.RightCurbeArcPoint[n];
							linecalc6Unit.CalcLineInfo(ref ac);

							ai.p1 = ac.p2;
							StationInfo si = new StationInfo();
							si.station = ac.length;
							si.offset = SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad;
							linecalc6Unit.StationOffsetToPoint(ac, si, ref ai.p2);
							linecalc6Unit.CalcLineInfo(ref ai);

							x.z1 = Geometry.NodePoint.z;
							x.z2 = Geometry.NodePoint.z;
							linecalc6Unit.CalcLineInfo(ref x);

							linecalc6Unit.CalcBezPoints(ref pp, x, ai, SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth / 3);
							if (bBack)
							{
								linecalc6Unit.AddBezPoints(ref pts, ref nPts, pp);
							}
							else
							{
								scene.AddBezier(NetManagerHelper.gNetManager.mLayers[3], -2, NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], pp);
							}

							pp[0] = Geometry.RightCurbeArcPoint[n];
							pp[3] = Geometry.LeftCurbeArcPoint[i];

							if (bBack)
							{
								linecalc6Unit.AddArcPoints(ref pts, ref nPts, Geometry.NodePoint, pp[0], pp[3],
									false, 0);
							}
							else
							{
								scene.AddArc(NetManagerHelper.gNetManager.mLayers[3], -2, NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3],
									Geometry.LinkOutRadius[n], Geometry.NodePoint, pp[0], pp[3]);
							}

							Geometry.GetReverceApproachDraftEntryBaseline(i, ref y);
							linecalc6Unit.OffsetLine(ref y, -mNodeLinks[i].Geometry.LinkEntryRightCurbeOffset);
							pp[0] = Geometry.LeftCurbeArcPoint[i];
							pp[3] = mNodeLinks[i].Geometry.StopL;

							ac.p1 = Geometry.NodePoint;
							ac.p2 = Geometry.LeftCurbeArcPoint[i];
							linecalc6Unit.CalcLineInfo(ref ac);


							ai.p1 = ac.p2;
							si = new StationInfo();
							si.station = ac.length;
							// The offset sign is flipped so this tangent at the left curb arc
							// point points away from the arc, towards the entry stop bar.
							si.offset = -SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad;
							linecalc6Unit.StationOffsetToPoint(ac, si, ref ai.p2);
							linecalc6Unit.CalcLineInfo(ref ai);

							y.z1 = Geometry.NodePoint.z;
							y.z2 = Geometry.NodePoint.z;

							linecalc6Unit.CalcLineInfo(ref y);

							linecalc6Unit.CalcBezPoints(ref pp, ai, y, SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth / 3);
							if (bBack)
							{
								linecalc6Unit.AddBezPoints(ref pts, ref nPts, pp);
							}
							else
							{
								scene.AddBezier(NetManagerHelper.gNetManager.mLayers[3], -2, NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3], pp);
							}
						}
					}
				}

				PointInfo p = Geometry.NodePoint;
				// Points drawn above the base level are raised by one unit so the island circle
				// sits over the fill.
				if (z > 0)
				{
					p.z = Geometry.NodePoint.z + 1;
				}


				if (bBack)
				{
					if (nPts > 0)
					{
						if (!simulation)
						{
							if (Geometry.InsideRadius > 0)
							{
								LineInfo l = default;
								l.p1 = Geometry.NodePoint;
								l.p2 = pts[nPts - 1];
								linecalc6Unit.CalcLineInfo(ref l);
								// Atan2 takes (delX, delY), so the angle is measured from the +y
								// axis and matches the Sin-for-x and Cos-for-y points below.
								double angle = Math.Atan2(l.delX, l.delY);
								PointInfo p1 = default, p2 = default;

								// p1 and p2 lie on the island edge, 5 degrees apart, at the
								// bearing of the last outline point. The arc between them and the
								// return to that outline point take the one polygon in to the
								// island edge and back.
								p1.x = Geometry.NodePoint.x + Convert.ToInt32(Math.Round(Convert.ToDouble(Geometry.InsideRadius * Math.Sin(angle)), MidpointRounding.ToEven));
								p1.y = Geometry.NodePoint.y + Convert.ToInt32(Math.Round(Convert.ToDouble(Geometry.InsideRadius * Math.Cos(angle)), MidpointRounding.ToEven));
								p1.z = Geometry.NodePoint.z;

								angle += 5.0 / 360.0 * 2.0 * Math.PI;
								p2.x = Geometry.NodePoint.x + Convert.ToInt32(Math.Round(Convert.ToDouble(Geometry.InsideRadius * Math.Sin(angle)), MidpointRounding.ToEven));
								p2.y = Geometry.NodePoint.y + Convert.ToInt32(Math.Round(Convert.ToDouble(Geometry.InsideRadius * Math.Cos(angle)), MidpointRounding.ToEven));
								p2.z = Geometry.NodePoint.z;

								linecalc6Unit.AddArcPoints(ref pts, ref nPts, Geometry.NodePoint, p1,
												p2, true, 0);
								pts[nPts] = p2;
								pts[nPts + 1] = l.p2;
								nPts += 2;

								scene.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, pts, nPts);
								scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[1], -2, pts, nPts, 1, true);
							}
						}
						else
						{
							if (Geometry.InsideRadius > 0)
							{
								double d;
								// Projects each outline point radially onto the island circle. For
								// example, with radius 100 and a point 400 away at (240, 320) from
								// the centre, the ratio is 0.25 and the projection is (60, 80). A
								// point at the centre itself has no direction and gets no
								// projection.
								for (int i = 0; i <= nPts - 1; i++)
								{
									int delx = pts[i].x - Geometry.NodePoint.x;
									int dely = pts[i].y - Geometry.NodePoint.y;
									d = Math.Sqrt((double)((long)delx * delx + (long)dely * dely));
									if (d > 0d)
									{
										double ratio = Geometry.InsideRadius / d;
										pts[i + nPts].x = Geometry.NodePoint.x + Convert.ToInt32(Math.Round(Convert.ToDouble(ratio * (double)delx), MidpointRounding.ToEven));
										pts[i + nPts].y = Geometry.NodePoint.y + Convert.ToInt32(Math.Round(Convert.ToDouble(ratio * (double)dely), MidpointRounding.ToEven));
										pts[i + nPts].z = Geometry.NodePoint.z;
									}
								}

								// Each quad joins two consecutive outline points and their island
								// projections; the quad after the loop closes the ring from the
								// last point back to the first.
								for (int i = 0; i <= nPts - 2; i++)
								{
									pp[0] = pts[i];
									pp[1] = pts[i + 1];
									pp[2] = pts[i + nPts + 1];
									pp[3] = pts[i + nPts];
									scene.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, pp, 4);
								}

								pp[0] = pts[nPts - 1];
								pp[1] = pts[0];
								pp[2] = pts[nPts];
								pp[3] = pts[nPts - 1 + nPts];
								scene.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, pp, 4);
							}
							else
							{
								// With no island, the carriageway is filled as a fan of triangles
								// from the outline to the node centre.
								for (int i = 0; i <= nPts - 2; i++)
								{
									pp[0] = pts[i];
									pp[1] = pts[i + 1];
									pp[2] = Geometry.NodePoint;
									scene.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, pp, 3);
								}

								pp[0] = pts[nPts - 1];
								pp[1] = pts[0];
								pp[2] = Geometry.NodePoint;
								scene.AddPolygon(NetManagerHelper.gNetManager.mLayers[1], -2, pp, 3);
							}
						}

						// The island disc is filled on layer 0 unless the node's inside colour
						// equals the value compared here.
						if (mCoreNode.inColor != SynchroColor.FromIntBGR(0xFFFFFE))
						{
							scene.AddCircle(NetManagerHelper.gNetManager.mLayers[0], p, Geometry.InsideRadius, 0, mCoreNode.inColor.ToInt());
						}
					}
				}
				else
				{
					scene.AddCircle(NetManagerHelper.gNetManager.mLayers[4], p, Geometry.InsideRadius, NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4], -1);
					int n;
					// Draws dashes on each boundary between circle lanes, so a single-lane circle
					// gets none. Since 2*mDashLength/2 is the dash length, l is the circumference
					// divided by it. For example, radius 100 and dash length 10 give l = 62. Dash
					// i spans angles i*0.1 to i*0.1+0.05 rad, a 5-unit dash every 10 units.
					for (n = 1; n <= Geometry.CircleLanesNumber - 1; n++)
					{
						int radius;
						radius = Geometry.InsideRadius + Geometry.CircleLaneWidth * n;
						int l = (int)Math.Truncate(2 * Math.PI * radius / (2 * SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength / 2));
						for (int i = 0; i <= l - 1; i++)
						{
							double a = (double)i * 2 * SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength / (2.0 * radius);
							pts[0].x = Geometry.NodePoint.x + Convert.ToInt32(Math.Round(Convert.ToDouble(radius * Math.Sin(a)), MidpointRounding.ToEven));
							pts[0].y = Geometry.NodePoint.y + Convert.ToInt32(Math.Round(Convert.ToDouble(radius * Math.Cos(a)), MidpointRounding.ToEven));
							a = (double)(1 + i * 2) * SynchroDesktopSession.ProjectModel.ProjectParameters.mDashLength / (2.0 * radius);
							pts[1].x = Geometry.NodePoint.x + Convert.ToInt32(Math.Round(Convert.ToDouble(radius * Math.Sin(a)), MidpointRounding.ToEven));
							pts[1].y = Geometry.NodePoint.y + Convert.ToInt32(Math.Round(Convert.ToDouble(radius * Math.Cos(a)), MidpointRounding.ToEven));
							pts[0].z = p.z;
							pts[1].z = p.z;
							scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[2], -2, pts, 2, 0, false);
						}
					}

					// Lane-guide curves for each approach id 1 to 9 that has a link.
					for (n = 1; n <= 9; n++)
					{
						if (mNodeLinks[n] != null)
						{
							TLink oppositeLink;
							PointInfo cp;

							// For exits with more than one circle exit lane, extra exit curves are
							// drawn from the outermost circle lanes inwards. Each joins the
							// reverse link's source lane, counted from its right side past
							// IdleExitRightLanes.
							if (mCoreNode.CircleExitLanesNumber[n] > 1)
							{
								for (int t = 0; t <= mCoreNode.CircleExitLanesNumber[n] - 2; t++)
								{
									Geometry.GetExitCurvePoint(n, Geometry.CircleLanesNumber - 1 - t, true, ref v, ref path_d);
									oppositeLink = mNodeLinks[n].GetReverseLink();
									if (oppositeLink != null)
									{
										int k = oppositeLink.Geometry.LinkMainLanesNumber - 1 - mCoreNode.IdleExitRightLanes[n] - t;
										oppositeLink.Geometry.GetSourceCurveExitPoint(oppositeLink.Geometry.LaneIdFromEntryId(k),
											true, ref w, ref pp[3], ref EndSourceTimeInterval, null);

										pp[0] = v.p1;
										linecalc6Unit.CalcBezPoints(ref pp, v, w, SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 3);
										scene.AddBezier(NetManagerHelper.gNetManager.mLayers[2], -2, 0, pp);
									}
								}
							}

							TLink link = mNodeLinks[n];
							int li = mNodeLinks[n].Geometry.NotRTOnlyLanesNumber;

							// diff aligns the link's non-right-turn-only lanes with circle lanes.
							// For example, 2 circle lanes and li = 3 give diff = -1. Lane 1 is
							// skipped, lane 2 meets circle lane 1 and lane 3 meets circle lane 2;
							// a positive diff shifts lanes outward instead.
							int diff = 0;
							if (Geometry.CircleLanesNumber != li)
							{
								diff = Geometry.CircleLanesNumber - li;
							}

							for (int n1 = 1; n1 <= li; n1++)
							{
								if (diff >= 0 || n1 > -diff)
								{
									// The last lane is left out when every lane at the link's exit
									// is a non-right-turn-only lane.
									if (n1 != li || li != mNodeLinks[n].Geometry.LinkLanesNumberAtExit)
									{
										link.Geometry.GetDestinCurveEntryPoint(n1, true, ref v, ref pp[0],
											ref StartExitTimeInterval, ref EndExitTimeInterval, false);
										Geometry.GetEntryCurvePoint(n, n1 + diff, true,
											ref w, ref path_d);

										pp[3] = w.p1;
										linecalc6Unit.CalcBezPoints(ref pp, v, w, SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 3);
										// Entry curves are only drawn when the bypass lane is
										// shared; cp keeps the last entry point either way for the
										// bypass arc below.
										if (Geometry.BypassLaneIsShared[n])
										{
											scene.AddBezier(NetManagerHelper.gNetManager.mLayers[2], -2, 0,
												pp);
										}

										cp = pp[3];
									}
								}
							}

							int i = 0;
							int l;
							// Finds the first approach to the left of n, in eight-direction order,
							// that has a link; its right-turn island lanes feed n's exit.
							for (l = 1; l <= 8; l++)
							{
								i = GrapHelpUnitUnit.LeftApproachByEights(n, l);
								if (mNodeLinks[i] != null) break;
							}

							if (mNodeLinks[i].Geometry.RTIslandLanesNumber > 0)
							{
								if (Geometry.IsRightDirect[i])
								{
									// Right-direct bypass lanes run straight from approach i's
									// entry lanes to the matching source lanes of n's reverse
									// link. Lane ids count back from each link's lane total at the
									// exit, and negative ids are skipped.
									for (int k = 0; k <= mNodeLinks[i].Geometry.RTIslandLanesNumber - 1; k++)
									{
										link = mNodeLinks[i];
										int entry_lane_id = link.Geometry.LinkLanesNumberAtExit -
											mNodeLinks[i].Geometry.RTIslandLanesNumber + k;
										link.Geometry.GetDestinCurveEntryPoint(entry_lane_id, true, ref v, ref pp[0],
											ref StartExitTimeInterval, ref EndExitTimeInterval, false);

										oppositeLink = mNodeLinks[n].GetReverseLink();
										if (mNodeLinks[n].GetReverseLink() != null)
										{
											int exit_lane_id = oppositeLink.Geometry.LinkLanesNumberAtExit -
												mNodeLinks[i].Geometry.RTIslandLanesNumber + k;

											if (exit_lane_id >= 0)
											{
												oppositeLink.Geometry.GetSourceCurveExitPoint(exit_lane_id, true, ref w, ref pp[3],
													ref EndSourceTimeInterval, null);
												linecalc6Unit.CalcBezPoints(ref pp, v, w, SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 3);
												// The first bypass lane is drawn only if shared.
												// Only the last IdleExitRightLanes[n] bypass lanes
												// are drawn at all.
												if (k > 0 || Geometry.BypassLaneIsShared[i])
												{
													if (mNodeLinks[i].Geometry.RTIslandLanesNumber - 1 - k < mCoreNode.IdleExitRightLanes[n])
													{
														scene.AddBezier(NetManagerHelper.gNetManager.mLayers[2], -2, 0,
															pp);
													}
												}
											}
										}
									}
								}
								else
								{
									for (int k = 0; k <= mNodeLinks[i].Geometry.RTIslandLanesNumber - 1; k++)
									{

										link = mNodeLinks[i];
										int entry_lane_id = link.Geometry.LinkLanesNumberAtExit - mNodeLinks[i].Geometry.RTIslandLanesNumber + k;
										link.Geometry.GetDestinCurveEntryPoint(entry_lane_id, true, ref v, ref pp[0],
											ref StartExitTimeInterval, ref EndExitTimeInterval, false);

										// Other bypass lanes use circle lane ids starting at
										// CircleLanesNumber, beyond the circulating lanes. Each is
										// drawn as an entry curve, an exit curve, and then an arc
										// along the circle from cp to the exit start.
										Geometry.GetEntryCurvePoint(i, Geometry.CircleLanesNumber + k, true, ref
											w, ref path_d);
										pp[3] = w.p1;
										linecalc6Unit.CalcBezPoints(ref pp, v, w, SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 3);

										if (k > 0 || Geometry.BypassLaneIsShared[i])
										{
											scene.AddBezier(NetManagerHelper.gNetManager.mLayers[2], -2, 0,
												pp);
										}

										cp = pp[3];

										Geometry.GetExitCurvePoint(n, Geometry.CircleLanesNumber + k, true, ref v, ref path_d);

										oppositeLink = mNodeLinks[n].GetReverseLink();
										if (mNodeLinks[n].GetReverseLink() != null)
										{
											int exit_lane_id = oppositeLink.Geometry.LinkLanesNumberAtExit -
												mNodeLinks[i].Geometry.RTIslandLanesNumber + k;

											if (exit_lane_id >= 0)
											{
												oppositeLink.Geometry.GetSourceCurveExitPoint(
													exit_lane_id,
													true, ref w, ref pp[3], ref EndSourceTimeInterval, null);
												pp[0] = v.p1;

												linecalc6Unit.CalcBezPoints(ref pp, v, w, SynchroDesktopSession.ProjectModel.ProjectParameters.gMinCurveRad / 3);
                                                if (mNodeLinks[i].Geometry.RTIslandLanesNumber - 1 - k < mCoreNode.IdleExitRightLanes[n])
                                                {
                                                    scene.AddBezier(NetManagerHelper.gNetManager.mLayers[2], -2, 0,
														pp);
												}

												// The pts buffer is reset and reused here for the
												// bypass arc, since the carriageway outline is only
												// kept in the bBack branch.
												nPts = 0;
												linecalc6Unit.AddArcPoints(ref pts, ref nPts, Geometry.NodePoint, cp, pp[0], false, 180);
												scene.AddPolyline(NetManagerHelper.gNetManager.mLayers[2], -2, pts, nPts, 0, false);
											}

										}
									}
								}
							}
						}
					}
				}
			}

			AddNodeLinksToScene(scene, z, bBack);
			AddNodeNameToScene(scene, z);
		}

		/// <summary>
		/// Empties the roundabout tracking table as well as the base gap times.
		/// </summary>
		public override void ClearGapTimes()
		{
			mCircleVehList.Clear();
			base.ClearGapTimes();
		}

		/// <summary>
		/// Walks each approach's pending vehicles from the last index to the first. A vehicle is
		/// skipped if it is still too far out for its approach type or if CircleConflictingVehs
		/// finds a clash. Otherwise ApproveVeh is tried, and a refusal drops the entry's priority
		/// to NONE_PRIORITY.
		/// </summary>
		public override void IncrementNodeTime()
		{
			for (int i = 1; i <= 9; i++)
			{
				TLink link = GetLink(i);
				if (link != null)
				{
					for (int k = link.mPendingVehList.Count - 1; k >= 0; k--)
					{
						TVehInfo vi = link.mPendingVehList.GetListVehInfo(k);
						TVehicle v;
						v = NetManagerHelper.gNetManager.GetNetworkVehicle(vi.vehID);
						int stop_time = v.mTimeToStopBar[vi.mVehRouteStep];
						double stop_dist = v.mDistToStopBar[vi.mVehRouteStep];
						// A yield approach waits for vehicles beyond gYieldApproveDist10. It also
						// waits beyond gStopApproveDist10 when the vehicle is more than 20 time
						// units out or slower than gStopMovingSpeed.
						if (mUnsigApproachType[i] == SIM_UnsigAproachType.UNSIGNAL_YIELD &&
							(stop_dist > SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10 ||
							(stop_dist > SynchroDesktopSession.ProjectModel.ProjectParameters.gStopApproveDist10 &&
							 (stop_time > 20 || v.mVehSpeed < SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed))))
							continue;

						if (mUnsigApproachType[i] == SIM_UnsigAproachType.UNSIGNAL_STOP &&
						 stop_dist > SynchroDesktopSession.ProjectModel.ProjectParameters.gStopApproveDist10)
							continue;

						if (mUnsigApproachType[i] != SIM_UnsigAproachType.UNSIGNAL_FREE &&
							CircleConflictingVehs(v, vi.mVehRouteStep, stop_dist, stop_time))
							continue;

						if (!v.ApproveVeh(vi.mVehRouteStep)) vi.priority = SIM_PriorityEnum.NONE_PRIORITY;
					}
				}
			}
		}


		/// <summary>
		/// Rebuilds mCircleVehList for every approach with a link. It takes vehicles already on
		/// circle paths, read from the neighbour node's link that points back here, and approved
		/// vehicles on this node's link for that approach. Each vehicle's position on the circle
		/// comes from its node path curve.
		/// </summary>
		public override void SetupTrackingTable()
		{
			TCircleNodePathCurve np;
			mCircleVehList.Clear();
			for (int exit = 1; exit <= 9; exit++)
			{
				if (mNodeLinks[exit] != null)
				{
					int ni = mCoreNode.GetAdjacentNodeId(exit);
					int reverse = mCoreNode.GetReverseApproachId(exit);

					if (reverse >= 1 && reverse <= 9)
					{
						TLink link = NetManagerHelper.gNetManager.mNodes[ni].mNodeLinks[reverse];
						TVehicle v = link.mFirstVeh;
						// The walk follows mNextVeh from the first vehicle and stops at the first
						// one at or beyond gMaxLength10 less one crosswalk width. Only vehicles
						// whose link distance is under their own length less that width, and which
						// have a node path, are added.
						while (v != null)
						{
							if (v.mVehLinkDistance >= SynchroDesktopSession.ProjectModel.ProjectParameters.gMaxLength10 -
								SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth) break;
							if (v.mVehLinkDistance < v.mVehLength -
								SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth && v.mVehNodePathId >= 0)
							{
								TVehInfo vi = new TVehInfo();
								vi.vehID = v.mVehicleId;
								np = (TCircleNodePathCurve)link.mLanes[v.mCurLaneId].mLaneEntryNodePaths[v.mVehNodePathId];
								np.GetCirclePathVehInfo(v.mVehLinkDistance, v.mVehSpeed, v.mVehLength, vi);
								vi.length = v.mVehLength;
								vi.mCircleExitApproachId = exit;
								vi.speed = v.mVehSpeed;
								mCircleVehList.Add(vi);
							}
							v = v.mNextVeh;
						}
					}

					TLink list = mNodeLinks[exit];
					for (int i = 0; i <= list.mApprovedVehList.Count - 1; i++)
					{
						TVehInfo vi = list.mApprovedVehList.GetListVehInfo(i);
						TVehicle v = NetManagerHelper.gNetManager.GetNetworkVehicle(vi.vehID);
						// Approved vehicles are skipped while their stop-bar distance exceeds pi
						// island radii. For example, with radius 200, a vehicle 700 away gives 3.5
						// and is skipped.
						if (v.mDistToStopBar[vi.mVehRouteStep] / Geometry.InsideRadius > Math.PI) { continue; }

						TVehInfo vinfo = new TVehInfo();
						vinfo.vehID = v.mVehicleId;
						double d = 0;
						int li = 0;
						int lane_id = 0;
						int entry_id = 0;
						// The vehicle's next route step gives the link and entry path it will take
						// through the circle. That path supplies its angle and exit approach; a
						// null link leaves the vehicle out.
						TLink next_link = (TLink)v.GetRouteLinkPosition(ref lane_id, ref d, ref entry_id, ref li,
							vi.mVehRouteStep + 1, false, 0);
						if (next_link != null)
						{
							np = (TCircleNodePathCurve)next_link.mLanes[lane_id].mLaneEntryNodePaths[entry_id];
							np.GetCirclePathVehInfo(d, v.mVehSpeed, v.mVehLength, vinfo);

							vinfo.length = v.mVehLength;
							vinfo.mCircleExitApproachId = np.Geometry.ExitApproachId;
							vinfo.speed = v.mVehSpeed;
							mCircleVehList.Add(vinfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the vehicle must wait. Angles are radians on lane 0's centre radius,
		/// normalised to [0, 2pi). The vehicle's own circle state goes into the shared
		/// CircleVehInfo.gTempVehInfo, which each call overwrites. A missing next link means no
		/// conflict.
		/// </summary>
		private bool CircleConflictingVehs(TVehicle veh, int veh_route_step, double stop_bar_dist, int stop_bar_time)
		{
			bool Result;
			Result = false;

			TLink link;
			int i = 0;
			int entry_id = 0;
			int lane_id = 0;
			int li = 0;
			int ped_lane_id = 0;
			int ped_entry_id = 0;
			int ped_li = 0;
			int j;
			double max_speed = 0;
			double d = 0;
			double x = 0;
			int k;
			double v = 0;

			TVehInfo veh_info;
			TVehicle cv;
			link = (TLink)veh.GetRouteLinkPosition(ref lane_id, ref d, ref entry_id, ref li, veh_route_step + 1, false, 0);

			if (link == null) return Result;
			TCircleNodePathCurve curve = (TCircleNodePathCurve)link.mLanes[lane_id].mLaneEntryNodePaths[entry_id];

			int source_aproach_id = curve.Geometry.SourceApproachId;
			curve.GetCirclePathVehInfo(d, veh.mVehSpeed, veh.mVehLength, CircleVehInfo.gTempVehInfo);
			double veh_angle;
			double veh_dist;
			// Projected entry speed: current speed plus 20 steps of gAccelMax, capped at
			// speedLimit.
			double speed = veh.mVehSpeed + 20 * SynchroDesktopSession.ProjectModel.ProjectParameters.gAccelMax;
			if (speed > speedLimit)
			{
				speed = speedLimit;
			}

			// veh_angle is the vehicle's angle advanced by its length plus the standard gap.
			// veh_dist is its angle past its exit reference, raised to at least the span from that
			// exit reference to its entry point.
			veh_angle = CircleVehInfo.gTempVehInfo.angle + (veh.mVehLength +
					SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10) / (double)Geometry.CircleLaneCenterRadius(0);
			veh_dist = CircleVehInfo.gTempVehInfo.angle - Geometry.AngleFromAdjacentNode[CircleVehInfo.gTempVehInfo.mCircleExitApproachId];
			GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref veh_dist);

			double max_time = Geometry.EntryPointArcAngle[source_aproach_id] - Geometry.AngleFromAdjacentNode[CircleVehInfo.gTempVehInfo.mCircleExitApproachId];
			GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref max_time);
			veh_dist = Math.Max(veh_dist, max_time);

			// min_dist is the clearance angle for length, gap and 0.2 of the projected speed.
			// same_exit_dist keeps it whole for vehicles with the same exit; min_dist is also
			// limited to veh_dist.
			double min_dist = (veh.mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 + speed * 0.2) /
				Geometry.CircleLaneCenterRadius(0);
			GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref min_dist);
			double same_exit_dist = min_dist;
			min_dist = Math.Min(min_dist, veh_dist);

			// veh_time is the angle the vehicle needs from its entry point past veh_angle, plus
			// one more length and gap.
			double veh_time = veh_angle - Geometry.EntryPointArcAngle[source_aproach_id];
			GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref veh_time);
			veh_time += (veh.mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10) / (double)Geometry.CircleLaneCenterRadius(0);

			// The entry crosswalk blocks entry outright; the exit crosswalk is checked only when
			// the returned pedestrian lane id is below 50.
			veh.GetPassPedCrossingTimes(false, false, veh_route_step, ref ped_lane_id, ref ped_entry_id, ref ped_li);

			if (mNodeLinks[source_aproach_id].ConflictingWithPedestrian(ped_lane_id, ped_entry_id, ped_li, false, true))
			{
				Result = true;
				return Result;
			}

			veh.GetPassPedCrossingTimes(true, false, veh_route_step, ref ped_lane_id, ref ped_entry_id, ref ped_li);

			if (ped_lane_id < 50)
			{
				if (mNodeLinks[curve.Geometry.ExitApproachId].ConflictingWithPedestrian(ped_lane_id, ped_entry_id, ped_li,
					true, true))
				{
					Result = true;
					return Result;
				}
			}

			// i is the entry's right-direct approach; it is cleared when it equals the vehicle's
			// own exit.
			i = Geometry.RightDirectAppId[CircleVehInfo.gTempVehInfo.mCircleEntryApproachId];
			if (i == CircleVehInfo.gTempVehInfo.mCircleExitApproachId)
			{
				i = 0;
			}

			for (k = 0; k <= mCircleVehList.Count - 1; k++)
			{
				veh_info = mCircleVehList.GetListVehInfo(k);
				if (veh_info.vehID != veh.mVehicleId)
				{
					// Tracked vehicles count if they leave at i, or if they sit in the same or an
					// outer lane, counting a lane change, and come from another entry or the same
					// lane.
					if (veh_info.mCircleExitApproachId == i ||
						veh_info.mVehListItemLane + veh_info.mVehLaneChange >= CircleVehInfo.gTempVehInfo.mVehListItemLane &&
						(veh_info.mCircleEntryApproachId != CircleVehInfo.gTempVehInfo.mCircleEntryApproachId ||
						 veh_info.mVehListItemLane == CircleVehInfo.gTempVehInfo.mVehListItemLane))
					{
						cv = NetManagerHelper.gNetManager.GetNetworkVehicle(veh_info.vehID);
						// x is the other vehicle's projected angle after stop_bar_time, using the
						// average of its current and decelerated speed; max_speed here holds an
						// angle to its exit point.
						speed = Math.Round((veh_info.speed + Math.Max(0, veh_info.speed - stop_bar_time * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)) / 2.0, MidpointRounding.ToEven);
						x = veh_info.angle + (cv.mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 - speed * stop_bar_time / 10.0) / Geometry.CircleLaneCenterRadius(0);
						GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref x);

						max_speed = x - Geometry.ExitPointArcAngle[veh_info.mCircleExitApproachId];
						GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref max_speed);
						d = veh_info.angle - Geometry.ExitPointArcAngle[veh_info.mCircleExitApproachId];
						GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref d);
						// A vehicle that has just passed its exit point, or is already in its
						// exit, leaves no room before its exit.
						if (max_speed > 3 * Math.PI / 2 && d < Math.PI / 2)
						{
							max_speed = 0;
						}

						if (veh_info.bInExit)
						{
							max_speed = 0;
						}

						speed = (veh_info.speed + Math.Max(veh_info.speed / 2.0,
							veh_info.speed - stop_bar_time * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)) / 2.0;
						max_time = x - (veh_info.angle - speed * (stop_bar_time + 20) / 10.0 / Geometry.CircleLaneCenterRadius(0));
						GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref max_time);
						if (veh_info.mCircleExitApproachId == CircleVehInfo.gTempVehInfo.mCircleExitApproachId)
						{
							max_speed = max_time;
						}
						else
						{
							max_speed = Math.Min(max_speed, max_time);
						}

						// Only vehicles not leaving at this vehicle's entry are tested. A conflict
						// is reported when the other vehicle cannot slow to the projected gap
						// without braking harder than gVehHardDeceleration.
						if (veh_info.mCircleExitApproachId != CircleVehInfo.gTempVehInfo.mCircleEntryApproachId)
						{
							max_time = x - veh_angle;
							GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref max_time);
							if (max_time < max_speed)
							{
								double head = veh.mVehSpeed;
								max_time = veh_info.angle - CircleVehInfo.gTempVehInfo.angle;
								GrapHelpUnitUnit.Modulate_Pi_Pi(SynchroDesktopSession.ProjectModel, ref max_time);
								j = (int)Math.Round(max_time * (double)Geometry.CircleLaneCenterRadius(0), MidpointRounding.ToEven);
								speed = cv.MaxSpeedToTarget(head, j);
								if (speed < Math.Max(cv.mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration, 1))
								{
									Result = true;
									break;
								}
							}

							// Vehicles whose tail is still on the circle conflict if the angle
							// from x back to veh_angle is under the clearance. The clearance is
							// same_exit_dist for a shared exit and min_dist otherwise. They also
							// conflict if that angle plus two steps of their travel is under
							// veh_time.
							if (!veh_info.bTailInExit)
							{
								max_time = veh_angle - x;
								GrapHelpUnitUnit.Modulate_0_2Pi(SynchroDesktopSession.ProjectModel, ref max_time);
								if (veh_info.mCircleExitApproachId == CircleVehInfo.gTempVehInfo.mCircleExitApproachId)
								{
									if (max_time < same_exit_dist)
									{
										Result = true;
										break;
									}
								}
								else if (max_time < min_dist)
								{
									Result = true;
									break;
								}
								if (max_time < veh_time)
								{
									v = veh_info.speed * 2.0 / Geometry.CircleLaneCenterRadius(0);
									if (max_time + v < veh_time)
									{
										Result = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			return Result;
		}

		private delegate void AddNodeToScene_AddPoint(PointInfo p);
	}


#pragma warning restore CS8618, CS8602, CS0168, CS0219, CS8600, IDE0044, CA1303, CS8632
}
