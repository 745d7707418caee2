/*
 * Extends TVehicle with per-vehicle queries and actions for the traffic simulation and its
 * display: unit conversion of stored sizes and speed, hit-testing and drawing, destination-lane
 * choice, sorting nearby vehicles into left, right and front slots, finding the vehicle ahead,
 * crosswalk timing and a status snapshot. Many methods read the shared network through
 * NetManagerHelper.gNetManager, indexing mNodes by mCurNodeId, mNodeLinks by mCurLinkId and lane
 * arrays by mCurLaneId, so these ids must name a valid position first. A zero mCurNodeId or
 * negative mCurLaneId marks a vehicle with no position, and the drawing and hit-test methods check
 * this before anything else. Neighbor lookups share a TVehicle array indexed by NeighborVehEnum.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    public partial class TVehicle
    {
        /// <summary>
        /// Converts the vehicle type's stored length for display by dividing by 100 on a metric
        /// network and by 10 otherwise. For example, a stored value of 450 gives 4.5 metric or 45.0
        /// otherwise.
        /// </summary>
        public float GetUnitVehLength()
        {
            float result = 0;
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                // The cast to float comes before the division, so the fractional part is kept.
                result = (float)GraphicsConstants.gVehTypes.GetVehicleLength10(this.mVehicleType) / 100;
            }
            else
            {
                result = (float)GraphicsConstants.gVehTypes.GetVehicleLength10(this.mVehicleType) / 10;
            }
            return result;
        }

        /// <summary>
        /// Uses the same divisors as GetUnitVehLength (100 metric, 10 otherwise), but applies them
        /// to the vehicle's current mVehSpeed.
        /// </summary>
        public float GetUnitVehSpeed()
        {
            float result = 0;
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                result = (float)(this.mVehSpeed / 100);
            }
            else
            {
                result = (float)(this.mVehSpeed / 10);
            }
            return result;
        }

        /// <summary>
        /// Same scaling as GetUnitVehLength, applied to the type's width. For example, a stored
        /// width of 18 gives 0.18 metric or 1.8 otherwise.
        /// </summary>
        public float GetUnitVehWidth()
        {
            float result = 0;
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                result = (float)GraphicsConstants.gVehTypes.GetWidth(this.mVehicleType) / 100;
            }
            else
            {
                result = (float)GraphicsConstants.gVehTypes.GetWidth(this.mVehicleType) / 10;
            }
            return result;
        }

        /// <summary>
        /// True when no previous position is recorded, meaning a zero previous node or a negative
        /// previous lane. GetVehStat uses the same zero-previous-node test to report zero
        /// acceleration on a vehicle's first slice.
        /// </summary>
        public bool JustEntered()
        {
            bool result = false;
            result = false;
            if (mPrevNodeId == 0 || mPrevLaneId < 0)
            {
                result = true;
            }
            return result;
        }

        public double MinStopDist10(double spd)
        /// Input: Speed of vehicle (decimeters per sec) {spd)
        /// Output: distance from vehicle that it can be stopped in (decimeters)
        /// 
        /// use the formula:  V^2 = 2 * a * d
        {
            // Solves V^2 = 2*a*d for d, with the factor 20 in place of 2 to match the
            // deceleration's scale. Example: spd 100 and deceleration 10 give 10000 / 200 = 50.
            return spd * spd / (20 * SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration);
        }

        /// <summary>
        /// Returns the destination lane id with the fewest vehicles counted ahead. It returns -1
        /// and restores the old choice if switching would cause an intersection conflict or would
        /// need too hard a slowdown.
        /// </summary>
        public int NextLinkLaneChoiceByVehCount(int first_dest_lane_id, int min_dest_lane_id, int max_dest_lane_id)
        {
            // The array is indexed directly by lane id, so it is sized for the largest possible
            // lane id. Only the entries from min_dest_lane_id to max_dest_lane_id are filled and
            // read.
            int[] destlane_veh_count = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
            int dest = 0;
            bool bConflict = true;
            int choice_index_minimum = int.MaxValue;
            // Counts vehicles on the candidate lanes of route step 2, over a window from -10000
            // out to five times the route-step-2 link speed.
            CountVehsAhead(ref destlane_veh_count, min_dest_lane_id, max_dest_lane_id, -10000, this.mVehRouteLinksSpeed[2] * 5.0, 2);
            for (int i = min_dest_lane_id; i <= max_dest_lane_id; i++)
            {
                // A strict less-than keeps the lowest lane id on ties. For example, counts {3,1,1}
                // for lanes 2..4 pick lane 3. If min exceeds max, the loop never runs and dest
                // stays 0.
                if (destlane_veh_count[i] < choice_index_minimum)
                {
                    dest = i;
                    choice_index_minimum = destlane_veh_count[i];
                }
            }
            int old_index = this.mDestLanesChoiceIndex;
            // The choice is stored as an offset from first_dest_lane_id. Lane 3 with a first lane
            // of 2 stores 1. The checks below run only when this index actually changed.
            this.mDestLanesChoiceIndex = dest - first_dest_lane_id;
            if (this.mDestLanesChoiceIndex != old_index)
            {
                TIntersection intersection = NetManagerHelper.gNetManager.mNodes[mCurNodeId] as TIntersection;
                // The new index is already set when VehHasConflict runs, so the conflict test sees
                // the candidate lane. On a conflict the old index is put back.
                if (intersection != null && intersection.VehHasConflict(this, 1, 60, SIM_PriorityEnum.NONE_PRIORITY, false, false, ref bConflict))
                {
                    this.mDestLanesChoiceIndex = old_index;
                    return -1;
                }
                // Rejects the switch when route step 1 is approved and the drop from the current
                // speed to the step-2 link speed exceeds gVehNormalDecelPlus.
                if (RouteStepIsApproved(1) &&
                    this.mVehSpeed - this.SpeedForLink(2, this.mVehSpeed) > SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDecelPlus)
                {
                    this.mDestLanesChoiceIndex = old_index;
                    return -1;
                }
            }
            return dest;
        }

        /// <summary>
        /// Hit-tests a point against the vehicle's drawn position at the given interpolation. It
        /// projects the point onto the vehicle's centre line as a station along the line and an
        /// offset across it.
        /// </summary>
        public bool PtOnVehicle(int interplt, ref SynchroStudioCore.Common.SupportClasses.PointInfo pt)
        {
            bool bOnVeh = false;
            SynchroStudioCore.Common.SupportClasses.PointInfoF ptfVeh = new SynchroStudioCore.Common.SupportClasses.PointInfoF();
            SynchroStudioCore.Common.SupportClasses.LineInfoF vehLI = new SynchroStudioCore.Common.SupportClasses.LineInfoF();
            SynchroStudio.Common.SupportClasses.StationInfoF stn_ofst = new SynchroStudio.Common.SupportClasses.StationInfoF();
            SynchroStudioCore.Common.SupportClasses.DirectionEnum dirVehicle = 0;
            bOnVeh = false;
            // An interpolation below 100 blends with the previous position, so a previous node and
            // lane are needed as well as current ones.
            if (this.mCurNodeId == 0 || (interplt < 100 && this.mPrevNodeId == 0))
            {
                return bOnVeh;
            }
            if (this.mCurLaneId < 0 || (interplt < 100 && this.mPrevLaneId < 0))
            {
                return bOnVeh;
            }
            this.CalculateVehCoordinates(interplt, ref vehLI, ref dirVehicle);
            SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.FloatPoint(pt, ref ptfVeh);
            SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.PointToStationOffsetF(vehLI, ptfVeh, ref stn_ofst);
            // The station may run a quarter of the vehicle length past either end, and the offset
            // may reach half the width plus 1. For example, a length of 40, a line length of 40
            // and a width of 20 accept stations from -10 to 50 and offsets up to 11.
            if (stn_ofst.station >= (-this.mVehLength / 4) && stn_ofst.station <= vehLI.length + (this.mVehLength / 4) &&
                Math.Abs(stn_ofst.offset) <= GraphicsConstants.gVehTypes.GetWidth(this.mVehicleType) / 2 + 1)
            {
                bOnVeh = true;
            }
            return bOnVeh;
        }

        /// <summary>
        /// Places this vehicle into a neighbor slot of the caller's array according to its lateral
        /// position relative to lane + lane_offset. A slot is written only while it is still null,
        /// so the first vehicle offered for a slot keeps it. The method returns true whenever this
        /// vehicle was put into the front (FLTRDIST) slot, even if the detail check below clears
        /// that slot again.
        /// </summary>
        public bool SetVehAsNeighbor(ref TVehicle[] neighbor_vehs, int lane, double lane_offset = 0, double lane_change_time = 0,
                                     bool use_detail = true, bool veh_behind = false)
        {
            bool result = false;
            // A positive offset means this vehicle sits at a higher lane position than the
            // reference. For example, lane 3 with offset 0.5 against reference lane 2 gives 1.5.
            double this_offset = this.mCurLaneId + this.mVehLaneOffset;
            double offset = this_offset - (lane + lane_offset);
            TLink tlink = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].GetLink(this.mCurLinkId);
            // The forced value 0.30 sends the vehicle to the front slot. This happens when
            // use_detail is false and the offset is exactly 0 or 1, so a whole adjacent lane
            // counts as in front. It also happens when veh_behind is set, the step-1 direction is
            // at most LN_LEFT_TURN, and the lowest destination lane for that turn is at or above
            // the reference lane.
            if ((!use_detail && (Math.Abs(offset) == 0.0 || Math.Abs(offset) == 1.0)) ||
                (veh_behind && (byte)this.mVehRouteDirections[1] <= (byte)DirectionEnum.LN_LEFT_TURN &&
                 tlink.mLanes[this.mCurLaneId] != null &&
                 tlink.mLanes[this.mCurLaneId].Geometry.MinDestLaneId[(int)this.mVehRouteDirections[1]] >= lane
                ))
            {
                offset = 0.30;
            }
            // Offsets of 1.0 or more in either direction leave every slot untouched.
            if (Math.Abs(offset) < 1.0)
            {
                // For 0.75 up to 1.0, the vehicle is mostly in the next lane. It counts as a right
                // neighbor only if its lane change time is negative or the caller's
                // lane_change_time is positive.
                if (offset >= 0.75)
                {
                    if ((this.mLaneChangeTime10 < 0.0 || lane_change_time > 0.0) && neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT] == null)
                    {
                        neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT] = this;
                    }
                }
                else if (offset <= -0.75)
                {
                    // This is the mirror of the right case for -1.0 to -0.75, with the signs of
                    // both lane change times reversed.
                    if ((this.mLaneChangeTime10 > 0.0 || lane_change_time < 0.0) && neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT] == null)
                    {
                        neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT] = this;
                    }
                }
                else if (offset >= 0.375)
                {
                    if (neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT] == null)
                    {
                        neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT] = this;
                    }
                }
                else if (offset <= -0.375)
                {
                    if (neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT] == null)
                    {
                        neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT] = this;
                    }
                }
                else
                {
                    // An offset under 0.375 in magnitude counts as the same lane, so the vehicle
                    // is placed in front.
                    if (neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] == null)
                    {
                        neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = this;
                        if (use_detail)
                        {
                            // With use_detail set, the front entry is dropped again if the
                            // already-chosen left or right neighbor is within 0.75 lanes of this
                            // vehicle. The array is not cleared here, so the left and right slots
                            // must already hold this call's neighbors.
                            if (neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT] != null &&
                               Math.Abs(neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT].mCurLaneId + neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_LEFT].mVehLaneOffset - this_offset) < 0.75)
                            {
                                neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = null;
                            }
                            if (neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT] != null &&
                               Math.Abs(neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT].mCurLaneId + neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT].mVehLaneOffset - this_offset) < 0.75)
                            {
                                neighbor_vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = null;
                            }
                        }
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Registers this vehicle's rear position in a lane's down-lane list. This happens in two
        /// cases: when the vehicle is on a node path, or when it is on a link with a built outgoing
        /// RT island and not heading toward it. Otherwise nothing is added.
        /// </summary>
        public void AddToDownLaneList()
        {
            if (this.mCurLaneId < 0 || this.mCurNodeId == 0)
                return;

            TLink upLink;

            // A non-negative mVehNodePathId means the vehicle is on a node path curve, which is
            // taken from route link 1's lane entry paths.
            if (this.mVehNodePathId >= 0)
            {
                upLink = (TLink)this.mVehRouteLinks[1];
                TNodePathCurve path_curve = upLink.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId];

                // The vehicle is registered only once its rear (link distance minus length) is at
                // or before minus NodePathExitToLaneEntry. If the rear is past that point, the
                // method returns.
                if ((this.mVehLinkDistance - this.mVehLength) > -path_curve.Geometry.NodePathExitToLaneEntry)
                    return;

                TLink downLink = NetManagerHelper.gNetManager.mNodes[path_curve.Geometry.PathNodeId].mNodeLinks[path_curve.Geometry.SourceApproachId];
                // The split flag is 1 for a round-the-island path curve (TNodeRTPathCurve) and 0
                // for any other curve.
                int split = ((path_curve as TNodeRTPathCurve) != null) ? 1 : 0;
                // The position is moved into the source lane's frame by adding
                // SourceLaneEntryToDestLaneEntry. The rear and the required gap
                // gIntervalBetweenVehs10 are then subtracted.
                downLink.mLanes[path_curve.Geometry.SourceLaneId].AddDownLaneList(this.mVehLinkDistance + path_curve.Geometry.SourceLaneEntryToDestLaneEntry - this.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10, this.mVehSpeed, split, this.mVehicleId);
                return;
            }

            upLink = (TLink)this.mVehRouteLinks[1];

            if (upLink.Geometry.BuiltOutgoingRTIsland && !this.InDirectionToRTI(1))
            {
                // Computes the distance from the lane's curve entry back to the vehicle's rear
                // along the input link.
                double dist = upLink.Geometry.InputLinkLength - upLink.mLanes[this.mCurLaneId].Geometry.LaneExitToCurveEntryNegativeDist - this.mVehLinkDistance + this.mVehLength;
                // The vehicle is listed only inside the window above RTSplitDist and at most
                // DownRTIToNodeDist minus LinkExitToNode. It is listed in its own lane with split
                // flag 1.
                if (dist > upLink.Geometry.RTSplitDist && dist <= (upLink.Geometry.DownRTIToNodeDist - upLink.Geometry.LinkExitToNode))
                {
                    upLink.mLanes[this.mCurLaneId].AddDownLaneList(this.mVehLinkDistance - this.mVehLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10, this.mVehSpeed, 1, this.mVehicleId);
                }
            }
        }

        /// <summary>
        /// Adds the vehicle to its current link's lane list. RemoveFromLink looks up the link from
        /// the same current ids, so those ids should not change between the two calls.
        /// </summary>
        public void AddToLink()
        {
            NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].AddVehicleToLInk(this.mCurLaneId, this);
        }

        /// <summary>
        /// Draws the vehicle into a scene, but only in the pass whose z equals the vehicle's
        /// elevation. This way a vehicle that crosses between levels is drawn once, on the higher
        /// level. When the main simulation view reports the vehicle through IsChild, a leader line
        /// and the vehicle id label are also drawn.
        /// </summary>
        public void draw(SynchroStudio.Common.SupportClasses.Scene image,
                        SynchroStudioCore.Common.SupportClasses.ListNode sty,
                        int interplt,
                        SynchroStudioCore.Common.SupportClasses.SIM_PaintingPrinting prn,
                        int z, bool bFlash)
        {
            int destId;
            TDrawInfo di = new TDrawInfo();
            di.pts = new SynchroStudioCore.Common.SupportClasses.PointInfoF[4];
            int x;
            int elevation;
            TLink link = null;
            SynchroStudioCore.Common.SupportClasses.PointInfoF ptf = new SynchroStudioCore.Common.SupportClasses.PointInfoF();
            SynchroStudioCore.Common.SupportClasses.PointInfo[] pt = new SynchroStudioCore.Common.SupportClasses.PointInfo[4];
            int nWid;
            SynchroStudio.Common.SupportClasses.StationInfoF stn_ofst = new SynchroStudio.Common.SupportClasses.StationInfoF();
            if (this.mCurNodeId == 0)
                return;
            if (interplt < 100 && this.mPrevNodeId == 0)
                return;
            if (this.mCurLaneId < 0)
                return;
            if (interplt < 100 && this.mPrevLaneId < 0)
                return;

            elevation = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].Geometry.LinkElevation;
            //set elevation to that of the transition to the higher node, as part of the veh is on that
            link = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId];
            // The position is link distance minus speed, rounded half to even. Subtracting the
            // vehicle length from it gives the rear used in the transition test below.
            x = System.Convert.ToInt32(Math.Round(this.mVehLinkDistance - this.mVehSpeed, System.MidpointRounding.ToEven));
            // A rear before 0, or before the node path's exit point, means part of the vehicle is
            // still on the transition. In that case the elevation is raised to the highest of the
            // link, the adjacent node and the path's source approach link.
            if ((x - this.mVehLength < 0) || ((this.mVehNodePathId >= 0) && ((x - this.mVehLength) < -link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.NodePathExitToLaneEntry)))
            {
                destId = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mCoreNode.GetAdjacentNodeId(this.mCurLinkId);
                elevation = Math.Max(elevation, NetManagerHelper.gNetManager.mNodes[destId].Geometry.NodeElevation);
                if (this.mVehNodePathId >= 0)
                {
                    nWid = link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.SourceApproachId;
                    elevation = Math.Max(elevation, NetManagerHelper.gNetManager.mNodes[destId].mNodeLinks[nWid].Geometry.LinkElevation);
                }
            }
            if (z != elevation)
                return;

            GetDrawInfo(interplt, prn, ref di);
            if (!di.bVisible)
                return;
            GraphicsConstants.gVehTypes.vehTypes[this.mVehicleType].vehShape.Draw(image, ref di, bFlash);

            if (CommonInterfacesInit.MainView != null && CommonInterfacesInit.MainView is ISimMainView &&
                ((ISimMainView)CommonInterfacesInit.MainView).IsChild(eObType.otVeh, this.mVehicleId))
            {
                // The leader starts at mid-length, at an offset of twice a quarter-width. Integer
                // division means a width of 18 gives 4 * 2 = 8.
                nWid = GraphicsConstants.gVehTypes.GetWidth(this.mVehicleType) / 4;
                stn_ofst.station = di.li.length / 2;
                stn_ofst.offset = nWid * 2;
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, stn_ofst, ref ptf);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.IntPoint(ptf, ref pt[0]);
                link = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId];
                // The leader ends at the link's right curb offset, measured along the same
                // station.
                stn_ofst.offset = link.Geometry.LinkExitRightCurbeOffset;
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, stn_ofst, ref ptf);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.IntPoint(ptf, ref pt[1]);
                image.AddLine(null, di.color, 0, pt[0], pt[1]);

                // The label is placed a quarter of the signal-id text size beyond the curb and
                // raised by the same amount. It is drawn at half that size.
                stn_ofst.offset = link.Geometry.LinkExitRightCurbeOffset + (NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTextBasics.NET_IL_SIGID_BASE] / 4);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, stn_ofst, ref ptf);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.IntPoint(ptf, ref pt[2]);
                pt[2].y -= (int)(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTextBasics.NET_IL_SIGID_BASE] / 4);
                image.AddText(null, sty, di.color, pt[2], 0, SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(this.mVehicleId), (int)(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTextBasics.NET_IL_SIGID_BASE] / 2), 1, SynchroStudioCore.Common.SynchroColor.Transparent);
            }

        }

        /// <summary>
        /// Matches draw step for step, including the same early returns and elevation test. The
        /// difference is that the shape goes into the vehicle geometry cache through DrawDynamic,
        /// and the leader and label are painted straight onto a SimCanvas.
        /// </summary>
        public void drawDynamic(SimCanvas image, VehicleGeometryCache vehicleCache,
            SynchroStudioCore.Common.SupportClasses.ListNode sty,
            int interplt,
            SynchroStudioCore.Common.SupportClasses.SIM_PaintingPrinting prn,
            int z, bool bFlash)
        {
            int destId = 0;
            TDrawInfo di = new TDrawInfo();
            di.pts = new SynchroStudioCore.Common.SupportClasses.PointInfoF[4];
            int x = 0;
            int elevation = 0;
            TLink link = null;
            SynchroStudioCore.Common.SupportClasses.PointInfoF ptf = new SynchroStudioCore.Common.SupportClasses.PointInfoF();
            SynchroStudioCore.Common.SupportClasses.PointInfo[] pt = new SynchroStudioCore.Common.SupportClasses.PointInfo[4];
            int nWid = 0;
            SynchroStudio.Common.SupportClasses.StationInfoF stn_ofst = new SynchroStudio.Common.SupportClasses.StationInfoF();
            if (this.mCurNodeId == 0)
                return;
            if (interplt < 100 && this.mPrevNodeId == 0)
                return;
            if (this.mCurLaneId < 0)
                return;
            if (interplt < 100 && this.mPrevLaneId < 0)
                return;

            elevation = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].Geometry.LinkElevation;
            //set elevation to that of the transition to the higher node, as part of the veh is on that
            link = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId];
            x = System.Convert.ToInt32(Math.Round(this.mVehLinkDistance - this.mVehSpeed, System.MidpointRounding.ToEven));
            // This is the same partial-transition test as in draw, so the vehicle is matched to
            // the higher elevation.
            if ((x - this.mVehLength < 0) || ((this.mVehNodePathId >= 0) && ((x - this.mVehLength) < -link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.NodePathExitToLaneEntry)))
            {
                destId = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mCoreNode.GetAdjacentNodeId(this.mCurLinkId);
                elevation = Math.Max(elevation, NetManagerHelper.gNetManager.mNodes[destId].Geometry.NodeElevation);
                if (this.mVehNodePathId >= 0)
                {
                    nWid = link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.SourceApproachId;
                    elevation = Math.Max(elevation, NetManagerHelper.gNetManager.mNodes[destId].mNodeLinks[nWid].Geometry.LinkElevation);
                }
            }
            if (z != elevation)
                return;


            GetDrawInfo(interplt, prn, ref di);
            if (!di.bVisible)
                return;
            GraphicsConstants.gVehTypes.vehTypes[this.mVehicleType].vehShape.DrawDynamic(vehicleCache, ref di, bFlash);

            if (CommonInterfacesInit.MainView != null && CommonInterfacesInit.MainView is ISimMainView &&
                ((ISimMainView)CommonInterfacesInit.MainView).IsChild(eObType.otVeh, this.mVehicleId))
            {
                nWid = GraphicsConstants.gVehTypes.GetWidth(this.mVehicleType) / 4;
                stn_ofst.station = di.li.length / 2;
                stn_ofst.offset = nWid * 2;
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, stn_ofst, ref ptf);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.IntPoint(ptf, ref pt[0]);
                link = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId];
                stn_ofst.offset = link.Geometry.LinkExitRightCurbeOffset;
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, stn_ofst, ref ptf);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.IntPoint(ptf, ref pt[1]);
                image.Line(pt, 0, ColorExtensions.IntToColor(di.color));

                stn_ofst.offset = link.Geometry.LinkExitRightCurbeOffset + (NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTextBasics.NET_IL_SIGID_BASE] / 4);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, stn_ofst, ref ptf);
                SynchroStudio.Common.SupportClasses.LineCalcFloatUnitUnit.IntPoint(ptf, ref pt[2]);
                pt[2].y -= (int)(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTextBasics.NET_IL_SIGID_BASE] / 4);
                // The label is built as a DText from the passed style, then coloured with the
                // vehicle's draw colour before it is painted.
                SynchroStudio.Common.SupportClasses.DText drawingText = DText.Create2(null, SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(this.mVehicleId), (DTextStyle)sty,
                    pt[2], (int)(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)NetTextBasics.NET_IL_SIGID_BASE] / 2), 0, 1, SynchroStudioCore.Common.SynchroColor.Transparent);
                drawingText.SetColor(di.color);
                drawingText.Paint(image);
            }
        }

        /// <summary>
        /// Estimates when the vehicle enters and leaves a pedestrian crosswalk, returned as
        /// enter_time and exit_time, plus the lane it uses. It handles two settings: a vehicle
        /// still on the link (in_node false) and one already in the node. bRecieve picks the
        /// far-side calculation. Exit times get a margin that grows with their size, and enter
        /// times above 10 are moved earlier by a tenth.
        /// </summary>
        public void GetPassPedCrossingTimes(bool bRecieve, bool in_node, int veh_route_step, ref int enter_time, ref int exit_time, ref int lane_id)
        {
            int curveLength = 0;
            int nodePathId = 0;
            double dist = 0.0;
            TLink routeLink;
            double spd = 0.0;
            int linkId = 0;
            if (!in_node)
            {
                // Off the node, times start from the precomputed time to the stop bar for this
                // route step.
                enter_time = this.mTimeToStopBar[veh_route_step];
                if (!bRecieve)
                {
                    // The clearing time covers the vehicle length plus the crosswalk width at the
                    // step-1 turn speed, scaled by 10 and rounded half to even, with 10 added.
                    exit_time = enter_time + (int)System.Math.Round((double)((this.mVehLength + SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth) * 10) / this.mVehRouteTurnSpeed[1], System.MidpointRounding.ToEven) + 10;
                    lane_id = this.mCurLaneId;
                    // A positive lane change time counts the vehicle in the next higher lane.
                    if (this.mLaneChangeTime10 > 0)
                        lane_id += 1;
                }
                else
                {
                    // Each of the two calls overwrites lane_id and nodePathId. The second call's
                    // nodePathId selects the extended curve on the next step's lane. The curve
                    // distance adds the first lane's exit-to-curve-entry distance to that extended
                    // curve.
                    routeLink = (TLink)this.GetRouteLinkPosition(ref lane_id, ref dist, ref nodePathId, ref linkId, veh_route_step);
                    curveLength = routeLink.mLanes[lane_id].Geometry.LaneExitToCurveEntryNegativeDist;
                    routeLink = (TLink)this.GetRouteLinkPosition(ref lane_id, ref dist, ref nodePathId, ref linkId, veh_route_step + 1);
                    curveLength = curveLength + routeLink.mLanes[lane_id].GetExtendedCurveLength(nodePathId);
                    // Exit is computed before enter_time is changed, so both are measured from the
                    // stop-bar time. Enter is moved 5 earlier, but never before the stop-bar time.
                    exit_time = enter_time + MaxPassDistanceTime(this.mVehRouteTurnSpeed[veh_route_step], curveLength + this.mVehLength) + 10;
                    enter_time = enter_time + MaxPassDistanceTime(this.mVehRouteTurnSpeed[veh_route_step], curveLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth) - 5;
                    if (enter_time < this.mTimeToStopBar[veh_route_step])
                        enter_time = this.mTimeToStopBar[veh_route_step];
                }
            }
            else
            {
                // Inside the node, the original turn speed is used for the first step, and the
                // route step's turn speed for later steps.
                spd = this.mOrigTurnSpeed;
                if (veh_route_step > 1)
                    spd = this.mVehRouteTurnSpeed[veh_route_step];
                if (!bRecieve)
                {
                    // Enter stays -1 in this case. Exit is set only on a node path when distance
                    // remains, and lane_id keeps the caller's value when the vehicle is not on a
                    // node path.
                    enter_time = -1;
                    exit_time = -1;
                    if (this.mVehNodePathId >= 0)
                    {
                        curveLength = ((TLink)this.mVehRouteLinks[1]).mLanes[this.mCurLaneId].GetExtendedCurveLength(this.mVehNodePathId);
                        lane_id = ((TLink)this.mVehRouteLinks[1]).mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.SourceLaneId;
                        // This is the distance still to go before the rear clears the crosswalk. A
                        // value of zero or less means it has already cleared, and the result stays
                        // -1.
                        dist = -(curveLength - SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth) - (this.mVehLinkDistance - this.mVehLength);
                        if (dist <= 0)
                            exit_time = -1;
                        else
                            exit_time = MaxPassDistanceTime(spd, dist) + 10;
                    }
                }
                else
                {
                    // Exit uses the distance until the rear reaches link distance 0. Enter uses
                    // the distance to the point one crosswalk width before that, pushed back by
                    // the node path exit when on a path.
                    dist = this.mVehLength - this.mVehLinkDistance;
                    exit_time = MaxPassDistanceTime(spd, dist) + 10;
                    dist = -SynchroDesktopSession.ProjectModel.ProjectParameters.gCrosswalkStandardWidth - this.mVehLinkDistance;
                    if (this.mVehNodePathId >= 0)
                        dist -= ((TLink)this.mVehRouteLinks[1]).mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.NodePathExitToLaneEntry;
                    enter_time = MaxPassDistanceTime(spd, dist) - 5;
                    if (enter_time < 0)
                        // -5 here is so the vehicle doesn't "pop into" ped island ped..
                        enter_time = 0;
                    lane_id = this.mCurLaneId;
                }
            }
            // Margins grow with the time, and integer division truncates. Above 80 the time is
            // doubled; 61 to 80 is multiplied by 1.5 (70 becomes 105); 31 to 60 by 4/3 (40 becomes
            // 53); 11 to 30 by 11/10 (20 becomes 22). Values of -1 and other values up to 10 are
            // unchanged.
            if (exit_time > 10)
            {
                if (exit_time > 80)
                {
                    exit_time = exit_time << 1;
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
            if (enter_time > 10)
            {
                // For example, an enter time of 50 becomes 45.
                enter_time = enter_time * 9 / 10;
            }
        }

        /// <summary>
        /// Finds the first vehicle ahead of SourceLinkDist on LookLink that blocks the source
        /// vehicle in its own lane or its target lane, and returns it in the FLTRDIST slot. The
        /// slot is null if none is found. The left and right slots are only cleared. The slot
        /// doubles as the cursor while the link's sorted list is walked through mNextVeh.
        /// </summary>
        public void GetVehInFront(ref TVehicle[] vehs, object LookLink, int SourceVehId, int SourceVehLaneId, int TargetLaneId,
            double SourceLinkDist, double SourceVehNewSpeed, bool InDirectionRTI, bool OnRTI)
        {
            TLink TargetLink = (TLink)LookLink;
            vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = null;
            vehs[(int)NeighborVehEnum.NV_INDEX_LEFT] = null;
            vehs[(int)NeighborVehEnum.NV_INDEX_RIGHT] = null;
            if (TargetLink != null)
            {
                vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = TargetLink.FirstSortedVeh();
                while (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] != null)
                {
                    // The first pass skips vehicles at or behind SourceLinkDist and the source
                    // vehicle itself. When OnRTI is set, it also skips vehicles that are not on
                    // the RT island.
                    if (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehLinkDistance > SourceLinkDist &&
                        vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehicleId != SourceVehId &&
                        (!OnRTI || vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].VehOnRTI(vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehLinkDistance)))
                    {
                        break;
                    }
                    else
                    {
                        vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mNextVeh;
                    }
                }

                if (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] != null)
                {
                    do
                    {
                        // A vehicle beyond 134217727.0 ends the scan and remains in the slot.
                        if (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehLinkDistance > 134217727.0)
                        {
                            break;
                        }
                        else
                        {
                            bool ok_veh = false;

                            // In the second pass, ok_veh true means the candidate is skipped and
                            // the scan moves on. This covers the source vehicle and any vehicle in
                            // neither the source lane nor the target lane. A break accepts the
                            // current candidate.
                            if (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehicleId == SourceVehId || (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mCurLaneId != SourceVehLaneId && vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mCurLaneId != TargetLaneId))
                            {
                                ok_veh = true;
                            }

                            // Rule out a LaneChanging veh headed to same lane; they move faster then this one, but exclusion if we;re in middle
                            // lane target but arn't quite there yet...

                            var thisOffset = vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mCurLaneId + vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehLaneOffset - SourceVehLaneId;
                            // While changing lanes, a candidate squarely in the source lane is
                            // skipped. So is one drifting toward a higher target. A candidate
                            // already partly moved upward is accepted when the target is lower.
                            if (ok_veh == false && SourceVehLaneId != TargetLaneId && vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mCurLaneId == SourceVehLaneId && Math.Abs(thisOffset) < 1.0)
                            {
                                if (thisOffset == 0.0)
                                    ok_veh = true;
                                else if (SourceVehLaneId < TargetLaneId && thisOffset > 0.0)
                                    ok_veh = true;
                                else if (SourceVehLaneId >= TargetLaneId && thisOffset > 0.0)
                                    break;
                            }

                            // While changing lanes, a candidate in the target lane is accepted
                            // when it sits exactly one lane from the source, for example at target
                            // 3 from source 2. Candidates further beyond, or on the near side, are
                            // skipped.
                            if (ok_veh == false && SourceVehLaneId != TargetLaneId && vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mCurLaneId == TargetLaneId)
                            {
                                // When the source reaches the target and the move is toward the RT
                                // island, the candidate is accepted only if it is itself on the
                                // island.
                                if ((((SourceVehLaneId > TargetLaneId) && ((SourceVehLaneId - Math.Abs(thisOffset)) == TargetLaneId)) || ((SourceVehLaneId < TargetLaneId) && ((SourceVehLaneId + Math.Abs(thisOffset)) == TargetLaneId))) &&
                                     (InDirectionRTI))
                                {
                                    // R/T stuff rarely happens in normal traffic, all about R/T .nodepath lane change vehs here
                                    ok_veh = vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].VehOnRTI(vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mVehLinkDistance);
                                    if (ok_veh)
                                        break;
                                }
                                else if (Math.Abs(thisOffset) == 1.0)
                                {
                                    break;
                                }
                                else if (SourceVehLaneId < TargetLaneId && thisOffset > 1.0)
                                {
                                    ok_veh = true;
                                }
                                else if (SourceVehLaneId >= TargetLaneId && thisOffset < 0.0)
                                {
                                    ok_veh = true;
                                }
                            }

                            // With no lane change, only a candidate centred in the same lane, at
                            // offset exactly 0, is accepted. Candidates partway through a lane
                            // change are passed over.
                            if (ok_veh == false && SourceVehLaneId == TargetLaneId &&
                                vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mCurLaneId == TargetLaneId && Math.Abs(thisOffset) < 1.0)
                            {
                                if (thisOffset == 0.0)
                                    break;
                            }

                            vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] = vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST].mNextVeh;
                        }

                    } while (vehs[(int)NeighborVehEnum.NV_INDEX_FLTRDIST] != null);
                }
            }
        }

        /// <summary>
        /// Fills a TVehStat snapshot of the vehicle. It includes the route directions for steps 1
        /// to MAX_VEH_ROUTE_STEP, the four approval flags, acceleration, the distance left to the
        /// stopping point, and the current and destination lanes.
        /// </summary>
        public void GetVehStat(ref TVehStat vs)
        {
            DirectionEnum r;
            int n;
            TLink link;
            TLink adjlink;
            int link_map_id;
            int l;
            vs.vehType = this.mVehicleType;
            // The driver type is reported one higher than the stored value.
            vs.driverType = this.mDriverType + 1;
            vs.payment = this.mPayment;
            vs.node = this.mCurNodeId;
            vs.upNode = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mCoreNode.GetAdjacentNodeId(this.mCurLinkId);
            for (l = 1; l <= CommonConstants.MAX_VEH_ROUTE_STEP; l++)
            {
                vs.turns_array[l] = this.mVehRouteDirections[l];
            }

            vs.mVehSpeed = this.mVehSpeed;
            vs.bApproved[0] = (this.mVehFlags & eVehFlags.VF_APPROVED_0) == eVehFlags.VF_APPROVED_0;
            vs.bApproved[1] = (this.mVehFlags & eVehFlags.VF_APPROVED_1) == eVehFlags.VF_APPROVED_1;
            vs.bApproved[2] = (this.mVehFlags & eVehFlags.VF_APPROVED_2) == eVehFlags.VF_APPROVED_2;
            vs.bApproved[3] = (this.mVehFlags & eVehFlags.VF_APPROVED_3) == eVehFlags.VF_APPROVED_3;
            vs.mVehFlags = this.mVehFlags;
            if (this.mPrevNodeId != 0)
                vs.mVehAccel = (this.mVehSpeed - this.mPrevVehSpeed) / SynchroStudioCore.Common.Constants.CommonConstants.DECSECONDS_PER_SLICE;
            else
                vs.mVehAccel = 0;

            // get dist first then recalculate lane....
            link = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId];
            if (link != null)
            {
                r = link.mLinkApproach.FindRightestDirection();
                // For a rightmost turn with a built outgoing RT island, the distance runs to the
                // curve entry and then along the island curve. It stops at the island lane's stop
                // point, less the absolute exit-to-lane-entry distance.
                if (link.Geometry.BuiltOutgoingRTIsland && this.mVehRouteDirections[1] == r) // stop turn on outgoing rt island stuff
                {
                    link_map_id = link.Geometry.RTIDestNodeId;
                    n = link.Geometry.RTIDestApproachId;
                    adjlink = NetManagerHelper.gNetManager.mNodes[link_map_id].mNodeLinks[n];
                    vs.dist = link.DistanceToPathCurveEntry(this.mVehLinkDistance, this.mCurLaneId, true) + adjlink.Geometry.RTICurveLength -
                        Math.Abs(adjlink.Geometry.RTINodePathExitToLaneEntry) + adjlink.Geometry.RTIRTLaneStopFromLaneEntry;
                }
                else if ((this.mVehNodePathId >= 0) && (link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId] as TNodeRTPathCurve != null) &&
                    (this.mVehLinkDistance < link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.RTLaneStopFromLaneEntry))
                {
                    // On an RT node path before its stop point, a negative link distance is added
                    // to the stop distance as a positive amount. Otherwise the link distance is
                    // subtracted from the stop distance.
                    if (this.mVehLinkDistance < 0)
                        vs.dist = Math.Abs(this.mVehLinkDistance) + link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.RTLaneStopFromLaneEntry;
                    else
                        vs.dist = link.mLanes[this.mCurLaneId].mLaneEntryNodePaths[this.mVehNodePathId].Geometry.RTLaneStopFromLaneEntry - this.mVehLinkDistance;
                }
                else
                {
                    // In the ordinary case, the distance is the input link length minus the link
                    // distance and the lane's exit-to-curve-entry distance.
                    vs.dist = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].Geometry.InputLinkLength - this.mVehLinkDistance -
                        NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].mLanes[this.mCurLaneId].Geometry.LaneExitToCurveEntryNegativeDist;
                }
            }
            else
            {
                vs.dist = NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].Geometry.InputLinkLength - this.mVehLinkDistance -
                    NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].mLanes[this.mCurLaneId].Geometry.LaneExitToCurveEntryNegativeDist;
            }
            // The distance is divided by 10 and rounded half to even. So 1234 gives 123, and 1235
            // gives 124.
            vs.dist = System.Math.Round((vs.dist / 10), System.MidpointRounding.ToEven);
            vs.lane = this.mCurLaneId;
            vs.mDestLane = this.mCurLaneId;
            // With a positive lane offset, a negative lane change time reports the vehicle one
            // lane up. Otherwise the destination lane is reported one lane up. For example, lane 2
            // with offset 0.4 and a positive lane change time gives lane 2 and destination lane 3.
            if (this.mVehLaneOffset > 0)
            {
                if (this.mLaneChangeTime10 < 0)
                {
                    ++vs.lane;
                }
                else
                {
                    ++vs.mDestLane;
                }
            }
        }

        /// <summary>
        /// Removes the vehicle using the current node, link and lane ids. Call it before those ids
        /// change, or the lookup targets a different link list than the one AddToLink used.
        /// </summary>
        public void RemoveFromLink()
        {
            NetManagerHelper.gNetManager.mNodes[this.mCurNodeId].mNodeLinks[this.mCurLinkId].RemoveVehicle(this.mCurLaneId, this);
        }
    }
}
