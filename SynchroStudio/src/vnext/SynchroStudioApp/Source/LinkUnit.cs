/*
 * Draws one link of the network into a SIM_Scene, generates each interval's vehicles and
 * pedestrians on it, and accumulates and averages its vehicle statistics. The drawing methods take
 * an elevation z and draw only the parts whose elevation equals it. They also take a bBack flag
 * that selects the background fill pass or the foreground marking pass. All of them read shared
 * state from the global gNetManager: nodes, layers, visibility flags, terrain item sizes, the
 * random source and the recording flag. They also read the point arrays mOutlinePnts,
 * mLeftSidePnts and mPedestrianPnts, which must already hold the link's geometry. AddLinkTraffic
 * creates vehicles and updates pedestrian lifetimes before it calls EnterTraffic.
 */
namespace LinkUnit {
	using System;
	using System.Windows;
	using System.Windows.Threading;
	using CircleUnit;
	using CommonEnumerations;
	using Configurations;
	using CurveInfoUnit;
	using DevExpress.Xpf.Map;
	using DXFUnit;
	using ErrorLogFrm;
	using GrapHelpUnit;
	using Ispirer.IntellimationDB.Utils;
	using LaneArrowManagerUnit;
	using LinkLaneUnit;
	using log4net;
	using linecalc6;
	using NetManagerUnit;
	using NETWORK_PERF_TYPE;
	using NodeSTUnit;
	using SimTrianglesUnit;
	using SimulationDataUnit;
	using SimWatchdogUnit;
	using SimVehLinkedListUnit;
	using SIMULATION_NET_RESOURCES;
	using SIMULATION_OPTIONS;
	using StatsUnit;
	using System.Windows.Controls;
	using SynchroATMSInt;
	using SynchroStudio.Models.V12.Core;
	using VehicleUnit;
	using VISSIM_INTERFACE;
	using VISSIM6_INTERFACE;

	#region TLink
	public partial class TLink : TVehSortedList, IDisposable {

		#region Methods

