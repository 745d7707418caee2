/*
 * Decides lane changes for a simulated vehicle and moves it onto its next link, as part of
 * TVehicle. CalcChangeLaneDistances fills mRouteChangeLaneDistances for one route step with three
 * distances per lane, measured back from the link end: mandatory, positioning-mandatory and
 * positioning. It does this only for lanes that lack the route's turn direction.
 * adjustLaneAllowDistances then staggers those values across lanes and fits them to storage bays.
 * The decision methods read the table for route step 1, the current link, and
 * StartAnticipitoryLaneChange records its choices as bits in mNewVehFlags. MakeLaneChange then
 * carries a change out through the signed counter mLaneChangeTime10, and MoveToNewLink resets that
 * counter and the per-link flags.
 */
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Drawing;
using System.Linq;
using Color = System.Windows.Media.Color;
using DrawingColor = System.Drawing.Color;
using DrawingColors = System.Drawing.Color;

namespace SynchroStudio.Graphics
{
    public partial class TVehicle
    {
        /// <summary>
        /// Picks a forced lane change on the current link once dist is below the current lane's
        /// positioning-mandatory distance. Lower lane ids are treated as left. If the current lane
        /// already carries the route direction, the vehicle only moves to a neighbour that also
        /// carries it and has a smaller positioning-mandatory distance. Otherwise it moves to a
        /// neighbour whose stop-bar mandatory distance is no larger than the current lane's. In
        /// both cases the right neighbour wins over the left when its distance is strictly smaller.
        /// </summary>
        private SIM_ChangeLaneDirection MandatoryChangeLaneDirection(int dist)
        {
            SIM_ChangeLaneDirection result;
            result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE;
            TLink link = (TLink)mVehRouteLinks[1];
            // A missing link, or a vehicle still farther out than the positioning-mandatory
            // distance, leaves the result as no change.
            if (link != null && dist < mRouteChangeLaneDistances[1, mCurLaneId].mPositMandDist)
            {
                if (RouteLaneNeedsNoLaneChange(1, mCurLaneId))
                {
                    if (mCurLaneId > 0 && RouteLaneNeedsNoLaneChange(1, mCurLaneId - 1) && mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositMandDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositMandDist)
                    {
                        result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                        // Left was chosen first; this overrides it only when the right lane's
                        // distance is strictly smaller, so equal distances keep the left choice.
                        if (mCurLaneId < link.Geometry.LinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositMandDist < mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositMandDist)
                            result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                    }
                    else if (mCurLaneId < link.Geometry.LinkLanesNumberAtExit - 1 && RouteLaneNeedsNoLaneChange(1, mCurLaneId + 1) && mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositMandDist < mRouteChangeLaneDistances[1, mCurLaneId].mPositMandDist)
                        result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                }
                else if (mCurLaneId > 0 && mRouteChangeLaneDistances[1, mCurLaneId - 1].mStopBarMandatoryDist <= mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                {
                    result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
                    if (mCurLaneId < link.Geometry.LinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mStopBarMandatoryDist < mRouteChangeLaneDistances[1, mCurLaneId - 1].mStopBarMandatoryDist)
                        result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
                }
                else if (mCurLaneId < link.Geometry.LinkLanesNumberAtExit - 1 && mRouteChangeLaneDistances[1, mCurLaneId + 1].mStopBarMandatoryDist <= mRouteChangeLaneDistances[1, mCurLaneId].mStopBarMandatoryDist)
                    result = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
            }
            return result;
        }

        /// <summary>
        /// Scans lanes from the highest id down and returns the first one whose positioning
        /// distance fits within the link length. If none fits, it returns the highest lane id. An
        /// out-of-range step or a missing link gives 0.
        /// </summary>
        private int MaxLaneAllowingPositioningDist(int route_step)
        {
            if (route_step < 1 || route_step > CommonConstants.MAX_VEH_ROUTE_STEP)
                return 0;
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return 0;
            double linkLength = link.Geometry.InputLinkLength;
            // Clamping the length to at least 1 keeps very short or zero-length links comparable;
            // a lane then fits only if its positioning distance is below 1.
            if (linkLength < 1.0)
                linkLength = 1.0;
            for (int laneId = link.Geometry.LinkLanesNumberAtExit - 1; laneId >= 0; laneId--)
            {
                if ((double)mRouteChangeLaneDistances[route_step, laneId].mPositioningDist < linkLength)
                    return laneId;
            }
            return link.Geometry.LinkLanesNumberAtExit - 1;
        }

        /// <summary>
        /// Mirror of MaxLaneAllowingPositioningDist: scans from lane 0 upward and returns the first
        /// fitting lane, or 0 when none fits.
        /// </summary>
        private int MinLaneAllowingPositioningDist(int route_step)
        {
            if (route_step < 1 || route_step > CommonConstants.MAX_VEH_ROUTE_STEP)
                return 0;
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return 0;
            double linkLength = link.Geometry.InputLinkLength;
            if (linkLength < 1.0)
                linkLength = 1.0;
            for (int i = 0; i <= link.Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                if ((double)mRouteChangeLaneDistances[route_step, i].mPositioningDist < linkLength)
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Scanning from the highest lane id down, it returns at once the first lane whose stop-bar
        /// mandatory distance is at most 1. Otherwise it returns the lane with the smallest such
        /// distance. Ties go to the lane met later, the lower id. For example, distances [5,3,3] on
        /// lanes 0..2 give lane 2, then lane 1 on the tie, so the result is 1. A missing link gives
        /// 0. route_step is not range-checked here.
        /// </summary>
        public int MinMandatoryDistanceMaxLaneId(int route_step)
        {
            int threshold;
            int laneId = 0;
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link != null)
            {
                threshold = 1;
                // Seeding the minimum with lane 0's value lets lane 0 be chosen if no other lane
                // is smaller or equal.
                int minDist = mRouteChangeLaneDistances[route_step, 0].mStopBarMandatoryDist;
                for (int ln = link.Geometry.LinkLanesNumberAtExit - 1; ln >= 0; ln--)
                {
                    if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= threshold)
                    {
                        laneId = ln;
                        break;
                    }
                    if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= minDist)
                    {
                        minDist = mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist;
                        laneId = ln;
                    }
                }
            }
            return laneId;
        }

