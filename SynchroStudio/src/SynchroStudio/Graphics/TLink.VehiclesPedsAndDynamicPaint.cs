/*
 * Computes link geometry for street-name labels, volume diagrams and porkchop lane-exit lines,
 * searches the link's vehicle chain for neighbours ahead or behind, times, reads and paints
 * crossing pedestrians, reads stats, copies lane-group detectors onto lanes, and derives per-fleet
 * volumes. The geometry methods get a LineInfo from GetPointLineInfo or outline points, run
 * CalcLineInfo, then place points by station and offset through linecalc6Unit. The vehicle
 * searches walk mNextVeh or mPrevVeh from the first or last sorted vehicle and stop once
 * SetVehAsNeighbor returns true. The pedestrian methods share mPedestrianRemainLife, indexed
 * [type, direction], which ReadLinkHistoryRecord fills and the others read. SetVol fills the mVol*
 * arrays from the global net manager's network and current interval.
 */
using System;
using System.IO;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using StatsUnit;

namespace SynchroStudio.Graphics
{
	public partial class TLink : TVehSortedList, System.IDisposable
	{
		/// <summary>
		/// Returns false when the approach has no name or when this link, rather than its reverse
		/// link, is not the one to label the street; otherwise fills the label anchor, angle, flip
		/// flag and four rectangle corners. text_rectangle needs at least four elements.
		/// </summary>
		public bool FindNameCoords(ref string approach_name, ref PointInfo text_coord, ref int text_angle_degree, ref PointInfo[] text_rectangle, ref bool is_reverse, double name_rel_station = -1)
		{
			approach_name = this.mLinkApproach.mApproachName;
			if (approach_name == string.Empty)
			{
				return false;
			}
			TNode tnode = NetManagerHelper.gNetManager.mNodes[this.mLinkApproach.mAppDestinNodeId];
			TNode tnode2 = NetManagerHelper.gNetManager.mNodes[this.mLinkApproach.mAppSourceNodeId];
			int reverseApproachId = this.mLinkApproach.mReverseApproachId;
			TLink reverseLink;
			// A reverse link is looked up on the source node only for reverse approach ids 1 to 9;
			// any other id counts as a one-way link.
			if (reverseApproachId >= 1 && reverseApproachId <= 9)
			{
				reverseLink = tnode2.mNodeLinks[reverseApproachId];
			}
			else
			{
				reverseLink = null;
			}
			if (reverseLink != null)
			{
				bool destnotbend = tnode.mCoreNode.IsIntersectionOrBend();
				bool sourcenotbend = tnode2.mCoreNode.IsIntersectionOrBend();
				// Of a two-way pair only one link draws the name. When the source node is an
				// intersection or bend and the destination is not, this link skips. When both are
				// the same kind, it skips if its destination id is not above its source id, e.g.
				// destination 5 and source 7.
				if (sourcenotbend && !destnotbend)
				{
					return false;
				}
				if (sourcenotbend == destnotbend && this.mLinkApproach.mAppDestinNodeId <= this.mLinkApproach.mAppSourceNodeId)
				{
					return false;
				}
			}
            LineInfo linfo;
            // Out-of-range values, including the default -1, fall back to the approach's stored
            // station; the +0.5 maps the range -0.5..0.5 onto 0..1.
            if (name_rel_station < -0.5 || name_rel_station > 0.5)
			{
				linfo = this.GetPointLineInfo(this.mLinkApproach.StreetNameRelStation() + 0.5);
			}
			else
			{
				linfo = this.GetPointLineInfo(name_rel_station + 0.5);
			}

            linecalc6Unit.CalcLineInfo(ref linfo);
            text_angle_degree = linecalc6Unit.LineAngle(linfo);
            // The line angle is negated, turned by -90 and wrapped with period 360. Angles
            // strictly between 90 and 270 are turned by 180 and flagged is_reverse, e.g. 200
            // becomes 20 with is_reverse true.
            text_angle_degree = -text_angle_degree - 90;
			text_angle_degree = GrapHelpUnitUnit.ModulateToBottom(text_angle_degree, 360);
			if (text_angle_degree > 90 && text_angle_degree < 270)
			{
				text_angle_degree -= 180;
				is_reverse = true;
			}
			else
			{
				is_reverse = false;
			}
			// The shift is terrain item size 6 plus a curb offset. After the is_reverse negation
			// below, a negative final offset always adds the reverse link's curb offset (or none
			// if there is none), and a positive one adds this link's, so the text clears the curb
			// on whichever side it lands.
			int shift;
			if (!this.mLinkApproach.StreetNameOverLink())
			{
				if (!is_reverse)
				{
					if (reverseLink != null)
					{
						shift = -((int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] + reverseLink.Geometry.LinkExitRightCurbeOffset);
					}
					else
					{
						shift = -(int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6];
					}
				}
				else
				{
					shift = -((int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] + this.Geometry.LinkExitRightCurbeOffset);
				}
			}
			else if (is_reverse)
			{
				if (reverseLink != null)
				{
					shift = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] + reverseLink.Geometry.LinkExitRightCurbeOffset;
				}
				else
				{
					shift = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6];
				}
			}
			else
			{
				shift = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] + this.Geometry.LinkExitRightCurbeOffset;
			}
			StationInfo sinfo = default(StationInfo);
			sinfo.station = 0;
			if (is_reverse)
			{
				sinfo.offset = -shift;
			}
			else
			{
				sinfo.offset = shift;
			}
            linecalc6Unit.StationOffsetToPoint(linfo, sinfo, ref text_coord);
			// The label box is 1.2 sizes tall and 0.55 sizes per character wide, e.g. size 10 and
			// an 8-character name give height 12 and width 44. The corners are taken at stations
			// +22 and -22 and at offsets half a height either side of the anchor's offset.
			int textheight = (int)Math.Round(Convert.ToDouble(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] * 1.2), MidpointRounding.ToEven);
			int textwidth = (int)Math.Round(Convert.ToDouble(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] * 0.55 * approach_name.Length), MidpointRounding.ToEven);
			sinfo.station = textwidth / 2;
			sinfo.offset -= textheight / 2;
            linecalc6Unit.StationOffsetToPoint(linfo, sinfo, ref text_rectangle[0]);
			sinfo.offset += textheight;
            linecalc6Unit.StationOffsetToPoint(linfo, sinfo, ref text_rectangle[1]);
			sinfo.station = -textwidth / 2;
            linecalc6Unit.StationOffsetToPoint(linfo, sinfo, ref text_rectangle[2]);
			sinfo.offset -= textheight;
            linecalc6Unit.StationOffsetToPoint(linfo, sinfo, ref text_rectangle[3]);
			return true;
		}

		/// <summary>
		/// Returns the link line at the diagram's station, shifted sideways. A station outside 0..1
		/// (default -1) falls back to the approach's stored value, and the value is used as 1 -
		/// station. is_reverse comes from the angle turned by +90, but unlike the name label no 180
		/// turn is applied.
		/// </summary>
		public LineInfo FindVolDiagramLineInfo(ref bool is_reverse, double vol_diagram_rel_station = -1)
		{
			CoreNode curnode = this.mOwnerTObject.mCoreNode;
			int adjacent_nodeid = curnode.GetAdjacentNodeId(this.mLinkApproachId);
			int revidx = curnode.GetReverseApproachId(this.mLinkApproachId);
			TLink detlinkpt = NetManagerHelper.gNetManager.mNodes[adjacent_nodeid].GetLink(revidx);
			LineInfo linfo = default(LineInfo);

			if (vol_diagram_rel_station < 0 || vol_diagram_rel_station > 1)
			{
				linfo = this.GetPointLineInfo(1 - this.mLinkApproach.mVolDiagramRelStation);
			}
			else
			{
				linfo = this.GetPointLineInfo(1 - vol_diagram_rel_station);
			}
            linecalc6Unit.CalcLineInfo(ref linfo);
			int linedir = linecalc6Unit.LineAngle(linfo);
			linedir = -linedir + 90;
			linedir = GrapHelpUnitUnit.ModulateToBottom(linedir, 360);
			if (linedir > 90 && linedir < 270)
			{
				is_reverse = true;
			}
			else
			{
				is_reverse = false;
			}
			// The base shift is a quarter of terrain item size 14. The switched position puts the
			// diagram on the negative side and adds the adjacent node's reverse link's curb offset
			// when that link exists; otherwise it goes on the positive side with this link's curb
			// offset, e.g. size 40 and curb 30 give 10 + 30 = 40.
			int shift = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[14] / 4;
			int distoturn;
			if (this.mLinkApproach.mVolDiagramSwitchPosition)
			{
				if (detlinkpt != null)
				{
					distoturn = -(shift + detlinkpt.Geometry.LinkExitRightCurbeOffset);
				}
				else
				{
					distoturn = -shift;
				}
			}
			else
			{
				distoturn = shift + this.Geometry.LinkExitRightCurbeOffset;
			}
			linecalc6Unit.OffsetLine(ref linfo, distoturn);
			return linfo;
		}

		/// <summary>
		/// Builds the diagram line from two outline points: downstream from point 5 to point 4, or
		/// to point 2 when there are no right storage lanes; upstream from point 2 to point 3.
		/// CalcLineInfo then fills the derived line fields.
		/// </summary>
		public virtual void GetDiagramVector(ref LineInfo li, bool bUpstream)
		{
			if (!bUpstream)
			{
				li.p1 = this.Geometry.OutlinePnts[5];
				li.p2 = this.Geometry.OutlinePnts[4];
				if (this.Geometry.RightStorageLanesNum == 0)
				{
					li.p2 = this.Geometry.OutlinePnts[2];
				}
			}
			else
			{
				li.p1 = this.Geometry.OutlinePnts[2];
				li.p2 = this.Geometry.OutlinePnts[3];
			}
            linecalc6Unit.CalcLineInfo(ref li);
		}

		/// <summary>
		/// Only slots 1 to 3 of neighbor_vehs are cleared and filled, so the array needs at least
		/// four entries. The walk along mNextVeh relies on increasing mVehLinkDistance, since the
		/// second loop stops at the first vehicle past max_link_dist.
		/// </summary>
		public void GetLinkVehicleAhead(ref TVehicle[] neighbor_vehs, int lane_id, double min_link_dist, double max_link_dist, int id_ignore, TVehicle first_veh = null, bool in_direction_to_RTI = false, int path_id = -1, double link_length = 0)
		{
			bool ignore_veh = false;
			neighbor_vehs[1] = null;
			neighbor_vehs[3] = null;
			neighbor_vehs[2] = null;
			TVehicle veh;
			if (first_veh != null)
			{
				veh = first_veh;
			}
			else
			{
				veh = this.FirstSortedVeh();
			}
			if (this.Geometry.ExitingCircle)
			{
				min_link_dist = Math.Max(min_link_dist, 0);
			}
			// Skips vehicles before min_link_dist and the ignored id. When link_length is
			// positive, a vehicle with negative link distance ends the skip instead of being
			// skipped.
			while (veh != null && ((veh.mVehLinkDistance < min_link_dist && (link_length <= 0 || veh.mVehLinkDistance >= 0)) || veh.mVehicleId == id_ignore))
			{
				veh = veh.mNextVeh;
			}
			while (veh != null && veh.mVehLinkDistance <= max_link_dist)
			{
				ignore_veh = false;
				// A vehicle on the RTI is passed over when the queried lane and path are not on
				// the RTI at min_link_dist.
				if (!this.OnRTI(lane_id, path_id, min_link_dist) && veh.VehOnRTI(veh.mVehLinkDistance))
				{
					ignore_veh = true;
				}
				// With in_direction_to_RTI, a vehicle not heading to the RTI is passed over once
				// its rear (distance minus length) reaches the input length less the lane's
				// curve-entry distance and the split distance.
				if (in_direction_to_RTI && !veh.InDirectionToRTI(1) && veh.mVehLinkDistance - (double)veh.mVehLength >= this.Geometry.InputLinkLength - this.mLanes[veh.mCurLaneId].Geometry.LaneExitToCurveEntryNegativeDist - this.Geometry.RTSplitDist)
				{
					ignore_veh = true;
				}
				if (veh.mVehicleId == id_ignore)
				{
					ignore_veh = true;
				}
				if (!ignore_veh && veh.SetVehAsNeighbor(ref neighbor_vehs, lane_id, 0, 0, true, false))
				{
					break;
				}
				veh = veh.mNextVeh;
			}
		}

		/// <summary>
		/// Outputs -1 for both times when no pedestrian of this type and direction is alive.
		/// Otherwise each time is the remaining life minus when the pedestrian reaches the lane
		/// edge; the opposite direction mirrors those times against the walk duration. E.g. remain
		/// 50, walk 40, enter 10, exit 15, right-to-left on a normal link: entry = 50 - 30 = 20,
		/// exit = 50 - 25 = 25.
		/// </summary>
		public void GetPedEnterExitLaneTime(SIM_PedestrianDirection j, SIM_PedestrianType n, int lane_id, bool is_reverse_link, bool check_start, ref int clear_entry_time, ref int clear_exit_time)
		{
			clear_entry_time = -1;
			clear_exit_time = -1;
			if (this.mPedestrianRemainLife[(int)n, (int)j] == 0)
			{
				return;
			}
			int remain_life = this.mPedestrianRemainLife[(int)n, (int)j];
			if (is_reverse_link)
			{
				if (j == SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT)
				{
					clear_entry_time = remain_life - (this.Geometry.PedestrianWalkDuration - this.Geometry.PedEnterReverceLaneTime[lane_id]);
					clear_exit_time = remain_life - (this.Geometry.PedestrianWalkDuration - this.Geometry.PedExitReverceLaneTime[lane_id]);
				}
				else
				{
					clear_entry_time = remain_life - this.Geometry.PedExitReverceLaneTime[lane_id];
					clear_exit_time = remain_life - this.Geometry.PedEnterReverceLaneTime[lane_id];
				}
			}
			else if (j == SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT)
			{
				clear_entry_time = remain_life - this.Geometry.PedExitLaneTime[lane_id];
				clear_exit_time = remain_life - this.Geometry.PedEnterLaneTime[lane_id];
			}
			else
			{
				clear_entry_time = remain_life - (this.Geometry.PedestrianWalkDuration - this.Geometry.PedEnterLaneTime[lane_id]);
				clear_exit_time = remain_life - (this.Geometry.PedestrianWalkDuration - this.Geometry.PedExitLaneTime[lane_id]);
			}
			// Outside a start check, a ready pedestrian blocks 100 longer on exit while waiting
			// and not at all when not waiting.
			if (!check_start && n == SIM_PedestrianType.SIM_READY_PED)
			{
				if (this.mPedestrianIsWaiting[(int)j])
				{
					clear_exit_time += 100;
				}
				else
				{
					clear_exit_time = -1;
					clear_entry_time = -1;
				}
			}
		}

		public void GetPedestrianEndPoints(ref PointInfo FirstPedestrianPnts, ref PointInfo SecondPedestrianPnts)
		{
			FirstPedestrianPnts = this.Geometry.PedestrianPnts[0];
			SecondPedestrianPnts = this.Geometry.PedestrianPnts[1];
		}

		/// <summary>
		/// The station along the porkchop cross line is half a lane width plus one width for each
		/// exit lane after lane_id, e.g. 3 exit lanes of width 12 put lane 0 at 6 + 2 * 12 = 30 and
		/// lane 2 at 6. The second point is 100 off that line, giving a line across it through the
		/// lane centre.
		/// </summary>
		public void GetPorkchopLaneExitLine(int lane_id, ref LineInfo lane_li)
		{
			LineInfo lfinfo = default(LineInfo);
			this.FindPorkchopCrossLine(ref lfinfo);
			StationInfo stinfo = default(StationInfo);
			stinfo.station = this.mLanes[lane_id].Geometry.Width / 2 + (this.Geometry.LinkLanesNumberAtExit - 1 - lane_id) * this.mLanes[lane_id].Geometry.Width;
			stinfo.offset = 0;
            linecalc6Unit.StationOffsetToPoint(lfinfo, stinfo, ref lane_li.p1);
			stinfo.offset = 100;
            linecalc6Unit.StationOffsetToPoint(lfinfo, stinfo, ref lane_li.p2);
            linecalc6Unit.CalcLineInfo(ref lane_li);
		}

		/// <summary>
		/// Clears slots 1 to 3 of vehs, then moves back from vehStart or the last sorted vehicle
		/// until strictly below dist. From there it walks mPrevVeh with no lower bound until
		/// SetVehAsNeighbor returns true, passing over the ignored id and, when on_RTI, vehicles on
		/// an RTI path lane.
		/// </summary>
		public void GetVehicleBehind(double dist, int lane, int id_ignore, TVehicle vehStart, ref TVehicle[] vehs, bool on_RTI, bool use_detail = true, bool veh_behind = false)
		{
			vehs[1] = null;
			vehs[2] = null;
			vehs[3] = null;
			TVehicle tvehiclePt;
			if (vehStart != null)
			{
				tvehiclePt = vehStart;
			}
			else
			{
				tvehiclePt = this.LastSortedVeh();
			}
			while (tvehiclePt != null && tvehiclePt.mVehLinkDistance >= dist)
			{
				tvehiclePt = tvehiclePt.mPrevVeh;
			}
			while (tvehiclePt != null)
			{
				bool ignore_veh = false;
				if (tvehiclePt.mVehicleId == id_ignore)
				{
					ignore_veh = true;
				}
				if (on_RTI && tvehiclePt.OnRTIPathLane())
				{
					ignore_veh = true;
				}
				if (!ignore_veh && tvehiclePt.SetVehAsNeighbor(ref vehs, lane, 0, 0, use_detail, veh_behind))
				{
					break;
				}
				tvehiclePt = tvehiclePt.mPrevVeh;
			}
		}

		/// <summary>
		/// Keeps the largest count seen; a smaller value never lowers it.
		/// </summary>
		public void InreaseLinkPedestrianNumber(int ped_number)
		{
			if (this.mLinkPedestrianNumber < ped_number)
			{
				this.mLinkPedestrianNumber = ped_number;
			}
		}

		/// <summary>
		/// Draws every live pedestrian of each type and direction, except when vehColors is 4.
		/// GetPedPosn sets the position and the frame that picks the shape, and one TPedInfo is
		/// reused for all. This overload draws with DrawPed on a Scene, the next with
		/// DrawPedDynamic on a SimCanvas.
		/// </summary>
		public void LinkPaintDynamic(Scene img, int interplt, SIM_PaintingPrinting prn)
		{
			TPedInfo vPed = new TPedInfo();
			vPed.pts = new PointInfoF[2];
			if (NetManagerHelper.gNetManager.vehColors != 4)
			{
				for (SIM_PedestrianType i = SIM_PedestrianType.SIM_FIRST_PED; i <= SIM_PedestrianType.SIM_READY_PED; ++i)
				{
					for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
					{
						if (this.mPedestrianRemainLife[(int)i, (int)j] > 0)
						{
							this.GetPedPosn(i, j, interplt, ref vPed);
							GraphicsConstants.gVehTypes.pedShapes[(int)vPed.frame].DrawPed(img, ref vPed, prn);
						}
					}
				}
			}
		}

		public void LinkPaintDynamic(SimCanvas img, int interplt, SIM_PaintingPrinting prn)
		{
			TPedInfo vPed = new TPedInfo();
			vPed.pts = new PointInfoF[2];
			if (NetManagerHelper.gNetManager.vehColors != 4)
			{
				for (SIM_PedestrianType i = SIM_PedestrianType.SIM_FIRST_PED; i <= SIM_PedestrianType.SIM_READY_PED; ++i)
				{
					for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
					{
						if (this.mPedestrianRemainLife[(int)i, (int)j] > 0)
						{
							this.GetPedPosn(i, j, interplt, ref vPed);
							GraphicsConstants.gVehTypes.pedShapes[(int)vPed.frame].DrawPedDynamic(img, ref vPed, prn);
						}
					}
				}
			}
		}

		public void QuickSeed()
		{
		}

		public void ReadLinkHistoryRecord(SimPedestrianRecord vPed)
		{
			for (SIM_PedestrianType i = SIM_PedestrianType.SIM_FIRST_PED; i <= SIM_PedestrianType.SIM_READY_PED; ++i)
			{
				for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
				{
					// The record stores two directions per type in flat order type * 2 +
					// direction, e.g. type 2, direction 1 is entry 5.
					this.mPedestrianRemainLife[(int)i, (int)j] = vPed.pedPosns[(int)i * 2 + (int)j];
					if (this.mPedestrianRemainLife[0, 0] != 0 || this.mPedestrianRemainLife[0, 1] != 0)
					{
						this.mPedestrianRemainLife[(int)i, (int)j] = vPed.pedPosns[(int)i * 2 + (int)j];
					}
				}
			}
		}

		/// <summary>
		/// Reads from the shared stream in a fixed order: for each movement, its direction stats
		/// and then the change stats for turns 3 to 5, followed by the stats of each exit lane.
		/// Null entries read nothing.
		/// </summary>
		public void ReadStats(FileStream bf, int run)
		{
			for (DirectionEnum iMovesRead = DirectionEnum.LN_U_TURN; iMovesRead <= DirectionEnum.LN_RIGHT_TURN_2; iMovesRead += 1)
			{
				if (this.mDirectionsStatInfo[(int)iMovesRead] != null)
				{
					this.mDirectionsStatInfo[(int)iMovesRead].ReadStatInfo(bf, run);
				}
				for (int iTurn = 3; iTurn <= 5; iTurn++)
				{
					if (this.mChangeDirectionsStatInfo[iTurn, (int)iMovesRead] != null)
					{
						this.mChangeDirectionsStatInfo[iTurn, (int)iMovesRead].ReadStatInfo(bf, run);
					}
				}
			}
			for (int i = 0; i <= this.Geometry.LinkLanesNumberAtExit - 1; i++)
			{
				if (this.mLanesStatInfo[i] != null)
				{
					this.mLanesStatInfo[i].ReadStatInfo(bf, run);
				}
			}
		}

		/// <summary>
		/// A lane of 0 or more means the sorted vehicle list, -1 the waiting top list, and any
		/// other negative lane the waiting mid list.
		/// </summary>
		public void RemoveVehicle(int lane, TVehicle veh)
		{
			if (lane >= 0)
			{
				Remove(veh);
				return;
			}
			if (lane == -1)
			{
				this.mWaitingTopVehicles.Remove(veh);
				return;
			}
			this.mWaitingMidVehicles.Remove(veh);
		}

		public void RemoveVehicleFromLaneAction(int lane, int id)
		{
		}

		/// <summary>
		/// After clearing detector info, lane groups are taken in direction order and given
		/// consecutive lane indices. A group of n lanes fills mLanes[lanes_counter] to
		/// mLanes[lanes_counter + n - 1], and groups that are null or have no lanes use no indices.
		/// </summary>
		public void SetLinkDetectors()
		{
			int lanes_counter = 0;
			this.clearDetectorInfo();
			for (DirectionEnum i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i += 1)
			{
				CoreLaneGroup lngrp = this.mLinkApproach.lngrps[(int)i];
				if (lngrp != null)
				{
					if (lngrp.mLaneGroupLanesNumber != 0)
					{
						lngrp.AdjustLeadTrailDetectPositions();
						for (int k = lanes_counter; k <= lanes_counter + lngrp.mLaneGroupLanesNumber - 1; k++)
						{
							// Each lane gets its own copy of the phase array and detectors, so
							// later edits to a lane do not touch the lane group.
							this.mLanes[k].mLDI.mDetectorExtendPhases = (int[])lngrp.laneGroupScenario.mExtendPhaseIdsBlock.Clone();
							this.mLanes[k].mLDI.mDetectorSwitchPhase = lngrp.laneGroupScenario.mLGSwitchPhase;
							this.mLanes[k].mLDI.mDetectorsNumber = lngrp.mDetectsNumber;
							for (int l = 0; l <= lngrp.mDetectsNumber - 1; l++)
							{
								this.mLanes[k].mLDI.mDetectors[l] = (DetectInfo)lngrp.mLaneGroupDetects[l].Clone();
								// Detector size and position are scaled by 10 and kept as short.
								this.mLanes[k].mLDI.mDetectors[l].mDetectorSize = (short)(this.mLanes[k].mLDI.mDetectors[l].mDetectorSize * 10);
								this.mLanes[k].mLDI.mDetectors[l].mDetectorPosition = (short)(this.mLanes[k].mLDI.mDetectors[l].mDetectorPosition * 10);
								// Channel 0 takes the group detector's channel at the lane's
								// position in its group, capped at 3, e.g. the fifth lane of a
								// five-lane group uses channels[3] like the fourth.
								this.mLanes[k].mLDI.mDetectors[l].channels[0] = lngrp.mLaneGroupDetects[l].channels[Math.Min(3, k - lanes_counter)];
							}
						}
						lanes_counter += lngrp.mLaneGroupLanesNumber;
					}
				}
			}
		}

		public void SetPedestrianReadiness()
		{
			for (SIM_PedestrianDirection j = SIM_PedestrianDirection.SIM_LEFT_TO_RIGHT; j <= SIM_PedestrianDirection.SIM_RIGHT_TO_LEFT; ++j)
			{
				// A direction is ready only when type row 2 of mPedestrianRemainLife has a live
				// pedestrian there.
				this.mPedestrianIsReady[(int)j] = ((this.mPedestrianRemainLife[2, (int)j] > 0) ? true : false);
			}
		}

		/// <summary>
		/// Does nothing unless the net's errorCheck is set. For each fleet from FL_CAR to FL_HV it
		/// resets the volumes, then fills them differently for an intersection node and for other
		/// nodes; approach_index is filled by FindNextIntersection.
		/// </summary>
		public void SetVol()
		{
			int approach_index = 0;
			if (!NetManagerHelper.gNetManager.GetNet().errorCheck)
			{
				return;
			}
			CoreNode curnode = NetManagerHelper.gNetManager.GetNet().NetNode(this.mLinkNodeId);
			TInterval intvl = NetManagerHelper.gNetManager.GetCurIntvl();
			this.mUseOD = false;
			for (eFleet j = eFleet.FL_CAR; j <= eFleet.FL_HV; j++)
			{
				this.mVolAdd[(int)j] = 0;
				this.mVolAddTop[(int)j] = 0;
				this.mVolTot[(int)j] = 0;
				for (int i = 1; i <= 9; i++)
				{
					this.mVolDest[(int)j, i] = 0;
				}
				this.mUseOD = false;
				this.mVolUp[(int)j] = 0;
				this.mVolDown[(int)j] = 0;
				if (curnode is CoreIntersection)
				{
					int adjacent_nodeid = curnode.GetAdjacentNodeId(this.mLinkApproachId);
					CoreNode adjacent_node = NetManagerHelper.gNetManager.GetNet().NetNode(adjacent_nodeid);
					this.mVolDown[(int)j] = 0;
					for (DirectionEnum i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i += 1)
					{
						this.mVolDest[(int)j, (int)i] = 0;
						if (this.mLinkApproach.lngrps[(int)i] != null)
						{
							// mVolDown sums the adjusted lane-group volumes. Volume for a movement
							// without lanes logs Error 500 and marks the net invalid but does not
							// stop the loop.
							this.mVolDest[(int)j, (int)i] = LinkDoctoredVol.GetDoctoredVol(this.mLinkApproach.lngrps[(int)i], j, ref intvl);
							if (this.mVolDest[(int)j, (int)i] > 0 && !this.DirectionLanesExist(i))
							{
								SynchroDesktopSession.ProjectModel.ErrorLog.AddLogForLaneGroup("Error 500", 0, "Volume for movement but no lanes.", this.mLinkNodeId, this.mLinkApproachId, i);
								NetManagerHelper.gNetManager.SetInvalid();
							}
							this.mVolDown[(int)j] += this.mVolDest[(int)j, (int)i];
						}
					}
					for (int i = 7; i <= 9; i++)
					{
						this.mVolDest[(int)j, i] = 0;
					}
					if (adjacent_node.IsIntersectionOrBend())
					{
						// mVolAdd is the PercMidBlock share of the downstream volume, raised so
						// that up plus add covers down. E.g. down 500 at 10% gives add 50; up 400
						// is below 450, so add becomes 100 and slot 9 gets 400 - 500 + 100 = 0.
						// With up 600, slot 9 gets 150.
						this.mVolUp[(int)j] = LinkDoctoredVol.UpDoctoredVol(curnode, this.mLinkApproachId, j, ref intvl);
						this.mVolAdd[(int)j] = DelphiFunctions.MulDiv(this.mVolDown[(int)j], this.mLinkApproach.approachScenario.PercMidBlock, 100);
						if (adjacent_node.IsBend())
						{
							// Past a bend with no intersection beyond it, upstream volume is taken
							// as down minus add.
							int next_intersection_id = curnode.FindNextIntersection(this.mLinkApproachId, ref approach_index, true);
							if (next_intersection_id == 0 || !(NetManagerHelper.gNetManager.GetNet().NetNode(next_intersection_id) is CoreIntersection))
							{
								this.mVolUp[(int)j] = this.mVolDown[(int)j] - this.mVolAdd[(int)j];
							}
						}
						if (this.mVolUp[(int)j] < this.mVolDown[(int)j] - this.mVolAdd[(int)j])
						{
							this.mVolAdd[(int)j] = this.mVolDown[(int)j] - this.mVolUp[(int)j];
						}
						this.mVolDest[(int)j, 9] = this.mVolUp[(int)j] - this.mVolDown[(int)j] + this.mVolAdd[(int)j];
					}
					else
					{
						// An adjacent node that is neither intersection nor bend gets the whole
						// downstream volume added at the top instead.
						this.mVolAddTop[(int)j] = this.mVolDown[(int)j];
					}
					this.mVolTot[(int)j] = this.mVolDown[(int)j] + this.mVolDest[(int)j, 8] + this.mVolDest[(int)j, 9];
					if (this.mLinkApproach.bLinkWeights)
					{
						this.CalcVolFlows(j, intvl);
					}
				}
				else
				{
					// Non-intersection nodes start from the upstream volume. At a bend with no
					// intersection ahead, the search turns to the classic through approach. If
					// that reaches an intersection, its lane-group volumes are summed for the
					// approach found and reduced by its PercMidBlock share, e.g. 600 at 20% gives
					// 480.
					this.mVolUp[(int)j] = LinkDoctoredVol.UpDoctoredVol(curnode, this.mLinkApproachId, j, ref intvl);
					if (curnode.IsBend())
					{
						int next_intersection_id = curnode.FindNextIntersection(this.mLinkApproachId, ref approach_index, true);
						if (next_intersection_id == 0 || !(NetManagerHelper.gNetManager.GetNet().NetNode(next_intersection_id) is CoreIntersection))
						{
							int prev_approach_id = curnode.FindClassicThruApproachId(this.mLinkApproachId);
							next_intersection_id = curnode.FindNextIntersection(prev_approach_id, ref approach_index, true);
							if (next_intersection_id > 0)
							{
								CoreNode bendnext = NetManagerHelper.gNetManager.GetNet().NetNode(next_intersection_id);
								if (bendnext is CoreIntersection)
								{
									this.mVolDown[(int)j] = 0;
									for (DirectionEnum i = DirectionEnum.LN_U_TURN; i <= DirectionEnum.LN_RIGHT_TURN_2; i += 1)
									{
										if (bendnext.GetLG(approach_index, i) != null)
										{
											this.mVolDown[(int)j] += LinkDoctoredVol.GetDoctoredVol(bendnext.GetLG(approach_index, i), j, ref intvl);
										}
									}
									this.mVolDown[(int)j] = DelphiFunctions.MulDiv(this.mVolDown[(int)j], 100 - bendnext.GetApproach(approach_index).approachScenario.PercMidBlock, 100);
									int adjacent_nodeid = curnode.GetAdjacentNodeId(this.mLinkApproachId);
									bendnext = NetManagerHelper.gNetManager.GetNet().NetNode(adjacent_nodeid);
									if (bendnext.IsBend())
									{
										this.mVolUp[(int)j] = this.mVolDown[(int)j];
									}
									else
									{
										this.mVolAddTop[(int)j] = this.mVolDown[(int)j];
									}
								}
							}
						}
					}
					// At a bend the downstream volume is upstream plus top-added volume and also
					// fills slot 4; otherwise upstream volume goes to slot 8.
					if (curnode.IsBend())
					{
						this.mVolDown[(int)j] = this.mVolUp[(int)j] + this.mVolAddTop[(int)j];
						this.mVolDest[(int)j, 4] = this.mVolUp[(int)j] + this.mVolAddTop[(int)j];
					}
					else
					{
						this.mVolDest[(int)j, 8] = this.mVolUp[(int)j];
					}
				}
				// The total is the downstream volume plus slots 8 and 9.
				this.mVolTot[(int)j] = this.mVolDown[(int)j] + this.mVolDest[(int)j, 8] + this.mVolDest[(int)j, 9];
			}
		}
	}
}