		/// <summary>
		/// Draws markings on top of the link surface: right-turn islands, the median curve,
		/// detectors, street name, diagram, centre line, stop bars, lane arrows, lane curves and
		/// the pedestrian push-button line. The reverse link is looked up through the owning node's
		/// adjacent node id and reverse approach id.
		/// </summary>
		public void AddLinkDetailsToScene(SIM_Scene scene, bool bBack, int z) {
			LaneDetectInfo ldi;
			linecalc6.PointInfo tmp_pt = new linecalc6.PointInfo();
			int nAALane;
			TLink reverse_link;
			LineInfo iLine = new LineInfo();
			int mid_approach_id;
			int mid_reverse_approach_id;
			PointInfo[] pnts = new PointInfo[4];
			LineInfo out_line = new LineInfo();
			int reverse_approach_id, reverse_node_id;
			TCNode node;
			TLink linkIn;
			StationInfo station_info = new StationInfo();
			int int_type, node_id, approach_id;
			bool tmpBool;

			node = ((TNode)mOwnerTObject).mTCNode;

			reverse_node_id = node.GetAdjacentNodeId(mLinkApproachId);
			reverse_approach_id = node.GetReverseApproachId(mLinkApproachId);

			reverse_link = NetManagerUnitUnit.gNetManager.mNodes[reverse_node_id].GetLink(reverse_approach_id);
			// Without a reverse link nothing at all is drawn, not even the right-turn islands.
			if (reverse_link == null) {
				return;
			}

			int_type = node.GetIntType(node);
			node_id = node.mNodeId;
			approach_id = mLinkApproachId;

			//Add the red - behind the detectors
			if (z == mLinkElevation) {
				// Islands are drawn in both passes; the reverse link's left neighbour link also
				// draws its island when the reverse link is flagged as having an incoming
				// right-turn island.
				AddRTIslandToScene(scene, bBack);
				if (reverse_link.mReverseLinkHasIncomingRTI) {
					nAALane = NetManagerUnitUnit.gNetManager.mNodes[reverse_node_id].mTCNode.FindNeighborApproachId(reverse_approach_id, SIM_LeftRightTypeEnum.SIM_LEFT);
					NetManagerUnitUnit.gNetManager.mNodes[reverse_node_id].GetLink(nAALane).AddRTIslandToScene(scene, bBack);
				}
			}
			// The background pass ends here; everything below is foreground only.
			if (bBack) {
				return;
			}


			//Add curve in link
			if (z == ((TNode)mOwnerTObject).mNodeElevation && mLinkLanesNumberAtExit > 0) {
				if (!(mOwnerTObject is TCircle)) {
					mid_approach_id = MedianLine();
					// MedianLine returns an approach id; a value of 0 or less means there is no
					// median to join.
					if (mid_approach_id > 0) {
						// The exit line is shifted sideways by the offset of outline point 8 from
						// it, so the curve starts exactly on that point.
						GetLinkDraftExitLine(ref out_line);
						linecalc6Unit.PointToStationOffset(out_line, mOutlinePnts[8], ref station_info);
						linecalc6Unit.OffsetLine(ref out_line, station_info.offset);
						pnts[0] = mOutlinePnts[8];
						reverse_node_id = node.GetAdjacentNodeId(mid_approach_id);
						mid_reverse_approach_id = node.GetReverseApproachId(mid_approach_id);
						linkIn = NetManagerUnitUnit.gNetManager.mNodes[reverse_node_id].GetLink(mid_reverse_approach_id);
						if (linkIn == null) {
							return;
						}
						linkIn.GetLinkDraftEntryLine(ref iLine);
						// The entry line of the incoming link is reversed by swapping p1 and p2,
						// and CalcLineInfo then recomputes its derived data; it is then shifted
						// through that link's outline point 11.
						tmp_pt = iLine.p1; iLine.p1 = iLine.p2; iLine.p2 = tmp_pt;
						linecalc6Unit.CalcLineInfo(ref iLine);
						linecalc6Unit.PointToStationOffset(iLine, linkIn.mOutlinePnts[11], ref station_info);
						linecalc6Unit.OffsetLine(ref iLine, station_info.offset);
						pnts[3] = linkIn.mOutlinePnts[11];
						// pnts[0] and pnts[3] are the curve ends; CalcBezPoints fills the two
						// control points using a third of gMinCurveRad.
						linecalc6Unit.CalcBezPoints(ref pnts, out_line, iLine, CommonConstants.CommonConstantsUnit.gMinCurveRad / 3);
						scene.AddBezier(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref pnts);
					}
				}
			}


			if (z == mLinkElevation) {
				//add detectors
				if (NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[10]) {
					// For each exit lane, every detector is drawn; DetectorLocation returning
					// false skips that detector.
					for (int j = 0; j <= (mLinkLanesNumberAtExit - 1); j++) {
						ldi = mLanes[j].mLDI;
						if (ldi.mDetectorsNumber != 0) {
							for (int i = 0; i <= ldi.mDetectorsNumber - 1; i++) {
								if (DetectorLocation(j, ldi.mDetectors[i].mDetectorPosition, ldi.mDetectors[i].mDetectorSize, ref iLine))
									PaintDetector(scene, mLanes[j].mWidth, iLine);
							}
						}
					}
				}

				//add street Name
				if (NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[6] && (!mLinkApproach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_STREET_NAME))) {
					DrawStreetName(scene);
				}
				// MakeDiagram runs on every foreground call at link elevation, with no visibility
				// flag.
				MakeDiagram(scene);

				//diagram 11-2-2010
				if (mLinkApproach.TWLTL == 0 && node.IsIntersectionOrBend() && reverse_link.mLinkLanesNumberAtExit > 0 && mLinkLanesNumberAtExit > 0) {
					scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref mOutlinePnts[8], ref reverse_link.mOutlinePnts[11]);
				}