        /// <summary>
        /// Mirror of MinMandatoryDistanceMaxLaneId scanning upward from lane 0. A distance of at
        /// most 1 returns the lowest such lane. Ties go to the higher id: distances [3,3,5] give
        /// lane 0, then lane 1, so the result is 1.
        /// </summary>
        public int MinMandatoryDistanceMinLaneId(int route_step)
        {
            int ln;
            int laneId = 0;
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return laneId;
            int threshold = 1;
            int minDist = mRouteChangeLaneDistances[route_step, 0].mStopBarMandatoryDist;
            for (ln = 0; ln <= link.Geometry.LinkLanesNumberAtExit - 1; ln++)
            {
                if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= threshold)
                {
                    laneId = ln;
                    break;
                }
                if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= minDist)
                {
                    minDist = mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist;
                    laneId = ln;
                }
            }
            return laneId;
        }

        /// <summary>
        /// Tells whether lane ln of the current link can be entered at distance dist from the link
        /// end. A lane with a storage bay (storage length above 0) rejects distances beyond the
        /// bay. Otherwise the lane's stop-bar mandatory distance (bMand) or positioning distance
        /// must not exceed dist.
        /// </summary>
        private bool okToEnter(int ln, double dist, bool bMand)
        {
            TLink link = (TLink)mVehRouteLinks[1];
            if (link == null)
                return false;
            if (link.mLanes[ln].Geometry.LaneStorageLength > 0 && dist > (double)link.mLanes[ln].Geometry.LaneStorageLength)
            {
                return false;
            }
            if (bMand)
            {
                if ((double)mRouteChangeLaneDistances[1, ln].mStopBarMandatoryDist > dist)
                    return false;
            }
            else if (mRouteChangeLaneDistances[1, ln].mPositioningDist > dist)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the neighbour lane or lanes given by dir: a negative dir checks left, a positive
        /// dir checks right, and 0 checks both, giving true if either passes. A neighbour passes
        /// when its positioning distance (bDesire) or positioning-mandatory distance is strictly
        /// below dist. The edge lanes skip the missing side, so a true result for dir -1 or 1 also
        /// means that neighbour index exists.
        /// </summary>
        private bool OptionalLaneChangeIsAllowed(int dir, double dist, bool bDesire)
        {
            bool result;
            result = false;
            TLink link = (TLink)mVehRouteLinks[1];
            if (link == null)
                return result;
            if (dir <= 0 && mCurLaneId > 0)
            {
                if (bDesire)
                {
                    if (mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositioningDist < dist)
                        result = true;
                }
                else if ((double)mRouteChangeLaneDistances[1, mCurLaneId - 1].mPositMandDist < dist)
                {
                    result = true;
                }
            }
            if (dir >= 0 && mCurLaneId < link.Geometry.LinkLanesNumberAtExit - 1)
            {
                if (bDesire)
                {
                    if (mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositioningDist < dist)
                        result = true;
                }
                else if ((double)mRouteChangeLaneDistances[1, mCurLaneId + 1].mPositMandDist < dist)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// A lane counts as already serving the route when its stop-bar mandatory distance is zero.
        /// CalcChangeLaneDistances writes distances only for lanes whose direction set lacks the
        /// route direction.
        /// </summary>
        private bool RouteLaneNeedsNoLaneChange(int route_step, int ln)
        {
            return mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist == 0;
        }

        /// <summary>
        /// Sets lane-change intentions for the current link in mNewVehFlags and mOLC_Requested. A
        /// direction from DesiredChangeLaneDirection gives an anticipatory change. With no desired
        /// direction, an optional change toward a shorter queue is tried, left first. The returned
        /// value stays false on each path shown.
        /// </summary>
        private bool StartAnticipitoryLaneChange(double s)
        {
            bool result;
            SIM_ChangeLaneDirection changeDirection;
            double lookAheadDist;
            int nextNodeId;
            int[] vehsAhead = new int[CommonConstants.SIM_MAX_LANE_ID + 1];
            result = false;
            // Too little room left on the link for any change to start.
            if (s < (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDistAllow)
                return result;
            // The vehicle also gives up when s is shorter than both the distance covered in
            // gMinLaneChangeTime at current speed and the hard-braking term. For example, speed 20
            // with gVehHardDeceleration 10 gives a braking term of 400/200 = 2.
            if (s < (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime * mNewVehSpeed / 10.0 && s < mNewVehSpeed * mNewVehSpeed / (20.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration))
            {
                return result;
            }
            TLink link = (TLink)mVehRouteLinks[1];
            int mandQueueDiff = GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].mQueueDiffForMandatLaneChange;
            // Vehicles are counted in the current lane and both neighbours, from the vehicle's
            // position to a look-ahead of the link speed times 5 beyond it.
            lookAheadDist = mVehLinkDistance + mVehRouteLinksSpeed[1] * 5.0;
            CountVehsAhead(ref vehsAhead, mCurLaneId - 1, mCurLaneId + 1, mVehLinkDistance, lookAheadDist, 1);
            changeDirection = DesiredChangeLaneDirection((int)Math.Round(s));
            if (changeDirection != SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE)
            {
                if (changeDirection == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
                {
                    // The vehicle moves left only if the target lane holds no more than
                    // mandQueueDiff extra vehicles ahead compared with the current lane.
                    if (vehsAhead[mCurLaneId - 1] - mandQueueDiff <= vehsAhead[mCurLaneId])
                    {
                        double positioningDist = mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist;
                        // The flags are set only once the vehicle is inside the current lane's
                        // positioning zone, that is, within positioningDist of the link end.
                        if (mVehLinkDistance > link.Geometry.InputLinkLength - positioningDist)
                        {
                            // The opposite side's intent is cleared so only one direction is
                            // flagged at a time.
                            mNewVehFlags &= ~(eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_DESIRED_RIGHT_LC);
                            mNewVehFlags |= (eVehFlags.VF_ANTIC_LEFT_LC | eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_DESIRED_LEFT_LC);
                        }
                    }
                }
                else if (vehsAhead[mCurLaneId + 1] - mandQueueDiff <= vehsAhead[mCurLaneId])
                {
                    double positioningDist = mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist;
                    if (mVehLinkDistance > link.Geometry.InputLinkLength - positioningDist)
                    {
                        mNewVehFlags &= ~(eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_DESIRED_LEFT_LC);
                        mNewVehFlags |= (eVehFlags.VF_ANTIC_RIGHT_LC | eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_DESIRED_RIGHT_LC);
                    }
                }
            }
            else if (OptionalLaneChangeIsAllowed(0, s, false) && mOptionalLaneChangeTimer <= 0)
            {
                DirectionEnum routeDirection = mVehRouteDirections[1];
                int desiredQueueDiff = GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].mQueueDiffForDesiredLaneChange;
                nextNodeId = NetManagerHelper.gNetManager.GetNet().NetNode(mCurNodeId).GetAdjacentNodeId(mCurLinkId);
                // Before a plain node that is not an intersection or bend, an optional change is
                // allowed only while s exceeds the braking term at gEfficientSpeed.
                if (NetManagerHelper.gNetManager.GetNet().NetNode(nextNodeId).IsIntersectionOrBend() || (!NetManagerHelper.gNetManager.GetNet().NetNode(nextNodeId).IsIntersectionOrBend() && s > (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gEfficientSpeed * (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gEfficientSpeed / (20.0 * SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration)))
                {
                    // The left neighbour is taken if its queue is shorter by more than
                    // desiredQueueDiff and it carries the route direction. The looser positioning
                    // distance is tested first, then the positioning-mandatory one.
                    if (OptionalLaneChangeIsAllowed(-1, s, true))
                    {
                        if (vehsAhead[mCurLaneId] > vehsAhead[mCurLaneId - 1] + desiredQueueDiff && link.mLanes[mCurLaneId - 1].Geometry.LaneDirectionsSet.Contains(routeDirection))
                        {
                            mNewVehFlags |= (eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_DESIRED_LEFT_LC);
                        }
                    }
                    else if (OptionalLaneChangeIsAllowed(-1, s, false) && vehsAhead[mCurLaneId] > vehsAhead[mCurLaneId - 1] + desiredQueueDiff && link.mLanes[mCurLaneId - 1].Geometry.LaneDirectionsSet.Contains(routeDirection))
                    {
                        mNewVehFlags |= (eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_DESIRED_LEFT_LC);
                    }
                    // Right is tried only when no left change has been flagged, which keeps the
                    // left preference.
                    if ((mNewVehFlags & eVehFlags.VF_OLC_LEFT_IS_ALLOWED) != eVehFlags.VF_OLC_LEFT_IS_ALLOWED)
                    {
                        if (OptionalLaneChangeIsAllowed(1, s, true))
                        {
                            if (vehsAhead[mCurLaneId] > vehsAhead[mCurLaneId + 1] + desiredQueueDiff && link.mLanes[mCurLaneId + 1].Geometry.LaneDirectionsSet.Contains(routeDirection))
                            {
                                mNewVehFlags |= (eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_DESIRED_RIGHT_LC);
                            }
                            else if (mDriverType <= GraphicsConstants.AGGRESSIVE_DRIVER_TYPE &&
                                vehsAhead[mCurLaneId] > vehsAhead[mCurLaneId + 1] &&
                                link.mLanes[mCurLaneId + 1].Geometry.LaneDirectionsSet.Contains(routeDirection))
                            {
                                mNewVehFlags |= (eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_DESIRED_RIGHT_LC);
                            }
                        }
                        else if (OptionalLaneChangeIsAllowed(1, s, false) && vehsAhead[mCurLaneId] > vehsAhead[mCurLaneId + 1] + desiredQueueDiff && link.mLanes[mCurLaneId + 1].Geometry.LaneDirectionsSet.Contains(routeDirection))
                        {
                            mNewVehFlags |= (eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_DESIRED_RIGHT_LC);
                        }
                    }
                    // The request is raised if either allowed flag is set, including one left in
                    // mNewVehFlags from an earlier step.
                    if ((mNewVehFlags & eVehFlags.VF_OLC_RIGHT_IS_ALLOWED) == eVehFlags.VF_OLC_RIGHT_IS_ALLOWED || (mNewVehFlags & eVehFlags.VF_OLC_LEFT_IS_ALLOWED) == eVehFlags.VF_OLC_LEFT_IS_ALLOWED)
                    {
                        mOLC_Requested = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reports a vehicle as queued when it is slower than gStopMovingSpeed, is on a lane, and
        /// either is within gYieldApproveDist10 of the link end or has a blocking neighbour close
        /// ahead.
        /// </summary>
        private bool VehInQueue()
        {
            SIM_NeighborVehType neighborType;
            bool result = false;
            TLink link = (TLink)mVehRouteLinks[1];
            if (mNewVehSpeed < (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gStopMovingSpeed && mCurLaneId >= 0)
            {
                if (link.Geometry.InputLinkLength - mVehLinkDistance < (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gYieldApproveDist10)
                {
                    result = true;
                }
                else
                {
                    // The check walks the neighbour slots from SIM_VEH_AHEAD through SIM_VEH_LEFT
                    // on route step 1. A neighbour counts if it is positioning or stopped, and
                    // also if it is positioning, or this vehicle has no node path, or its entry
                    // path is not a TNodeRTPathCurve. Its rear, less one typical vehicle length,
                    // must be at or behind this vehicle.
                    for (neighborType = SIM_NeighborVehType.SIM_VEH_AHEAD; neighborType <= SIM_NeighborVehType.SIM_VEH_LEFT; neighborType++)
                    {
                        if (mRouteNeighborVehs[1][(int)neighborType] != null && ((mRouteNeighborVehs[1][(int)neighborType].mVehFlags & eVehFlags.VF_POSITION) == eVehFlags.VF_POSITION || mRouteNeighborVehs[1][(int)neighborType].mVehSpeed == 0.0) && ((mRouteNeighborVehs[1][(int)neighborType].mVehFlags & eVehFlags.VF_POSITION) == eVehFlags.VF_POSITION || mVehNodePathId < 0 || !(link.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId] is TNodeRTPathCurve)) && mRouteNeighborVehs[1][(int)neighborType].mVehLinkDistance - (double)mRouteNeighborVehs[1][(int)neighborType].mVehLength - (double)SynchroDesktopSession.ProjectModel.ProjectParameters.typLength <= mVehLinkDistance)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reshapes one route step's lane distances after CalcChangeLaneDistances. Each lane two or
        /// more lanes beyond the outermost lanes that serve the route gets one more mandDist per
        /// extra lane to cross. Distances are then capped so that changes needed to reach a left or
        /// right storage bay happen within the bay.
        /// </summary>
        private void adjustLaneAllowDistances(int route_step)
        {
            bool leftStorageNeedsNoChange;
            bool rightStorageNeedsNoChange;
            int excessDist;
            int ln;
            int mandDist;
            int positDist;
            int lastFreeLane;
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return;
            // firstFreeLane is the lowest lane serving the route, or 0 if none does. lastFreeLane
            // is the highest such lane, also 0 when none is found.
            int firstFreeLane = 0;
            for (ln = 0; ln <= link.Geometry.LinkLanesNumberAtExit - 1; ln++)
            {
                if (RouteLaneNeedsNoLaneChange(route_step, ln))
                {
                    firstFreeLane = ln;
                    break;
                }
            }
            lastFreeLane = 0;
            for (ln = firstFreeLane; ln <= link.Geometry.LinkLanesNumberAtExit - 1; ln++)
            {
                if (RouteLaneNeedsNoLaneChange(route_step, ln))
                {
                    lastFreeLane = ln;
                }
            }
            // The second-tier distances are scaled by the driver's factors out of 10, so a factor
            // of 12 gives 1.2 times the approach value. They are also kept in mMand2Dist and
            // mPos2Dist.
            mandDist = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST_2), GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].mandFactor, 10);
            mMand2Dist = mandDist;
            positDist = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(SIM_ChangeLaneDistanceType.CHANGE_LANE_TRY_DIST_2), GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].PositFactor, 10);
            mPos2Dist = positDist;
            // The lane right next to the free block keeps its first-tier value. Farther lanes
            // stack on their inner neighbour: with lanes 0..2 at 100, firstFreeLane 3 and mandDist
            // 50, lane 1 becomes 150 and lane 0 becomes 200. A lane already larger than its inner
            // neighbour keeps its own value.
            ln = firstFreeLane - 2;
            for (; ln >= 0; ln--)
            {
                if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= mRouteChangeLaneDistances[route_step, ln + 1].mStopBarMandatoryDist)
                {
                    AssignRouteLaneChangeLaneDistances(route_step, ln, mRouteChangeLaneDistances[route_step, ln + 1].mStopBarMandatoryDist + mandDist, positDist);
                }
            }
            // The same stacking applies to the right of the free block, with each lane building on
            // its lower-id neighbour.
            ln = lastFreeLane + 2;
            for (; ln <= link.Geometry.LinkLanesNumberAtExit - 1; ln++)
            {
                if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist <= mRouteChangeLaneDistances[route_step, ln - 1].mStopBarMandatoryDist)
                {
                    AssignRouteLaneChangeLaneDistances(route_step, ln, mRouteChangeLaneDistances[route_step, ln - 1].mStopBarMandatoryDist + mandDist, positDist);
                }
            }
            leftStorageNeedsNoChange = false;
            rightStorageNeedsNoChange = false;
            // Left storage lanes are ids 0 to LeftStorageLanesNum-1. The caps below apply only
            // when one of them serves the route and the first full lane, id LeftStorageLanesNum,
            // still needs a change.
            if (link.Geometry.LeftStorageLanesNum > 0)
            {
                ln = 0;
                for (; ln <= link.Geometry.LeftStorageLanesNum - 1; ln++)
                {
                    if (RouteLaneNeedsNoLaneChange(route_step, ln))
                    {
                        leftStorageNeedsNoChange = true;
                    }
                }
                if (leftStorageNeedsNoChange && mRouteChangeLaneDistances[route_step, link.Geometry.LeftStorageLanesNum].mStopBarMandatoryDist > 0)
                {
                    ln = link.Geometry.LeftStorageLanesNum;
                    for (; ln >= 0; ln--)
                    {
                        // Only the stop-bar mandatory distance is capped, to the bay length less
                        // taper (but never below gMinLaneChangeDist). The positioning distances
                        // are left as they were.
                        if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist > Math.Max(0, link.mLanes[0].Geometry.LaneStorageLength - link.mLanes[0].Geometry.Taper))
                        {
                            mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist = Math.Max(SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist, link.mLanes[0].Geometry.LaneStorageLength - link.mLanes[0].Geometry.Taper);
                        }
                    }
                    // The cap can still leave the first full lane beyond the bay, for example when
                    // gMinLaneChangeDist is longer than the bay. The overshoot is then subtracted
                    // from all three distances of lanes at and right of that lane whose mandatory
                    // distance exceeds it.
                    if (mRouteChangeLaneDistances[route_step, link.Geometry.LeftStorageLanesNum].mStopBarMandatoryDist > link.mLanes[0].Geometry.LaneStorageLength)
                    {
                        excessDist = mRouteChangeLaneDistances[route_step, link.Geometry.LeftStorageLanesNum].mStopBarMandatoryDist - link.mLanes[0].Geometry.LaneStorageLength;
                        ln = link.Geometry.LeftStorageLanesNum;
                        for (; ln <= link.Geometry.LinkLanesNumberAtExit - 1; ln++)
                        {
                            if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist > excessDist)
                            {
                                mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist -= excessDist;
                                mRouteChangeLaneDistances[route_step, ln].mPositMandDist -= excessDist;
                                mRouteChangeLaneDistances[route_step, ln].mPositioningDist -= excessDist;
                            }
                        }
                    }
                }
            }
            // Mirror for right storage lanes, the highest RightStorageLanesNum ids. The lane
            // tested is the full lane just left of them, the cap uses the last lane's storage and
            // taper, and any overshoot is taken off lanes from that full lane down to 0.
            if (link.Geometry.RightStorageLanesNum > 0)
            {
                ln = link.Geometry.LinkLanesNumberAtExit - 1;
                for (; ln >= link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum; ln--)
                {
                    if (RouteLaneNeedsNoLaneChange(route_step, ln))
                    {
                        rightStorageNeedsNoChange = true;
                    }
                }
                if (rightStorageNeedsNoChange && mRouteChangeLaneDistances[route_step, link.Geometry.LinkLanesNumberAtExit - 1 - link.Geometry.RightStorageLanesNum].mStopBarMandatoryDist > 0)
                {
                    ln = link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1;
                    for (; ln <= link.Geometry.LinkLanesNumberAtExit - 1; ln++)
                    {
                        if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist > Math.Max(0, link.mLanes[link.Geometry.LinkLanesNumberAtExit - 1].Geometry.LaneStorageLength - link.mLanes[link.Geometry.LinkLanesNumberAtExit - 1].Geometry.Taper))
                        {
                            mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist = Math.Max(SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDist, link.mLanes[link.Geometry.LinkLanesNumberAtExit - 1].Geometry.LaneStorageLength - link.mLanes[link.Geometry.LinkLanesNumberAtExit - 1].Geometry.Taper);
                        }
                    }
                    if (mRouteChangeLaneDistances[route_step, link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1].mStopBarMandatoryDist > link.mLanes[link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum].Geometry.LaneStorageLength)
                    {
                        excessDist = mRouteChangeLaneDistances[route_step, link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1].mStopBarMandatoryDist - link.mLanes[link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum].Geometry.LaneStorageLength;
                        ln = link.Geometry.LinkLanesNumberAtExit - link.Geometry.RightStorageLanesNum - 1;
                        for (; ln >= 0; ln--)
                        {
                            if (mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist > excessDist)
                            {
                                mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist -= excessDist;
                                mRouteChangeLaneDistances[route_step, ln].mPositMandDist -= excessDist;
                                mRouteChangeLaneDistances[route_step, ln].mPositioningDist -= excessDist;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one lane's distances from a mandatory and a positioning amount. The
        /// positioning-mandatory distance adds a third of post, using integer division. For
        /// example, mand 300 and post 90 give 300, 330 and 390, so for non-negative post the three
        /// stay in ascending order.
        /// </summary>
        private void AssignRouteLaneChangeLaneDistances(int route_step, int ln, int mand, int post)
        {
            mRouteChangeLaneDistances[route_step, ln].mStopBarMandatoryDist = mand;
            mRouteChangeLaneDistances[route_step, ln].mPositMandDist = post / 3 + mand;
            mRouteChangeLaneDistances[route_step, ln].mPositioningDist = mand + post;
        }

        /// <summary>
        /// Fills first-tier distances for one route step. Lanes that carry the route direction are
        /// left untouched, which is what RouteLaneNeedsNoLaneChange relies on. Each other lane gets
        /// the approach's MAND and TRY distances scaled by the driver's factors out of 10. A
        /// missing link, or a direction value above 6, leaves the table unchanged.
        /// </summary>
        private void CalcChangeLaneDistances(int route_step)
        {
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return;
            DirectionEnum routeDirection = mVehRouteDirections[route_step];
            if ((byte)routeDirection > 6)
                return;
            for (int i = 0; i <= link.Geometry.LinkLanesNumberAtExit - 1; i++)
            {
                if (!link.mLanes[i].Geometry.LaneDirectionsSet.Contains(routeDirection))
                {
                    int mandDist = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST), GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].mandFactor, 10);
                    mMandDist = mandDist;
                    int positDist = DelphiFunctions.MulDiv(link.mLinkApproach.GetLaneChangeDist(SIM_ChangeLaneDistanceType.CHANGE_LANE_TRY_DIST), GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].PositFactor, 10);
                    mPosDist = positDist;
                    AssignRouteLaneChangeLaneDistances(route_step, i, mandDist, positDist);
                }
            }
        }

        /// <summary>
        /// Advances a lane change by one step. mLaneChangeTime10 is 0 when no change is running,
        /// positive while moving to lane id + 1, and negative while moving to lane id - 1. The
        /// offset is that counter divided by gMinLaneChangeTime.
        /// </summary>
        private void MakeLaneChange()
        {
            mOptionalLaneChangeTimer--;
            if (mLaneChangeTime10 == 0.0)
            {
                // StartLaneChange may set the counter, and the branches below then act on it in
                // the same step.
                StartLaneChange();
            }
            if (mLaneChangeTime10 > 0.0)
            {
                // The offset starts at no less than 0.05. For example, with gMinLaneChangeTime 30
                // a counter of 15 gives 0.5. When the offset reaches 1 the vehicle takes the new
                // lane id and all lane-change intent flags are cleared.
                mNewLaneOffset = Math.Max(0.05, mLaneChangeTime10 / (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime);
                if (mNewLaneOffset >= 1.0)
                {
                    mNewLaneId++;
                    mNewLaneOffset = 0.0;
                    mLaneChangeTime10 = 0.0;
                    mNewVehFlags &= ~(eVehFlags.VF_DESIRED_LEFT_LC | eVehFlags.VF_DESIRED_RIGHT_LC | eVehFlags.VF_POSITION | eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_CHANNELIZED_LC | eVehFlags.VF_ANTIC_LEFT_LC | eVehFlags.VF_ANTIC_RIGHT_LC | eVehFlags.VF_POSITION_IN_CENTER_LANE);
                }
                else if (mNewVehSpeed >= (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange)
                {
                    mLaneChangeTime10++;
                }
                else
                {
                    // Below gMinSpeedForLaneChange the counter moves by the speed ratio, so half
                    // that speed needs twice the steps and a stopped vehicle makes no progress.
                    mLaneChangeTime10 += mNewVehSpeed / (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange;
                }
            }
            if (mLaneChangeTime10 < 0.0)
            {
                // A leftward change switches the lane id at the start, while the offset is still
                // 0. The offset then runs from just under 1 back to 0 on the new lane. For
                // example, a counter of -15 with time 30 gives 0.5.
                if (mVehLaneOffset == 0.0)
                {
                    mNewLaneId--;
                }
                mNewLaneOffset = 1.0 + mLaneChangeTime10 / (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeTime;
                if (mNewLaneOffset >= 0.99)
                {
                    mNewLaneOffset = 0.99;
                }
                if (mNewLaneOffset <= 0.0)
                {
                    mNewLaneOffset = 0.0;
                    mLaneChangeTime10 = 0.0;
                    mNewVehFlags &= ~(eVehFlags.VF_DESIRED_LEFT_LC | eVehFlags.VF_DESIRED_RIGHT_LC | eVehFlags.VF_POSITION | eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_CHANNELIZED_LC | eVehFlags.VF_ANTIC_LEFT_LC | eVehFlags.VF_ANTIC_RIGHT_LC | eVehFlags.VF_POSITION_IN_CENTER_LANE);
                }
                else
                {
                    if (mNewVehSpeed == 0.0)
                    {
                        // A stopped vehicle is given mMaxVehSpeed here, so the step below is a
                        // full one rather than zero.
                        mNewVehSpeed = mMaxVehSpeed;
                    }
                    if (mNewVehSpeed >= (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange)
                    {
                        mLaneChangeTime10--;
                    }
                    else
                    {
                        mLaneChangeTime10 -= mNewVehSpeed / (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gMinSpeedForLaneChange;
                    }
                }
            }
        }

        /// <summary>
        /// Hands the vehicle to the next link on its route. It records the link, lane, direction
        /// and destination-lane range it leaves, and takes the new position from
        /// GetRouteLinkPosition. It then clears per-link flags, carrying a few over, and cancels
        /// any lane change in progress. A direction value above 6 or a missing next link sets
        /// mNewNodeId to 0.
        /// </summary>
        private void MoveToNewLink()
        {
            if ((byte)mVehRouteDirections[1] > 6)
            {
                mNewNodeId = 0;
                return;
            }
            int curveEntryNegativeDist;
            TLink link;
            eVehFlags oldFlags;
            double prevLinkLength = 0.0;
            int newDist = 0;
            link = (TLink)mVehRouteLinks[1];
            mPrevLink = link;
            prevLinkLength = link.Geometry.InputLinkLength;
            curveEntryNegativeDist = link.mLanes[mCurLaneId].Geometry.LaneExitToCurveEntryNegativeDist;
            // The ref arguments receive the new lane, link distance, node path and newDist.
            link = (TLink)GetRouteLinkPosition(ref mNewLaneId, ref mNewLinkDistance, ref mNewNodePathId, ref newDist, 2, true, 0);
            // This is the distance relative to where the old lane's curve entry sits. For example,
            // a 200 length, a curve-entry offset of 10 and newDist 195 give -5.
            mDistToZero = (double)newDist - (prevLinkLength - (double)curveEntryNegativeDist);
            mLastNodeId = mCurNodeId;
            if (link != null)
                mLastApproachId = link.mLinkApproachId;
            mLastDir = mVehRouteDirections[1];
            mLastLaneId = mCurLaneId;
            // The destination lane range is read from the old lane for the direction just driven,
            // before any state moves on.
            mLastMinDestLaneId = ((TLink)mPrevLink).mLanes[mCurLaneId].Geometry.MinDestLaneId[(byte)mLastDir];
            mLastMaxDestLaneId = ((TLink)mPrevLink).mLanes[mCurLaneId].Geometry.MaxDestLaneId[(byte)mLastDir];
            mOrigTurnSpeed = mVehRouteTurnSpeed[1];
            oldFlags = mNewVehFlags;
            // oldFlags keeps the previous bits so the selected states can be carried into the new
            // link below.
            mNewVehFlags &= ~(eVehFlags.VF_TRAFFIC_LIGHT_GREEN | eVehFlags.VF_PATH_CHG_PLANNING_COMPLETED | eVehFlags.VF_POSITION | eVehFlags.VF_VEHICLE_ALONGSIDE_N3 | eVehFlags.VF_VEHICLE_ALONGSIDE | eVehFlags.VF_CHANNELIZED_LC | eVehFlags.VF_DESIRED_LEFT_LC | eVehFlags.VF_DESIRED_RIGHT_LC | eVehFlags.VF_OLC_RIGHT_IS_ALLOWED | eVehFlags.VF_OLC_LEFT_IS_ALLOWED | eVehFlags.VF_ANTIC_LEFT_LC | eVehFlags.VF_ANTIC_RIGHT_LC | eVehFlags.VF_CHANNELIZED_TO_LANES | eVehFlags.VF_BEING_CHANNELIZED | eVehFlags.VF_POSITION_IN_ROUNDABOUT | eVehFlags.VF_POSITION_IN_CENTER_LANE | eVehFlags.VF_WAITING_ROUND_ABOUT | eVehFlags.VF_CYCLE_LN_GEOMETRY);
            if ((oldFlags & eVehFlags.VF_TRAFFIC_LIGHT_GREEN) == eVehFlags.VF_TRAFFIC_LIGHT_GREEN && InDirectionToRTI(1))
            {
                mNewVehFlags |= eVehFlags.VF_CYCLE_LN_GEOMETRY;
            }
            // A completed path-change plan becomes VF_TRAFFIC_LIGHT_GREEN. The plan flag itself
            // survives only in a roundabout, and otherwise channelizing becomes
            // VF_VEHICLE_ALONGSIDE. Without a completed plan, alongside becomes
            // VF_VEHICLE_ALONGSIDE_N3.
            if ((oldFlags & eVehFlags.VF_PATH_CHG_PLANNING_COMPLETED) == eVehFlags.VF_PATH_CHG_PLANNING_COMPLETED)
            {
                mNewVehFlags |= eVehFlags.VF_TRAFFIC_LIGHT_GREEN;
                if ((oldFlags & eVehFlags.VF_POSITION_IN_ROUNDABOUT) == eVehFlags.VF_POSITION_IN_ROUNDABOUT)
                    mNewVehFlags |= eVehFlags.VF_PATH_CHG_PLANNING_COMPLETED;
                else if ((oldFlags & eVehFlags.VF_BEING_CHANNELIZED) == eVehFlags.VF_BEING_CHANNELIZED)
                    mNewVehFlags |= eVehFlags.VF_VEHICLE_ALONGSIDE;
            }
            else if ((oldFlags & eVehFlags.VF_VEHICLE_ALONGSIDE) == eVehFlags.VF_VEHICLE_ALONGSIDE)
            {
                mNewVehFlags |= eVehFlags.VF_VEHICLE_ALONGSIDE_N3;
            }
            if (link != null)
            {
                mNewLinkId = link.mLinkApproachId;
                mNewNodeId = link.mLinkNodeId;
            }
            else
            {
                mNewNodeId = 0;
            }
            // Resetting the offset and counter drops any unfinished lane change, so the vehicle
            // starts the new link centred in its lane.
            mNewLaneOffset = 0.0;
            mLaneChangeTime10 = 0.0;
        }
    }
}
