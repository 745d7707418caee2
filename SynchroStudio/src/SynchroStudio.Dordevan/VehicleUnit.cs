/*
 * Works out, for each route step and exit lane, how far before the stop bar a vehicle must change
 * lanes and how far it should start positioning. It also steps a lane change that is under way,
 * moves the vehicle onto the next link of its route, and checks the target lane for a gap ahead
 * and behind. UpdateRouteChangeLaneDistances drives the distance work, walking the route backward
 * from its last step. For each step it zeroes, seeds with CalcChangeLaneDistances, carries needs
 * back from the next step through UpdateChangeLaneDistancesUsingNextStep, zeroes the best lane and
 * finally calls adjustLaneAllowDistances. These methods share the mRouteChangeLaneDistances table,
 * indexed by [route_step, lane]; a step must be finished before the step before it reads it.
 */
using System;
using System.Linq;
using CommonConstants;
using AdditionalClasses;
using System.Windows;
using System.Windows.Controls;

namespace VehicleUnit {
    public partial class TVehicle {
        /// <summary>
        /// Reshapes the distances already stored for one route step. Lanes farther from the lanes
        /// the route can use without changing get larger mandatory distances. Distances near left
        /// or right storage lanes are then pulled in to fit the storage length. It must run after
        /// CalcChangeLaneDistances and the next-step propagation, because it compares against and
        /// adds to the values they left in the table.
        /// </summary>
        private void adjustLaneAllowDistances(int route_step) {
            bool space_a;
            bool space_b;
            int new_start;
            int i;
            int adj;
            int min_right_lane;

            LinkUnit.TLink link = (LinkUnit.TLink)this.mVehRouteLinks[route_step];
            if (link == null) {
                return;
            }

            // Lowest-index lane that needs no lane change for this step; it stays 0 if no lane
            // qualifies.
            int max_allow_left_lane = 0;
            for (i = 0; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                if (this.RouteLaneNeedsNoLaneChange(route_step, i)) {
                    max_allow_left_lane = i;
                    break;
                }
            }
            // Highest-index lane at or beyond max_allow_left_lane that needs no lane change.
            // Together with max_allow_left_lane it brackets the usable lanes.
            min_right_lane = 0;
            for (i = max_allow_left_lane; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                if (this.RouteLaneNeedsNoLaneChange(route_step, i)) {
                    min_right_lane = i;
                }
            }

            //  First push it back in the correct direction. 
            adj = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(GrapHelpUnit.SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST_2), VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].mandFactor, 10);
            this.mMand2Dist = adj;
            new_start = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(GrapHelpUnit.SIM_ChangeLaneDistanceType.CHANGE_LANE_TRY_DIST_2), VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].PositFactor, 10);
            this.mPos2Dist = new_start;
            // Walks outward toward lane 0, starting two lanes left of the usable block. A lane
            // whose mandatory distance is not above its right neighbour's is raised to that
            // neighbour's distance plus adj. For example, with adj 50, a neighbour at 100 and this
            // lane at 80, the lane becomes 150, so each lane farther out must start changing
            // sooner.
            for (i = max_allow_left_lane - 2; i >= 0; i--) {
                if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist <= this.mRouteChangeLaneDistances[route_step, i + 1].mStopBarMandatoryDist) {
                    this.AssignRouteLaneChangeLaneDistances(route_step, i, this.mRouteChangeLaneDistances[route_step, i + 1].mStopBarMandatoryDist + adj, new_start);
                }
            }
            // Same rule toward the highest lane index, starting two lanes right of the usable
            // block and comparing each lane with its left neighbour.
            for (i = min_right_lane + 2; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist <= this.mRouteChangeLaneDistances[route_step, i - 1].mStopBarMandatoryDist) {
                    this.AssignRouteLaneChangeLaneDistances(route_step, i, this.mRouteChangeLaneDistances[route_step, i - 1].mStopBarMandatoryDist + adj, new_start);
                }
            }

            space_a = false;
            space_b = false;
            //  The value will be out of range if there isn't that lane type at the step.
            if (link.mLeftStorageLanesNum > 0) {
                // space_a becomes true when any left storage lane, index 0 up to
                // mLeftStorageLanesNum - 1, is usable without a lane change for this step.
                for (i = 0; i <= link.mLeftStorageLanesNum - 1; i++) {
                    if (this.RouteLaneNeedsNoLaneChange(route_step, i)) {
                        space_a = true;
                    }
                }
                if (space_a) {
                    // Index mLeftStorageLanesNum is the first lane after the left storage lanes;
                    // the storage adjustment only runs when that lane still has a mandatory
                    // distance.
                    if (this.mRouteChangeLaneDistances[route_step, link.mLeftStorageLanesNum].mStopBarMandatoryDist > 0) {
                        //  Move change lane distances closer if needed 
                        for (i = link.mLeftStorageLanesNum; i >= 0; i--) {
                            // Caps the storage lanes and the lane next to them at lane 0's storage
                            // length minus its taper, but never below gMinLaneChangeDist. With
                            // storage 60 and taper 20, any distance above 40 becomes
                            // max(gMinLaneChangeDist, 40).
                            if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist > Math.Max(0, link.mLanes[0].mLaneStorageLength - link.mLanes[0].mTaper)) {
                                this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist = Math.Max(CommonConstantsUnit.gMinLaneChangeDist, link.mLanes[0].mLaneStorageLength - link.mLanes[0].mTaper);
                            }
                        }
                        //  Storage Lane Is About As Close As It Can Get
                        if (this.mRouteChangeLaneDistances[route_step, link.mLeftStorageLanesNum].mStopBarMandatoryDist > link.mLanes[0].mLaneStorageLength) {
                            //  Move regular lane change distances back
                            new_start = this.mRouteChangeLaneDistances[route_step, link.mLeftStorageLanesNum].mStopBarMandatoryDist - link.mLanes[0].mLaneStorageLength;
                            // When the adjacent lane still needs more than the storage length, the
                            // excess is taken off all three distances of that lane and every lane
                            // to its right whose mandatory distance exceeds the excess. With a
                            // distance of 70 and storage 50, the excess is 20 and a lane at 120
                            // drops to 100.
                            for (i = link.mLeftStorageLanesNum; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                                if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist > new_start) {
                                    this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist -= new_start;
                                    this.mRouteChangeLaneDistances[route_step, i].mPositMandDist -= new_start;
                                    this.mRouteChangeLaneDistances[route_step, i].mPositioningDist -= new_start;
                                }
                            }
                        }
                    }
                }
            }
            if (link.mRightStorageLanesNum > 0) {
                // Right storage lanes are the highest indexes. With 5 exit lanes and 2 right
                // storage lanes, the loop checks lanes 4 and 3.
                for (i = link.mLinkLanesNumberAtExit - 1; i >= link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum; i--) {
                    if (this.RouteLaneNeedsNoLaneChange(route_step, i)) {
                        space_b = true;
                    }
                }
                if (space_b) {
                    // Index mLinkLanesNumberAtExit - 1 - mRightStorageLanesNum is the regular lane
                    // just inside the right storage lanes; with 5 lanes and 2 storage lanes that
                    // is lane 2.
                    if (this.mRouteChangeLaneDistances[route_step, link.mLinkLanesNumberAtExit - 1 - link.mRightStorageLanesNum].mStopBarMandatoryDist > 0) {
                        for (i = link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                            // The cap uses the storage length and taper of the outermost right
                            // lane, mirroring the left side's use of lane 0.
                            if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist > Math.Max(0, link.mLanes[link.mLinkLanesNumberAtExit - 1].mLaneStorageLength - link.mLanes[link.mLinkLanesNumberAtExit - 1].mTaper)) {
                                this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist = Math.Max(CommonConstantsUnit.gMinLaneChangeDist, link.mLanes[link.mLinkLanesNumberAtExit - 1].mLaneStorageLength - link.mLanes[link.mLinkLanesNumberAtExit - 1].mTaper);
                            }
                        }
                        // Here the adjacent lane's distance is compared with the storage length of
                        // the innermost right storage lane, index mLinkLanesNumberAtExit -
                        // mRightStorageLanesNum.
                        if (this.mRouteChangeLaneDistances[route_step, link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1].mStopBarMandatoryDist > link.mLanes[link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum].mLaneStorageLength) {
                            new_start = this.mRouteChangeLaneDistances[route_step, link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1].mStopBarMandatoryDist - link.mLanes[link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum].mLaneStorageLength;
                            // The excess is taken off this lane and every lower-index lane whose
                            // mandatory distance exceeds it, moving toward lane 0.
                            for (i = link.mLinkLanesNumberAtExit - link.mRightStorageLanesNum - 1; i >= 0; i--) {
                                if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist > new_start) {
                                    this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist -= new_start;
                                    this.mRouteChangeLaneDistances[route_step, i].mPositMandDist -= new_start;
                                    this.mRouteChangeLaneDistances[route_step, i].mPositioningDist -= new_start;
                                }
                            }
                        }
                    }
                }
            }
        }//  adjustLaneAllowDistances
        /// <summary>
        /// Writes one table entry from a mandatory distance and a positioning span. With mand 100
        /// and post 90 it stores mandatory 100, PositMand 100 + 90 / 3 = 130 and positioning 190.
        /// Integer division drops the remainder of post / 3. For non-negative post the three values
        /// never decrease in that order.
        /// </summary>
        private void AssignRouteLaneChangeLaneDistances(int route_step, int ln, int mand, int post) {
            this.mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist = mand;
            this.mRouteChangeLaneDistances[route_step, ln].mPositMandDist = post / 3 + mand;
            this.mRouteChangeLaneDistances[route_step, ln].mPositioningDist = mand + post;
        }
        private void CalcChangeLaneDistances(int route_step) {
            //  Calculate the positioning and change lane distance for a route step 
            int mand_dist, new_start;
            int i;

            LinkUnit.TLink link = (LinkUnit.TLink)this.mVehRouteLinks[route_step];
            if (link == null) {
                return;
            }

            GrapHelpUnit.DirectionEnum direct = this.mVehRouteDirections[route_step];
            // A direction byte above 6 marks a step with no usable turn;
            // UpdateRouteChangeLaneDistances uses the same test to find the end of the route.
            if ((byte)direct > 6) {
                return;
            }

            // Only exit lanes whose direction set lacks this step's direction get distances. Lanes
            // that already serve the direction keep what is in the table, which is zero after
            // ZeroChangeLaneDistances. mMandDist and mPosDist end up holding the scaled base
            // values.
            for (i = 0; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                if (!link.mLanes[i].mLaneDirectionsSet.Contains(direct)) {
                    mand_dist = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(GrapHelpUnit.SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST), VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].mandFactor, 10);
                    this.mMandDist = mand_dist;
                    new_start = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(GrapHelpUnit.SIM_ChangeLaneDistanceType.CHANGE_LANE_TRY_DIST), VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].PositFactor, 10);
                    this.mPosDist = new_start;
                    this.AssignRouteLaneChangeLaneDistances(route_step, i, mand_dist, new_start);
                }
            }
        }

        /// <summary>
        /// Advances a lane change by one call. The sign of mLaneChangeTime10 gives the direction:
        /// positive moves toward the next higher lane id, negative toward the next lower. A value
        /// of zero means no change is under way yet. mNewLaneOffset is the fraction of the way
        /// toward the higher-index lane.
        /// </summary>
        private void MakeLaneChange() {
            this.mOptionalLaneChangeTimer -= 1;
            // StartLaneChange is relied on to set mLaneChangeTime10; if it leaves it at zero,
            // neither branch below runs on this call.
            if (this.mLaneChangeTime10 == 0) {
                StartLaneChange();
            }
            if (this.mLaneChangeTime10 > 0) {
                // The offset follows the timer measured against gMinLaneChangeTime, with a floor
                // of 0.05 so the vehicle visibly leaves its lane on the first step.
                this.mNewLaneOffset = Math.Max(0.05, this.mLaneChangeTime10 / CommonConstantsUnit.gMinLaneChangeTime);
                if (this.mNewLaneOffset >= 1) {
                    this.mNewLaneId++;
                    this.mNewLaneOffset = 0;
                    this.mLaneChangeTime10 = 0;
                    // Once the offset reaches 1 the vehicle belongs to the higher lane. The offset
                    // and timer are reset, and the flag bits in the mask are cleared so the change
                    // counts as finished.
                    this.mNewVehFlags &= ~((eVehFlags)129027);
                }
                else if (this.mNewVehSpeed >= CommonConstantsUnit.gMinSpeedForLaneChange) {
                    // At or above gMinSpeedForLaneChange the timer moves one unit per call. Slower
                    // vehicles take the branch below and move by speed over that minimum, so at
                    // half the minimum speed the change takes twice as many calls.
                    this.mLaneChangeTime10 += 1;
                } else {
                    this.mLaneChangeTime10 += this.mNewVehSpeed / CommonConstantsUnit.gMinSpeedForLaneChange;
                }
            }
            // Moving toward the lower lane works in reverse: the lane id is switched first, and
            // the offset then falls from just under 1 to 0.
            if (this.mLaneChangeTime10 < 0) {
                // The lane id is decremented only while the committed offset is still zero, which
                // is the state at the start of the move.
                if (this.mVehLaneOffset == 0) {
                    this.mNewLaneId -= 1;
                }
                // The timer is negative here, so the offset is 1 minus the elapsed share of
                // gMinLaneChangeTime, held at 0.99 or below so it never reads as a full lane.
                this.mNewLaneOffset = 1 + this.mLaneChangeTime10 / CommonConstantsUnit.gMinLaneChangeTime;
                if (this.mNewLaneOffset >= 0.99) {
                    this.mNewLaneOffset = 0.99;
                }
                // Reaching offset 0 ends the change: the timer is reset and the same flag bits are
                // cleared as in the upward case.
                if (this.mNewLaneOffset <= 0) {
                    this.mNewLaneOffset = 0.00;
                    this.mLaneChangeTime10 = 0;
                    this.mNewVehFlags &= ~((eVehFlags)129027);
                    return;
                }
                // A stopped vehicle is given mMaxVehSpeed as its new speed, which also makes the
                // timer below advance by a full unit.
                if (this.mNewVehSpeed == 0 ) {
                    this.mNewVehSpeed = this.mMaxVehSpeed;
                }
                if (this.mNewVehSpeed >= CommonConstantsUnit.gMinSpeedForLaneChange) {
                    this.mLaneChangeTime10 -= 1;
                } else {
                    this.mLaneChangeTime10 -= this.mNewVehSpeed / CommonConstantsUnit.gMinSpeedForLaneChange;
                }
            }
        }

        //  MakeLaneChange
        private void MoveToNewLink() {
            // Moves the vehicle from route step 1 onto the link of step 2. It records where it
            // came from, shifts the crossing approval flags one step closer and resets any lane
            // change. A terminating direction at step 1 clears mNewNodeId and changes nothing
            // else.
            if ((byte)this.mVehRouteDirections[1] > 6) {
                this.mNewNodeId = 0;
                return;
            }
            int dist_to_zero_on_new_link;
            LinkUnit.TLink link;
            eVehFlags tmp_veh_flags;
            double l_Dist;

            int new_lane_id = 0;

            // The link being left is kept in mPrevLink; IsSpace later searches it for a following
            // vehicle.
            link = (LinkUnit.TLink)this.mVehRouteLinks[1];
            this.mPrevLink = link;
            l_Dist = link.mInputLinkLength;
            dist_to_zero_on_new_link = link.mLanes[this.mCurLaneId].mLaneExitToCurveEntryNegativeDist;
            // GetRouteLinkPosition is asked for step 2 and fills the new lane, link distance and
            // node path through its ref arguments. It can return null, which is checked before
            // each use below.
            link = (LinkUnit.TLink)this.GetRouteLinkPosition(ref this.mNewLaneId, ref this.mNewLinkDistance, ref this.mNewNodePathId, ref new_lane_id, 2, true, 0);
            this.mDistToZero = new_lane_id - (l_Dist - dist_to_zero_on_new_link);
            this.mLastNodeId = this.mCurNodeId;
            if (link != null) this.mLastApproachId = link.mLinkApproachId;
            this.mLastDir = this.mVehRouteDirections[1];
            this.mLastLaneId = this.mCurLaneId;
            // The range of destination lanes reachable from the lane just left, for the direction
            // taken, is recorded before the flags are reset.
            this.mLastMinDestLaneId = ((LinkUnit.TLink)this.mPrevLink).mLanes[this.mCurLaneId].mMinDestLaneId[(int)(byte)this.mLastDir];
            this.mLastMaxDestLaneId =((LinkUnit.TLink)this.mPrevLink).mLanes[this.mCurLaneId].mMaxDestLaneId[(int)(byte)this.mLastDir];
            //  Only 1st step turn speed can ever be 0
            this.mOrigTurnSpeed = this.mVehRouteTurnSpeed[1];
            // The old flags are saved first so the shift below reads the old approvals after the
            // mask is cleared from mNewVehFlags.
            tmp_veh_flags = this.mNewVehFlags;
            this.mNewVehFlags &= ~((eVehFlags)131071);
            // Approval for the crossing one step ahead becomes approval for the current crossing,
            // but only when step 1 passes the check InDirectionToRTI makes.
            if (((tmp_veh_flags & eVehFlags.VF_APPROVED_1) == eVehFlags.VF_APPROVED_1) && this.InDirectionToRTI(1)) {
                this.mNewVehFlags |= eVehFlags.VF_APPROVED_0;
            }
            // The full approval for step 2 moves to step 1. Step 3's full or conditional approval
            // moves down only when step 2 was fully approved.
            if ((tmp_veh_flags & eVehFlags.VF_APPROVED_2) == eVehFlags.VF_APPROVED_2) { //  Approved for next crossing!
                this.mNewVehFlags |= eVehFlags.VF_APPROVED_1;
                if ((tmp_veh_flags & eVehFlags.VF_APPROVED_3) == eVehFlags.VF_APPROVED_3) {
                    this.mNewVehFlags |= eVehFlags.VF_APPROVED_2;
                } else if ((tmp_veh_flags & eVehFlags.VF_COND_APPROVED_3) == eVehFlags.VF_COND_APPROVED_3) {
                    this.mNewVehFlags |= eVehFlags.VF_COND_APPROVED_2;
                }
            }
            else if ((tmp_veh_flags & eVehFlags.VF_COND_APPROVED_2) == eVehFlags.VF_COND_APPROVED_2) {
                // A conditional approval for step 2 moves to step 1 when there was no full
                // approval for step 2.
                this.mNewVehFlags |= eVehFlags.VF_COND_APPROVED_1;
            }
            if (link != null) {
                this.mNewLinkId = link.mLinkApproachId;
                this.mNewNodeId = link.mLinkNodeId;
            } else {
                this.mNewNodeId = 0;
            }
            // Resetting the offset and timer drops any lane change still under way when the
            // vehicle crosses onto the new link.
            this.mNewLaneOffset = 0;
            this.mLaneChangeTime10 = 0;
        }

        //  MoveToNewLink
        private void UpdateChangeLaneDistancesUsingNextStep(int route_step, int lane_id) {
            // Carries the next step's lane change needs back into one lane of this step. Only
            // destination lanes reachable from lane_id in this step's direction are considered.
            // The smallest need among them is kept, so the vehicle can aim for the easiest
            // destination lane. A step at MAX_VEH_ROUTE_STEP has no next step and returns at once.
            var adjusted_pos_dist = 0;
            var adjusted_posit_mand_dist = 0;
            var adjusted_mand_dist = 0;
            int i;
            int min_lane_id;
            int max_lane_id;
            int local_mDistToMove;
            int local_MandDistToMove;
            int local_PositMandDistToMove;
            int local_PositioningDistToMove;

            if (route_step >= CommonConstantsUnit.MAX_VEH_ROUTE_STEP)  {
                return;
            }

            LinkUnit.TLink link = (LinkUnit.TLink)this.mVehRouteLinks[route_step];
            if (link == null) {
                return;
            }

            GrapHelpUnit.DirectionEnum direct = this.mVehRouteDirections[route_step];
            if ((byte)direct > 6) {
                return;
            }

            // These are the destination lanes on the next link that lane_id can reach when turning
            // in this step's direction.
            min_lane_id = link.mLanes[lane_id].mMinDestLaneId[(int)(byte)direct];
            max_lane_id = link.mLanes[lane_id].mMaxDestLaneId[(int)(byte)direct];
            LinkUnit.TLink next_link = (LinkUnit.TLink)this.mVehRouteLinks[route_step + 1];
            if (next_link == null) {
                return;
            }

            adjusted_pos_dist = 0;
            adjusted_posit_mand_dist = 0;
            adjusted_mand_dist = 0;
            for (i = min_lane_id; i <= max_lane_id; i++) {
                // The next step's distances are measured back from its own stop bar, so its link
                // length is subtracted to find what is still needed on this link. Rounding is to
                // even.
                local_mDistToMove = (int)Math.Round(next_link.mInputLinkLength, MidpointRounding.ToEven);
                // A link shorter than twice gMinLaneChangeDistAllow is treated as length 0, so the
                // next step's full distances carry back unchanged.
                if (local_mDistToMove < CommonConstantsUnit.gMinLaneChangeDistAllow * 2) {
                    local_mDistToMove = 0;
                }
                // Each leftover distance is floored at zero. With a next link of 300 and a
                // mandatory distance of 450 there, 150 remains for this step.
                local_MandDistToMove = Math.Max(this.mRouteChangeLaneDistances[route_step + 1, i].mStopBarMandatoryDist - local_mDistToMove, 0);
                local_PositMandDistToMove = Math.Max(this.mRouteChangeLaneDistances[route_step + 1, i].mPositMandDist - local_mDistToMove, 0);
                local_PositioningDistToMove = Math.Max(this.mRouteChangeLaneDistances[route_step + 1, i].mPositioningDist - local_mDistToMove, 0);
                // When a mandatory need remains, PositMand is kept at least one
                // gMinLaneChangeDistAllow beyond it and positioning at least two. With 150 left
                // and an allowance of 20, they become at least 170 and 190.
                if (local_MandDistToMove > 0) {
                    local_PositMandDistToMove = Math.Max(local_PositMandDistToMove, local_MandDistToMove + CommonConstantsUnit.gMinLaneChangeDistAllow);
                    local_PositioningDistToMove = Math.Max(local_PositioningDistToMove, local_MandDistToMove + 2 * CommonConstantsUnit.gMinLaneChangeDistAllow);
                }
                // The first destination lane seeds the running minimums; each later lane can only
                // lower them.
                if (i == min_lane_id) {
                    adjusted_mand_dist = local_MandDistToMove;
                    adjusted_pos_dist = local_PositioningDistToMove;
                    adjusted_posit_mand_dist = local_PositMandDistToMove;
                } else {
                    adjusted_mand_dist = Math.Min(local_MandDistToMove, adjusted_mand_dist);
                    adjusted_pos_dist = Math.Min(local_PositioningDistToMove, adjusted_pos_dist);
                    adjusted_posit_mand_dist = Math.Min(local_PositMandDistToMove, adjusted_posit_mand_dist);
                }
            }
            // The table entry only grows, so distances from CalcChangeLaneDistances are never
            // reduced here.
            this.mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist = Math.Max(this.mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist, adjusted_mand_dist);
            this.mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist = Math.Max(this.mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist, adjusted_pos_dist);
            this.mRouteChangeLaneDistances[route_step, lane_id].mPositMandDist = Math.Max(this.mRouteChangeLaneDistances[route_step, lane_id].mPositMandDist, adjusted_posit_mand_dist);
        }

        /// <summary>
        /// Rebuilds the whole mRouteChangeLaneDistances table for the route. It runs from the last
        /// step back to step 1, so each step's next-step values are already final before they are
        /// carried back.
        /// </summary>
        private void UpdateRouteChangeLaneDistances() {
            int i;
            int path_steps = 0;
            int min_lane_id, max_lane_id;
            int route_step;
            //  Step 1: Calculate the steps for the route.
            for (route_step = 1; route_step <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP; route_step++) {
                // The count stops at the first empty link. A step with a terminating direction is
                // still counted and ends the count.
                if ((LinkUnit.TLink)this.mVehRouteLinks[route_step] == null) {
                    break;
                }

                // path_steps is the last counted step, including a terminating one.
                path_steps = route_step;
                if ((byte)this.mVehRouteDirections[route_step] > 6) {
                    break;
                }
            }
            //  Step 2: Calculate change lane distance for each step 
            for (route_step = path_steps; route_step >= 1; route_step += -1) {
                GrapHelpUnit.DirectionEnum direct = this.mVehRouteDirections[route_step];
                // Every counted step is zeroed first. A terminating step gets nothing more and is
                // left all zeros.
                this.ZeroChangeLaneDistances(route_step);
                if ((byte)direct <= 6) {
                    // Seeds base distances for lanes that do not serve the step's direction before
                    // any propagation.
                    this.CalcChangeLaneDistances(route_step);
                    if (route_step < CommonConstantsUnit.MAX_VEH_ROUTE_STEP) {
                        // The lane range comes from helper methods; propagation only runs when the
                        // range holds more than one lane.
                        min_lane_id = this.MinMandatoryDistanceMinLaneId(route_step);
                        max_lane_id = this.MinMandatoryDistanceMaxLaneId(route_step);
                        if (min_lane_id < max_lane_id) {
                            for (i = min_lane_id; i <= max_lane_id; i++) {
                                this.UpdateChangeLaneDistancesUsingNextStep(route_step, i);
                            }
                        }
                        // Zeroing the best lane in the range leaves at least one lane in it that
                        // needs no change for this step.
                        this.ZeroLaneChangeDistancesWithMinMandatory(route_step, min_lane_id, max_lane_id);
                    }

                    // The final reshaping runs last so it sees both the base and the propagated
                    // distances.
                    this.adjustLaneAllowDistances(route_step);
                }
            }
        }

        /// <summary>
        /// Clears all three distances for every exit lane of the step; a null link leaves the table
        /// untouched.
        /// </summary>
        private void ZeroChangeLaneDistances(int route_step) {
            int i;

            LinkUnit.TLink link = (LinkUnit.TLink)this.mVehRouteLinks[route_step];
            if (link == null) {
                return;
            }

            for (i = 0; i <= link.mLinkLanesNumberAtExit - 1; i++) {
                this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist = 0;
                this.mRouteChangeLaneDistances[route_step, i].mPositioningDist = 0;
                this.mRouteChangeLaneDistances[route_step, i].mPositMandDist = 0;
            }
        }

        /// <summary>
        /// Finds the lane in the range with the smallest mandatory distance and zeroes all three of
        /// its distances. Ties go to the smaller positioning distance, and full ties to the lowest
        /// index. If min_lane_id is not below max_lane_id, min_lane_id itself is zeroed.
        /// </summary>
        private void ZeroLaneChangeDistancesWithMinMandatory(int route_step, int min_lane_id, int max_lane_id) {
            int min_mandatory = this.mRouteChangeLaneDistances[route_step, min_lane_id].mStopBarMandatoryDist;
            int min_positioning = this.mRouteChangeLaneDistances[route_step, min_lane_id].mPositioningDist;
            int min_lane = min_lane_id;
            if (min_lane_id < max_lane_id) {
                for (int i = min_lane_id; i <= max_lane_id; i++) {
                    if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist < min_mandatory) {
                        min_mandatory = this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist;
                        min_positioning = this.mRouteChangeLaneDistances[route_step, i].mPositioningDist;
                        min_lane = i;
                    }
                    else if (this.mRouteChangeLaneDistances[route_step, i].mStopBarMandatoryDist == min_mandatory && this.mRouteChangeLaneDistances[route_step, i].mPositioningDist < min_positioning) {
                        min_positioning = this.mRouteChangeLaneDistances[route_step, i].mPositioningDist;
                        min_lane = i;
                    }
                }
            }
            this.mRouteChangeLaneDistances[route_step, min_lane].mStopBarMandatoryDist = 0;
            this.mRouteChangeLaneDistances[route_step, min_lane].mPositioningDist = 0;
            this.mRouteChangeLaneDistances[route_step, min_lane].mPositMandDist = 0;
        }


        //  ZeroLaneChangeDistancesWithMinMandatory
        private int GetOptionalLaneChangeTime() {
            var result = 0;
            // Spreads the driver type's average lane change time by its variance percentage, using
            // a random offset from -50 to 49. With average 30 and variance 20, a draw of 80 gives
            // 30 * 20 / 100 * 30 = 180, then 1.8, then 31.8. The cast truncates to 31, and the
            // result is 310. The spread reaches about half the variance percentage either side of
            // the average.
            result = (int)(VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].AvgLaneChangeTime + Math.Round(VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].AvgLaneChangeTime * VehicleUnitUnit.gVehTypes.mDriverTypes[this.mDriverType].LaneChangeVariance / 100.0 * (DelphiRandom.Random(100) - 50.0), MidpointRounding.ToEven) / 100.0) * 10;
            return result;
        }

        //  GetOptionalLaneChangeTime
        private bool IsSpace(int currentlane, int targetlane, ref TVehicle AheadVeh, ref TVehicle BehindVeh, ref bool SpaceAhead, ref bool SpaceBehind, ref bool AheadInNewLink, ref bool BehindInOldLink, ref bool on_RTI, ref double AheadDist, ref double BehindDist) {
            // Decides whether the vehicle can move from currentlane into targetlane now. It looks
            // for the nearest vehicle ahead in the target lane, on this link or the next one along
            // the path, and the nearest one behind, on this link or the previous one. It sets the
            // ref outputs for each side. The return value is false when either side fails its
            // check. A negative currentlane is replaced by targetlane in every branch.
            bool isspace, no_rti_check, track_check;
            LinkUnit.TLink tmplink, tmplink2;
            double tmp_double = 0;
            int tmp_temp_node;
            double checkspeed, space_speed;
            var tmp_new_node_path = 0;

            LaneCurveUnit.TNodePathCurve tmpcurve;
            int tmp_lane_id = 0;
            // GetVehInFront and GetVehicleBehind fill this array; only element 1 is read, as the
            // nearest vehicle found.
            TVehicle[] veh_array = new TVehicle[4];//0..3

            no_rti_check = false;
            SpaceAhead = false;
            SpaceBehind = false;
            AheadInNewLink = false;
            BehindInOldLink = false;

            tmplink = (LinkUnit.TLink)this.mVehRouteLinks[1];
            tmplink2 = null;
            tmp_temp_node = 0;
            tmpcurve = null;
            track_check = false;

            // Step 1 passes the check InDirectionToRTI makes; later look-ups on the next link run
            // with no_rti_check set.
            if (this.InDirectionToRTI(1)) {
                no_rti_check = true;

                // The target lane is open beside the vehicle when it has no taper, or when the
                // vehicle has passed the start of its storage length plus taper. The vehicle's
                // length is added to that point.
                if (tmplink.mLanes[targetlane] != null && (tmplink.mLanes[targetlane].mTaper == 0 || (tmplink.mLanes[targetlane].mTaper > 0 && this.mVehLinkDistance >= tmplink.mInputLinkLength - tmplink.mLanes[targetlane].mLaneStorageLength -
                                  tmplink.mLanes[targetlane].mTaper + this.mVehLength))) {
                    if (currentlane < 0) {
                        currentlane = targetlane;
                    }

                    // Searches the target lane on the current link first.
                    this.GetVehInFront(ref veh_array, tmplink, this.mVehicleId, currentlane, targetlane, this.mNewLinkDistance, this.mNewVehSpeed, false, false);
                    if (veh_array[1] == null) {
                        // With nothing ahead on this link, the search continues on the next link
                        // of the route. It starts from the distance left from the vehicle's front
                        // to the path curve entry of the target lane.
                        tmp_double = tmplink.DistanceToPathCurveEntry(this.mNewLinkDistance + this.mVehLength, targetlane, true);

                        // The node path curve is kept only when the next link gives a valid lane
                        // and path; it is used later to place the vehicle ahead.
                        tmplink2 = (LinkUnit.TLink)this.GetRouteLinkPosition(ref tmp_lane_id, ref tmp_double, ref tmp_new_node_path, ref tmp_temp_node, 2, true, 0);
                        if (tmp_lane_id >= 0 && tmplink2.mLanes[tmp_lane_id] != null && tmp_new_node_path >= 0) {
                            tmpcurve = tmplink2.mLanes[tmp_lane_id].mLaneEntryNodePaths[tmp_new_node_path];
                        }
                        this.GetVehInFront(ref veh_array, tmplink2, this.mVehicleId, currentlane, tmp_lane_id, tmp_double, this.mNewVehSpeed, no_rti_check, false);
                    } else {
                        tmp_lane_id = targetlane;
                    }
                } else {
                    if (currentlane < 0) {
                        currentlane = targetlane;
                    }

                    // While the target lane is not yet open here, the vehicle's own lane is
                    // checked first, then the target lane, before looking beyond the link.
                    this.GetVehInFront(ref veh_array, tmplink, this.mVehicleId, currentlane, currentlane, this.mNewLinkDistance, this.mNewVehSpeed, false, false);
                    if (veh_array[1] == null) {
                        this.GetVehInFront(ref veh_array, tmplink, this.mVehicleId, currentlane, targetlane, this.mNewLinkDistance, this.mNewVehSpeed, false, false);
                        if (veh_array[1] == null) {

                            // The value read here is discarded at once. Only an exception from the
                            // access changes anything, by falling back from targetlane to
                            // currentlane.
                            try {
                                tmp_double = tmplink.mLanes[targetlane].mLaneExitToRTICurveEntryDist;
                            }
                            catch (Exception) {
                                targetlane = currentlane;
                            }
                            tmp_double = tmplink.DistanceToPathCurveEntry(this.mNewLinkDistance + this.mVehLength, targetlane, true);

                            tmplink2 = (LinkUnit.TLink)this.GetRouteLinkPosition(ref tmp_lane_id, ref tmp_double, ref tmp_new_node_path, ref tmp_temp_node, 2, true, 0);
                            // Whatever lane GetRouteLinkPosition returns, the search on the next
                            // link uses targetlane.
                            if (tmp_lane_id != targetlane) {
                                tmp_lane_id = targetlane;
                            }
                            this.GetVehInFront(ref veh_array, tmplink2, this.mVehicleId, currentlane, tmp_lane_id, tmp_double, this.mNewVehSpeed, no_rti_check, false);
                        } else {
                            tmp_lane_id = targetlane;
                        }
                    }
                }
            } else {
                no_rti_check = false;
                if (currentlane < 0) {
                    currentlane = targetlane;
                }

                // Without an RTI direction the search is the target lane on the current link, then
                // the next link from distance 1 along the vehicle's node path.
                this.GetVehInFront(ref veh_array, tmplink, this.mVehicleId, currentlane, targetlane, this.mNewLinkDistance, this.mNewVehSpeed, no_rti_check, false);
                if (veh_array[1] == null) {
                    tmp_double = 1;
                    tmp_new_node_path = this.mVehNodePathId;

                    tmplink2 = (LinkUnit.TLink)this.GetRouteLinkPosition(ref tmp_lane_id, ref tmp_double, ref tmp_new_node_path, ref tmp_temp_node, 2, true, 0);
                    if (tmp_lane_id != targetlane) {
                        tmp_lane_id = targetlane;
                    }
                    this.GetVehInFront(ref veh_array, tmplink2, this.mVehicleId, currentlane, tmp_lane_id, tmp_double, this.mNewVehSpeed, no_rti_check, false);
                } else {
                    tmp_lane_id = targetlane;
                }
            }

            // A vehicle found ahead is judged one way when it is on the current link and another
            // way when it is on the next link.
            if (veh_array[1] != null) {
                AheadVeh = veh_array[1];
                if (tmplink2 == null) {
                    // The gap runs from the rear of the vehicle ahead, its position minus its
                    // length, to this vehicle's front at mNewLinkDistance.
                    AheadDist = AheadVeh.mVehLinkDistance - AheadVeh.mVehLength - this.mNewLinkDistance;

                    // space_speed is the speed this vehicle could reach next: current speed plus
                    // the type's maximum acceleration, capped by the speed that still stops within
                    // the gap plus gIntervalBetweenVehs10.
                    checkspeed = this.MaxSpeedToTarget(this.mNewVehSpeed, AheadDist + CommonConstantsUnit.gIntervalBetweenVehs10);
                    space_speed = this.mNewVehSpeed + VehicleUnitUnit.gVehTypes.GetMaxSpeedAccel(this.mVehicleType, this.mVehSpeed);
                    space_speed = Math.Min(space_speed, checkspeed);

                    // findVehToTrack may lower space_speed and set track_check; a tracking result
                    // with no vehicle is ignored.
                    TVehicle tmpveh = this.findVehToTrack(targetlane, VehicleUnitUnit.noFlags, false, ref track_check, ref space_speed);
                    if (tmpveh == null & track_check)
                        track_check = false;
                    // There is room ahead when tracking calls for slowing below the current speed.
                    // Without tracking, there is room when the gap is positive and at least
                    // gIntervalBetweenVehs10 long.
                    if ((track_check && space_speed < this.mNewVehSpeed) || (!track_check && AheadDist > 0 && AheadVeh.mVehLinkDistance - AheadVeh.mVehLength - CommonConstantsUnit.gIntervalBetweenVehs10 >= this.mNewLinkDistance)) {
                        // Without tracking, the room is accepted at once when the tracked vehicle
                        // is the one ahead or there is none; otherwise the speed conditions below
                        // decide.
                        if (!track_check && ((object)tmpveh == (object)AheadVeh || tmpveh == null)) {
                            isspace = true;
                            SpaceAhead = true;
                        } else if ((!track_check && AheadVeh.mVehSpeed == 0 && space_speed < this.mNewVehSpeed) || (AheadVeh.mVehSpeed > 0 && space_speed < this.mNewVehSpeed)) {
                            isspace = true;
                            SpaceAhead = true;
                        } else {
                            isspace = false;
                            SpaceAhead = false;
                        }
                    } else {
                        isspace = false;
                        SpaceAhead = false;
                    }
                } else if (tmpcurve != null && AheadVeh.mVehLinkDistance + tmpcurve.mSourceLaneEntryToDestLaneEntry - AheadVeh.mVehLength - CommonConstantsUnit.gIntervalBetweenVehs10 >= this.mNewLinkDistance ||
                          tmpcurve == null && AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - AheadVeh.mVehLength + tmplink.mInputLinkLength - tmplink.mLanes[currentlane].mLaneExitToCurveEntryNegativeDist >=
                          (this.mNewLinkDistance + (this.mVehSpeed + this.mNewVehSpeed / 20.0))) {
                    // On the next link there is room when the vehicle ahead, moved back along the
                    // curve or across this link's length, is still at least the spacing or speed
                    // margin beyond this vehicle.
                    isspace = true;
                    SpaceAhead = true;
                    // AheadDist is rebuilt across the link boundary. It depends on whether the
                    // vehicle ahead has a positive mDistToZero and whether its link distance is
                    // negative. The no_rti_check cases measure to the target lane's curve entry
                    // instead of to the link end.
                    if (AheadVeh.mDistToZero > 0) {
                        if (AheadVeh.mVehLinkDistance < 0) {
                            if (!no_rti_check) {
                                AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + tmplink.mInputLinkLength - this.mNewLinkDistance;
                            } else {
                                AheadDist = tmplink.mInputLinkLength - tmplink.mLanes[targetlane].mLaneExitToRTICurveEntryDist + Math.Abs(AheadVeh.mVehLinkDistance) - this.mNewLinkDistance;
                            }
                        } else if (!no_rti_check) {
                            AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - AheadVeh.mVehLength + tmplink.mInputLinkLength - this.mNewLinkDistance;
                        } else {
                            AheadDist = (AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance) - AheadVeh.mVehLength + tmplink.DistanceToPathCurveEntry(this.mNewLinkDistance, targetlane, true);
                        }

                    } else if (AheadVeh.mVehLinkDistance < 0) {
                        if (!no_rti_check) {
                            AheadDist = Math.Abs(AheadVeh.mVehLinkDistance + AheadVeh.mVehLength) + tmplink.mInputLinkLength - this.mNewLinkDistance;
                        } else {
                            AheadDist = Math.Abs(AheadVeh.mVehLinkDistance + AheadVeh.mVehLength) + tmplink.DistanceToPathCurveEntry(this.mNewLinkDistance, targetlane, true);
                        }
                    } else if (!no_rti_check) {
                        AheadDist = AheadVeh.mVehLinkDistance - AheadVeh.mVehLength + tmplink.mInputLinkLength - this.mNewLinkDistance;
                    } else {
                        AheadDist = AheadVeh.mVehLinkDistance - AheadVeh.mVehLength + tmplink.DistanceToPathCurveEntry(this.mNewLinkDistance, targetlane, true);
                    }
                    // AheadInNewLink is set whenever the vehicle ahead was found on the next link,
                    // with or without room.
                    AheadInNewLink = true;
                } else {
                    // No room ahead, but AheadDist is still reported, measured through the next
                    // link's exit-to-curve offset for the lane used.
                    isspace = false;
                    SpaceAhead = false;
                    if (AheadVeh.mDistToZero > 0) {
                        if (AheadVeh.mVehLinkDistance < 0) {
                            AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance + AheadVeh.mVehLength + (tmplink2.mInputLinkLength - tmplink2.mLanes[tmp_lane_id].mLaneExitToCurveEntryNegativeDist - this.mNewLinkDistance);
                        } else {
                            AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - AheadVeh.mVehLength + (tmplink2.mInputLinkLength - tmplink2.mLanes[tmp_lane_id].mLaneExitToCurveEntryNegativeDist - this.mNewLinkDistance);
                        }

                    } else if (AheadVeh.mVehLinkDistance < 0) {
                        AheadDist = AheadVeh.mVehLinkDistance + AheadVeh.mVehLength + (tmplink2.mInputLinkLength - tmplink2.mLanes[tmp_lane_id].mLaneExitToCurveEntryNegativeDist - this.mNewLinkDistance);
                    } else {
                        AheadDist = AheadVeh.mVehLinkDistance - AheadVeh.mVehLength + (tmplink2.mInputLinkLength - tmplink2.mLanes[tmp_lane_id].mLaneExitToCurveEntryNegativeDist - this.mNewLinkDistance);
                    }
                    AheadInNewLink = true;
                }
            } else {
                // With no vehicle ahead anywhere searched, the ahead side passes and AheadDist is
                // 0.
                AheadVeh = null;
                AheadDist = 0;
                SpaceAhead = true;
                isspace = true;
            }

            //	****** BehindVeh
            //	if mOnRTI, then the only check that needs to be done is back in the same link
            tmplink2 = null;
            // The behind search always starts on the current link at the vehicle's own position in
            // the target lane, honouring on_RTI.
            tmplink = (LinkUnit.TLink)this.mVehRouteLinks[1];
            // If nothing is behind on this link, the previous link is searched from its last
            // sorted vehicle.
            tmplink.GetVehicleBehind(this.mVehLinkDistance, targetlane, this.mVehicleId, null, ref veh_array, on_RTI, true, false);
            if (veh_array[1] == null) {
                if (this.mPrevLink != null) {
                    tmplink2 = (LinkUnit.TLink)this.mPrevLink;
                }

            }
            if (veh_array[1] != null) {
                BehindVeh = veh_array[1];
            } else if (tmplink2 != null) {
                // On the previous link the walk goes back through mPrevVeh until a vehicle in
                // tmp_lane_id is found. That lane is targetlane or the lane left by the ahead
                // search.
                BehindVeh = tmplink2.LastSortedVeh();
                // When the current link has fewer exit lanes than the previous one, the matching
                // lane there is one to the side, chosen by the merge-left flag and clamped to the
                // previous link's lanes.
                if (tmplink.mLinkLanesNumberAtExit - 1 < tmplink2.mLinkLanesNumberAtExit - 1) {
                    if ((this.mNewVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT) {
                        tmp_lane_id = targetlane + 1;
                    } else {
                        tmp_lane_id = targetlane - 1;
                    }
                    if (tmp_lane_id < 0) {
                        tmp_lane_id = 0;
                    }
                    if (tmp_lane_id > tmplink2.mLinkLanesNumberAtExit - 1) {
                        tmp_lane_id = tmplink2.mLinkLanesNumberAtExit - 1;
                    }
                }
                while (BehindVeh != null && BehindVeh.mCurLaneId != tmp_lane_id) {
                    BehindVeh = BehindVeh.mPrevVeh;
                }
            } else {
                BehindVeh = null;
            }

            if (BehindVeh != null) {
                if (tmplink2 == null) {
                    // The gap runs from this vehicle's rear to the following vehicle's position; a
                    // negative value means they overlap.
                    BehindDist = this.mNewLinkDistance - this.mVehLength - BehindVeh.mVehLinkDistance;
                    checkspeed = this.MaxSpeedToTarget(BehindVeh.mVehSpeed, BehindDist);
                    // Behind fails on overlap, on a gap shorter than gIntervalBetweenVehs10, or on
                    // the speed and three-length test, and clears the overall result as well.
                    if (BehindDist < 0 || (checkspeed < BehindVeh.mVehSpeed && (BehindVeh.mVehLinkDistance + this.mVehLength * 3 < 0 && this.mNewLinkDistance < BehindVeh.mVehLinkDistance + this.mVehLength * 3) || this.mNewLinkDistance - this.mVehLength - CommonConstantsUnit.gIntervalBetweenVehs10 < BehindVeh.mVehLinkDistance)) {
                        isspace = false;
                        SpaceBehind = false;
                    } else {
                        SpaceBehind = true;
                    }
                } else {
                    SpaceBehind = true;
                    // A follower on the previous link is always accepted; its distance adds
                    // mDistToZero and the previous link's length.
                    BehindDist = this.mDistToZero + this.mNewLinkDistance - this.mVehLength + tmplink2.mInputLinkLength - BehindVeh.mVehLinkDistance;
                    BehindInOldLink = true;
                }

            } else {
                SpaceBehind = true;
                BehindDist = 0;
            }

            // isspace is true only when the ahead checks passed and the behind checks did not
            // clear it.
            return isspace;
        }//IsSpace

        //  IsSpace
        private double LookAheadDistance() {
            // Look-ahead is seven times the larger of the vehicle's speed and the step 1 link
            // speed; at speed 15 on a slower link that is 105.
            return Math.Max(this.mVehSpeed, ((LinkUnit.TLink)this.mVehRouteLinks[1]).GetLinkSpeed()) * 7.0;
        }
        //  LookAheadDistance
    }
}