				//Draw stop bar
				if (node is TCIntersection && NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[5]) {
					// Signals always get a stop bar; unsignalised approaches get one unless their
					// type is yield.
					if (node is TCSignal || (mLinkApproach.approachScenario.mApproachUnsigType != ApproachUnsigTypeEnum.sItYIELD)) {
						// A horizontal link gets one polygon across all lanes, from outline point
						// 7 to left side point 8, pulled back along the exit line by the stop-bar
						// size; z is raised by 2 to lift it above the road.
						if (LinkIsHorizontal()) {
							GetLinkDraftExitLine(ref iLine);
							pnts[0] = mOutlinePnts[7];
							pnts[3] = mLeftSidePnts[8];
							linecalc6Unit.PointToStationOffset(iLine, pnts[0], ref station_info);
							station_info.station -= NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[5];
							linecalc6Unit.StationOffsetToPoint(iLine, station_info, ref pnts[1]);
							linecalc6Unit.PointToStationOffset(iLine, pnts[3], ref station_info);
							station_info.station -= NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[5];
							linecalc6Unit.StationOffsetToPoint(iLine, station_info, ref pnts[2]);
							pnts[0].z += 2; pnts[1].z += 2; pnts[2].z += 2; pnts[3].z += 2;
							SimTrianglesUnitUnit.SlicePolygon(pnts, 4, scene, NetManagerUnitUnit.gNetManager.mLayers[5], node_id, approach_id, int_type, "Horizontal Stopbar Points", -2);
						} else {
							for (var i = 0; i <= mLinkLanesNumberAtExit - 1; i++) {
								tmpBool = false;
								// tmpBool marks a lane that belongs to the right-turn island
								// group. For example, with 5 exit lanes and 1 island lane, lane 4
								// is marked. Lanes at or beyond mNotRTOnlyLanesNumber are skipped
								// unless the right channel type is 4, in which case they are
								// marked instead.
								if (mBuiltOutgoingRTIsland) {
									if (i >= (mLinkLanesNumberAtExit - mRTIslandLanesNumber)) //skip RTI lanes
										tmpBool = true;
									if (i >= mNotRTOnlyLanesNumber) {
										if (mLinkApproach.mRightChannelType != System.Convert.ToByte(4)) {
											continue;  //skip lane not RTI but t is After all the WTRIsland lanes
										} else {
											tmpBool = true;
										}
									}
								}
								// A marked lane still gets a bar when its right-turn curve entry
								// distance does not exceed the negated curve entry distance, or
								// when the channel type is not 4.
								if (!tmpBool || (0 >= -mLanes[i].mLaneExitToCurveEntryNegativeDist + mLanes[i].mLaneExitToRTICurveEntryDist) || mLinkApproach.mRightChannelType != System.Convert.ToByte(4)) {
									//skip lane inside curve entry but Not yeild type
									GetLanePoint(i, 0, 1, ref pnts[0]);
									GetLanePoint(i, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[5], 1, ref pnts[1]);
									GetLanePoint(i, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[5], 0, ref pnts[2]);
									GetLanePoint(i, 0, 0, ref pnts[3]);
									// Corners are lifted by 2 only when any of them already has a
									// nonzero z.
									if (pnts[0].z != 0 || pnts[1].z != 0 || pnts[2].z != 0 || pnts[3].z != 0) {
										pnts[0].z += 2; pnts[1].z += 2; pnts[2].z += 2; pnts[3].z += 2;
									}
									SimTrianglesUnitUnit.SlicePolygon(pnts, 4, scene, NetManagerUnitUnit.gNetManager.mLayers[5], node_id, approach_id, int_type, "Stopbar Points", -2);
								}
							}
						}
					}
				}

				//Draw Lane Arrow 
				if (node.IsIntersectionOrBend() && NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[8]) {
					// DrawLaneArrow is called for indices 0 through mLinkLanesNumberAtExit, on
					// layer 8.
					for (var i = 0; i <= mLinkLanesNumberAtExit; i++) {
						DrawLaneArrow(i, NetManagerUnitUnit.gNetManager.mLayers[8], scene);
					}
				}

			}

			//add lane curve in node
			if (z == NetManagerUnitUnit.gNetManager.mNodes[reverse_node_id].mNodeElevation) {
				if (NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[9]) {
					for (int j = 0; j <= mLinkLanesNumberAtExit - 1; j++) {
						for (int i = 0; i <= mLanes[j].mLaneEntryCurvesNumber - 1; i++) {
							mLanes[j].mLaneEntryNodePaths[i].AddLaneCurveToScene(scene, z);
						}
					}
				}
			}

			//Add ped pushbuttons
			if (z == NetManagerUnitUnit.gNetManager.mNodes[mLinkNodeId].mNodeElevation) {
				// The push-button line joins mPedestrianPnts 0 and 1 at this link's own node
				// elevation, with size 0.
				scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[9], -2, 0, ref mPedestrianPnts[0], ref mPedestrianPnts[1]);
			}
		}

		/// <summary>
		/// Draws the link body only when z equals the link elevation. With lanes, the background
		/// pass fills the 12-point outline and returns, and the foreground pass draws the edges and
		/// the lane separator lines. With no lanes, a single line is drawn along the exit line.
		/// </summary>
		public virtual void AddLinkToScene(SIM_Scene scene, bool bBack, int z) {
			TLink pblock;
			int temp_wide = 0;
			TCNode node;
			LineInfo iLine = new LineInfo();
			linecalc6.StationInfo iInfo = new StationInfo();
			PointInfo pt_from = new PointInfo(); // from pt
			PointInfo pt_to = new PointInfo(); // to pt

			if (z == mLinkElevation) {
				node = ((TNode)mOwnerTObject).mTCNode;
				int node_id = node.mNodeId;
				int int_type = node.GetIntType(node);
				int approach_id = mLinkApproachId;

				GetLinkDraftExitLine(ref iLine);
				if (mLinkLanesNumberAtExit > 0) {
					if (bBack) {
						SimTrianglesUnitUnit.SlicePolygon(mOutlinePnts, 12, scene, NetManagerUnitUnit.gNetManager.mLayers[1], node_id, approach_id, int_type, "Outline Points", -2);
						return;
					}
					//link
					if (mRightStorageLanesNum > 0) {
						scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3], ref mOutlinePnts[2], ref mOutlinePnts[3]);
						scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3], ref mOutlinePnts[3], ref mOutlinePnts[4]);
						scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3], ref mOutlinePnts[4], ref mOutlinePnts[5]);
					} else {
						scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[3], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[3], ref mOutlinePnts[2], ref mOutlinePnts[5]);
					}
					// A two-way left-turn lane is drawn with addTWLTL; left storage splits the
					// left edge at side points 9 and 10.
					if (mLinkApproach.TWLTL > 0) {
						if (mLeftStorageLanesNum > 0) {
							addTWLTL(scene, mLeftSidePnts[9], mLeftSidePnts[8]);  //upper lane is TWLTL, lower one is storage
							addTWLTL(scene, mLeftSidePnts[11], mLeftSidePnts[10]); //lower lane is TWLTL, upper one is storage
						} else {
							addTWLTL(scene, mLeftSidePnts[11], mLeftSidePnts[8]);
						}
					} else {
						if (mLeftStorageLanesNum > 0) {
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref mLeftSidePnts[8], ref mLeftSidePnts[9]);
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref mLeftSidePnts[9], ref mLeftSidePnts[10]);
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref mLeftSidePnts[10], ref mLeftSidePnts[11]);
						} else {
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref mLeftSidePnts[8], ref mLeftSidePnts[11]);
						}
					}

					//lanes
					int offset = 0;
					linecalc6Unit.OffsetLine(ref iLine, -offset);
					iInfo.offset = 0;

					// left storage lanes
					for (int i = 0; i <= mLeftStorageLanesNum - 1; i++) {
						linecalc6Unit.OffsetLine(ref iLine, mLanes[i].mWidth);

						iInfo.station = GetLaneLineStation(i, ref temp_wide);

						// GetLinkLanePoint takes a station measured from the link entry, so
						// mNodeToLinkEntry is subtracted each time.
						GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_from);
						if (mLinkLength > mLanes[i].mLaneStorageLength + mLinkApproach.mTaper[0] * 10) {
							iInfo.station = (iLine.length - mLinkExitToNode) - mLanes[i].mLaneStorageLength;
						} else if (mLinkLength > mLinkApproach.mTaper[0] * 10) {
							iInfo.station = mNodeToLinkEntry + mLinkApproach.mTaper[0] * 10; //max all lanes length;
						} else {
							iInfo.station = mNodeToLinkEntry + mLinkLength / 2;
						}

						GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_to);

						scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[2], -2, 0, ref pt_to, ref pt_from);
					}

					//main lanes
					for (int i = mLeftStorageLanesNum; i <= mLeftStorageLanesNum + mLinkMainLanesNumber - 2; i++) {
						linecalc6Unit.OffsetLine(ref iLine, mLanes[i].mWidth);
						iInfo.station = GetLaneLineStation(i, ref temp_wide);

						GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_from);

						// At intersections a solid segment is drawn near the exit: it ends endDist
						// before the exit when the lane line station minus temp_wide exceeds
						// endDist, and otherwise at temp_wide.
						if (node is TCIntersection) { //limit actual when is intersection
							if (iInfo.station - temp_wide > CommonConstants.CommonConstantsUnit.endDist) {
								iInfo.station = (iLine.length - mLinkExitToNode) - CommonConstants.CommonConstantsUnit.endDist;
							} else {
								iInfo.station = temp_wide;
							}
							GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_to);
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[2], -2, 0, ref pt_to, ref pt_from);
						}

						// Dashes then run back toward temp_wide. For example, with a station of
						// 300, mDashIntv 30 and mDashLength 10, the dashes are 270–280, 240–250,
						// 210–220 and so on.
						iInfo.station -= CommonConstants.CommonConstantsUnit.mDashIntv;
						while (iInfo.station >= temp_wide) {
							GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_from);
							iInfo.station += CommonConstants.CommonConstantsUnit.mDashLength;
							GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_to);
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[2], -2, 0, ref pt_from, ref pt_to);
							iInfo.station -= CommonConstants.CommonConstantsUnit.mDashIntv + CommonConstants.CommonConstantsUnit.mDashLength;
						}
					}

					//Right storage lanes
					for (int i = (mLeftStorageLanesNum + mLinkMainLanesNumber - 1); i <= mLinkLanesNumberAtExit - 2; i++) {
						linecalc6Unit.OffsetLine(ref iLine, mLanes[i].mWidth);
						iInfo.station = GetLaneLineStation(i, ref temp_wide);

						GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_from);
						if (mLinkLength > mLanes[i + 1].mLaneStorageLength + mLinkApproach.mTaper[1] * 10) {
							iInfo.station = (iLine.length - mLinkExitToNode) - mLanes[i + 1].mLaneStorageLength;
						} else if (mLinkLength > mLinkApproach.mTaper[1] * 10) {
							iInfo.station = temp_wide + mLinkApproach.mTaper[1] * 10;
						} else {
							iInfo.station = temp_wide + mLinkLength / 2;
						}

						GetLinkLanePoint(i, iInfo.station - mNodeToLinkEntry, 1, ref pt_to);
						scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[2], -2, 0, ref pt_to, ref pt_from);
					}
				} else {
					//2014-09-05. Draw link with no lanes
					pblock = GetReverseLink();
					// Of two opposite links that both have no lanes, only the one whose reverse
					// link has the larger node id draws the shared line, so the line is drawn
					// once.
					if (pblock != null && pblock.mLinkLanesNumberAtExit == 0 && pblock.mLinkNodeId > mLinkNodeId) {
						if (bBack)
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[1], -2, ((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).DefWidth * 15, ref iLine.p1, ref iLine.p2);
						else
							scene.AddLine(NetManagerUnitUnit.gNetManager.mLayers[4], -2, NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[4], ref iLine.p1, ref iLine.p2);
					}
				}
			} // if z == linkelevation

		}

		/// <summary>
		/// Called once per step: for each fleet, a vehicle is created when random36000() returns
		/// less than the fleet's volume, so larger values make creation more likely. mVolAddTop
		/// vehicles start at the node end on lane -1; mVolAdd vehicles start on lane -2 at half of
		/// mInputLinkLength.
		/// </summary>
		public void AddLinkTraffic(int interval) {
			VehicleUnit.TVehicle veh;
			for (var fleet = eFleet.FL_CAR; fleet <= eFleet.FL_EMERGENCY; fleet++) {
				if (mVolAddTop[(int)fleet] > 0) {
					if (NetManagerUnitUnit.gNetManager.random36000() < mVolAddTop[(int)fleet]) {
						veh = new VehicleUnit.TVehicle(mLinkNodeId, mLinkApproachId, -1, mLinkApproach.GetAdjSpeed() * 10.0, 0, DirectionEnum.LN_U_TURN, fleet);
						if (veh == null) {
							ErrorLogFrmUnit.AddError("memory", "Failure to create vehicle");
							return;
						}
						// While recording, a first route direction above LN_THRU is counted as
						// LN_THRU in both the direction and the original-direction change
						// statistics, and the vehicle starts stopped.
						if (NetManagerUnitUnit.gNetManager.bRecording) {
							DirectionEnum direc;
							if ((byte)veh.mVehRouteDirections[1] <= (byte)DirectionEnum.LN_THRU)
								direc = veh.mVehRouteDirections[1];
							else
								direc = DirectionEnum.LN_THRU;
							mDirectionsStatInfo[(int)direc].IncrementVehicleNumber(interval, true);
							mChangeDirectionsStatInfo[(int)SIM_DirectionChangeEnum.ln_original, (int)direc].IncrementVehicleNumber(interval, true);
							veh.mStopped = true;
						}
						// The lane values -1 and -2 used above select the top and mid waiting
						// queues in AddVehicleToLInk.
						veh.AddToLink();
					}
				}
				if (mVolAdd[(int)fleet] > 0) {
					if (NetManagerUnitUnit.gNetManager.random36000() < mVolAdd[(int)fleet]) {
						veh = new VehicleUnit.TVehicle(mLinkNodeId, mLinkApproachId, -2, mLinkApproach.GetAdjSpeed() * 10.0, mInputLinkLength / 2, DirectionEnum.LN_U_TURN, fleet);
						if (veh == null) {
							ErrorLogFrmUnit.AddError("memory", "Failure to create vehicle");
							return;
						}
						if (NetManagerUnitUnit.gNetManager.bRecording) {
							DirectionEnum direc;
							if ((byte)veh.mVehRouteDirections[1] <= (byte)DirectionEnum.LN_THRU)
								direc = veh.mVehRouteDirections[1];
							else
								direc = DirectionEnum.LN_THRU;
							mDirectionsStatInfo[(int)direc].IncrementVehicleNumber(interval, true);
							mChangeDirectionsStatInfo[(int)SIM_DirectionChangeEnum.ln_original, (int)direc].IncrementVehicleNumber(interval, true);
							veh.mStopped = true;
						}
						veh.AddToLink();
					}
				}
			}// for

			// For each crossing direction, a pedestrian in WALK_IN moves to the first free
			// crossing slot when the walk signal is on and it is ready. WALK_IN is cleared even
			// when both crossing slots are busy; a pedestrian that is not ready marks the
			// direction as waiting instead.
			for (var ped_type = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; ped_type <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ped_type++) {
				mPedestrianIsWaiting[(int)ped_type] = false;
				if (mPedestrianRemainLife[(int)SIM_PedestrianType.WALK_IN, (int)ped_type] > 0) {
					if (((TNode)mOwnerTObject).LinkPedestrianWalkSignal(mLinkApproachId) == true) {
						if (mPedestrianIsReady[(int)ped_type] == true) {
							if (mPedestrianRemainLife[(int)SIM_PedestrianType.ON_CROSSING_LEFT, (int)ped_type] == 0)
								mPedestrianRemainLife[(int)SIM_PedestrianType.ON_CROSSING_LEFT, (int)ped_type] = mPedestrianRemainLife[(int)SIM_PedestrianType.WALK_IN, (int)ped_type];
							else if (mPedestrianRemainLife[(int)SIM_PedestrianType.ON_CROSSING_RIGHT, (int)ped_type] == 0) {
								mPedestrianRemainLife[(int)SIM_PedestrianType.ON_CROSSING_RIGHT, (int)ped_type] = mPedestrianRemainLife[(int)SIM_PedestrianType.WALK_IN, (int)ped_type];
							}
							mPedestrianRemainLife[(int)SIM_PedestrianType.WALK_IN, (int)ped_type] = 0;
						} else {
							mPedestrianIsWaiting[(int)ped_type] = true;
						}
					}
				}
				// Every slot from SIM_FIRST_PED to ON_CROSSING_RIGHT counts down by one per call
				// and stops at 0.
				for (var ped_pos_type = SIM_PedestrianType.SIM_FIRST_PED; ped_pos_type <= SIM_PedestrianType.ON_CROSSING_RIGHT; ped_pos_type++) {
					if (mPedestrianRemainLife[(int)ped_pos_type, (int)ped_type] > 0) {
						mPedestrianRemainLife[(int)ped_pos_type, (int)ped_type] = mPedestrianRemainLife[(int)ped_pos_type, (int)ped_type] - 1;
					}
				}
			} // for

			//should create the ped?
			SIM_PedestrianDirection new_type;
			// The parity of the network time alternates which direction may spawn a pedestrian on
			// this call.
			if ((NetManagerUnitUnit.gNetManager.NetworkTime() & 1) == 0) {
				new_type = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT;
			} else {
				new_type = SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT;
			}
			if (mPedestrianRemainLife[(int)SIM_PedestrianType.WALK_IN, (int)new_type] == 0 && mLinkPedestrianNumber > 0) {
				if ((NetManagerUnitUnit.gNetManager.random36000() < mLinkPedestrianNumber)) {
					// A new pedestrian needs an empty WALK_IN slot, a nonzero
					// mLinkPedestrianNumber and a random draw below that number.
					mPedestrianRemainLife[(int)SIM_PedestrianType.WALK_IN, (int)new_type] = mPedestrianWalkDuration; //create the ped together with push buttion
				}
			}

			// EnterTraffic runs after this step's vehicles have been queued.
			EnterTraffic();
		}

		//add vehicle statistics in Link
		public void AddLinkVehicleStat(int interval, ref TVehStatInfo sti, DirectionEnum direction, int last_link_id, int lane_id) {
			// Fuel and emissions are added to sti first, using the network's metric flag, so every
			// statistic below includes them. The change statistic is indexed by mOrigDirections
			// for the previous link.
			StatsUnitUnit.gFuelInfoManager.AddFuelEmm(ref sti, ((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric);
			mDirectionsStatInfo[(int)direction].mIntvlStatInfoArray[interval].AddVehStatInfo(ref sti);
			DirectionEnum change = mOrigDirections[last_link_id];
			mChangeDirectionsStatInfo[(int)change, (int)direction].mIntvlStatInfoArray[interval].AddVehStatInfo(ref sti);
			// A negative lane_id updates only the direction statistics, not the lane statistics.
			if (lane_id >= 0)
				mLanesStatInfo[lane_id].mIntvlStatInfoArray[interval].AddVehStatInfo(ref sti);
		}

		public void AddVehicleToLInk(int lane, TVehicle veh) {
			// Lane 0 or above adds the vehicle to this sorted list; -1 uses the top waiting queue,
			// and any other negative value uses the mid waiting queue.
			if (lane >= 0) { //in the link
				Add(veh);
			} else if (lane == -1) { //near node
				mWaitingTopVehicles.AddCreateTime(veh);
			} else {
				mWaitingMidVehicles.AddCreateTime(veh);
			}
		}

		/// <summary>
		/// Averages every non-null statistic over run runs: the direction statistics for U-turn
		/// through thru, the change statistics for left through right turns, and one statistic per
		/// exit lane.
		/// </summary>
		public void AverageRuns(int run) {
			for (DirectionEnum dirOrig = DirectionEnum.LN_U_TURN; dirOrig <= DirectionEnum.LN_THRU; dirOrig++) {
				if (mDirectionsStatInfo[(int)dirOrig] != null) {
					mDirectionsStatInfo[(int)dirOrig].AverageRuns(run);
				}
				for (DirectionEnum dirNew = DirectionEnum.LN_LEFT_TURN; dirNew <= DirectionEnum.LN_RIGHT_TURN; dirNew++) {
					if (mChangeDirectionsStatInfo[(int)dirNew, (int)dirOrig] != null) {
						mChangeDirectionsStatInfo[(int)dirNew, (int)dirOrig].AverageRuns(run);
					}
				}
			}

			for (int l = 0; l <= mLinkLanesNumberAtExit - 1; l++) {
				if (mLanesStatInfo[l] != null) {
					mLanesStatInfo[l].AverageRuns(run);
				}
			}
		}

		#endregion
	}
	#endregion
} // unit
