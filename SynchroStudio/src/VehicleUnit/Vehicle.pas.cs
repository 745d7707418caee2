/*
 * Decides and starts lane changes for a simulated vehicle, chooses its destination lane index,
 * counts and weights queued vehicles ahead per lane, finds neighbors ahead, dices route turn
 * directions, refreshes per-step speeds and headway, and builds the outline used to draw it.
 * StartLaneChange calls CalcLaneChangeDirection, which records its decision only as merge, signal,
 * mandatory and anticipatory bits in mNewVehFlags. StartLaneChange then reads those bits, checks
 * storage lanes and CanEnterLink, and commits by storing the lane shift in mLaneChangeTime10.
 * GetDrawInfo calls CalculateVehCoordinates for the body line before placing corners and colour.
 * Route arrays are read from index 1, and a direction of LN_NONE or later marks the end of the
 * known route.
 */
using CommonConstants;
using CommonEnumerations;
using GrapHelpUnit;
using Ispirer.AdditionalClasses;
using LaneCurveUnit;
using LaneUserTypes;
using LineCalcFloatUnit;
using LinkUnit;
using log4net;
using NetUnit;
using NetManagerUnit;
using SimVehShapesUnit;
using Synchro.Utilities;
using BendMatrixUnit;
using System;
using static CommonConstants.CommonConstantsUnit;

namespace VehicleUnit
{
public partial class TVehicle
{

// PROCEDURE TVehicle.CalcLaneChangeDirection;
private void CalcLaneChangeDirection()
{
    int tsignedInteger;
    SIM_ChangeLaneDirection temp_dir;
    SIM_NeighborVehType temp_n_type;
    int i;
    double tsignedDouble;
    double look_ahead_dist;
    TLink l;
    TVehicle pos_v, follower;
    double h;
    int target_lane;
    bool caf_found;
    bool lwf_found;
    bool sf_found;
    bool rwf_found;
    bool oth_found;
    double caf_length;
    double othlwf_length;
    i = 0;
    // A nonzero mLaneChangeTime10 means a change is already committed; StartLaneChange stores the
    // lane shift there, so no new direction is worked out until it is cleared.
    if (mLaneChangeTime10 != 0)
    {
        return;
    }
    // Route step 1 is the link the vehicle is on; h below is measured along it.
    l = (TLink)mVehRouteLinks[1];
    pos_v = null;
    follower = null;
    caf_found = false;
    lwf_found = false;
    sf_found = false;
    rwf_found = false;
    oth_found = false;
    caf_length = 0;
    othlwf_length = 0;
    // h is the distance left before this lane's path curve entry. It feeds the mandatory check,
    // the anticipatory start, the signal zone and the positioning comparison further down.
    h = l.DistanceToPathCurveEntry(mVehLinkDistance, mCurLaneId, InDirectionToRTI(1));
    // Throttle: after one evaluation has set VF_LANE_CALCED, a moving vehicle re-evaluates only
    // when network time is a multiple of 5, and a stopped one only on multiples of 10. For
    // example, at time 12 a moving vehicle returns, because 12 % 5 = 2.
    if ((mNewVehFlags & eVehFlags.VF_LANE_CALCED) == eVehFlags.VF_LANE_CALCED)
    {
        if (mVehSpeed > gStopMovingSpeed)
        {
            if (NetManagerUnitUnit.gNetManager.NetworkTime() % 5 != 0)
            {
                return;
            }
        }
        /* prevent vehicle from hopping left to right to left ... */
        else if (NetManagerUnitUnit.gNetManager.NetworkTime() % 10 != 0)
        {
            return;
        }
    }
    // Every earlier decision bit is dropped before re-deciding, so a stale merge or signal cannot
    // outlive this evaluation.
    mNewVehFlags = mNewVehFlags & ~(eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LEFT_SIG | eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC);
    mNewVehFlags = mNewVehFlags | eVehFlags.VF_LANE_CALCED;
    mOLC_Requested = false;
    // h is rounded half-to-even to an integer first, so 12.5 is passed as 12.
    temp_dir = MandatoryChangeLaneDirection(System.Convert.ToInt32(Math.Round(h, System.MidpointRounding.ToEven)));
    if (temp_dir != SIM_ChangeLaneDirection.SIM_CHANGE_LANE_NONE)
    {
        var savedDir = temp_dir;
        if (temp_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT)
        {
            mNewVehFlags |= (eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC);
            // Lane ids grow to the right, so the mandatory target lane is the current lane plus
            // one to the right or minus one to the left.
            i = mCurLaneId + 1;
        }
        else if (temp_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
        {
            mNewVehFlags |= (eVehFlags.VF_LEFT_SIG | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC);
            i = mCurLaneId - 1;
        }
        if ((mNewVehFlags & eVehFlags.VF_LC_MAND) == eVehFlags.VF_LC_MAND)
        {
            // Both branches above set VF_LC_MAND. Positioning distances and speeds are adjusted
            // toward the target lane i before any space checks.
            AdjustMandPosDistSpeeds(savedDir, i);
        }
    }
    if ((mNewVehFlags & eVehFlags.VF_LC_MAND) != eVehFlags.VF_LC_MAND)
    {
        // Anticipatory (optional, early) changes are considered only when no mandatory change was
        // found.
        StartAnticipitoryLaneChange(h);
    }
    // Close to the curve entry, the signal is forced to match the step-1 turn and the opposite
    // signal is cleared. This does not change the merge bits.
    if (h < gMinLaneChangeDist * 10)
    {
        switch (mVehRouteDirections[1])
        {
            case GrapHelpUnit.DirectionEnum.LN_LEFT:
            case GrapHelpUnit.DirectionEnum.LN_LEFT_THRU:
            case GrapHelpUnit.DirectionEnum.LN_LEFT_RIGHT:
                mNewVehFlags = (mNewVehFlags | eVehFlags.VF_LEFT_SIG) & ~eVehFlags.VF_RIGHT_SIG;
                break;
            case GrapHelpUnit.DirectionEnum.LN_RIGHT:
            case GrapHelpUnit.DirectionEnum.LN_RIGHT_THROUGH:
                mNewVehFlags = (mNewVehFlags | eVehFlags.VF_RIGHT_SIG) & ~eVehFlags.VF_LEFT_SIG;
                break;
        }
    }
    if ((mNewVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT)
    {
        temp_dir = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT;
    }
    else if ((mNewVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT)
    {
        temp_dir = SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT;
    }
    else
    {
        // With no merge bit set, no lane change is wanted; only the signal bits from above may
        // remain.
        return;
    }
    if (mVehLinkDistance < 0 && l.mMergeRightAddedLanesNumber > 0)
    {
        // target_lane is the last lane left of the merge-right added lanes and the right storage
        // lanes. For example, 5 exit lanes, 1 storage lane and 1 added lane give 5 - 1 - 1 - 1 =
        // 2.
        target_lane = l.mLinkLanesNumberAtExit - l.mRightStorageLanesNum - l.mMergeRightAddedLanesNumber - 1;
        // While the link distance is negative, a right merge that has already reached that lane,
        // or a left merge from the lane just right of it, is dropped. VF_LC_MAND is kept.
        if ((temp_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT) && (mCurLaneId == target_lane))
        {
            mNewVehFlags = mNewVehFlags & ~(eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LEFT_SIG | eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_LC_ANTIC);
            return;
        }
        else if ((temp_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT) && (mCurLaneId == target_lane + 1))
        {

            mNewVehFlags = mNewVehFlags & ~(eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LEFT_SIG | eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_LC_ANTIC);
            return;
        }
    }
    if ((mNewVehFlags & eVehFlags.VF_LC_MAND) == eVehFlags.VF_LC_MAND)
    {
        // Mandatory changes skip the space and look-ahead checks below; StartLaneChange still has
        // to pass CanEnterLink.
        return;
    }
    // A vehicle standing within gMaxLength10 of the stop bar gives up an optional merge. Both
    // sides of the single & are always evaluated.
    if ((mVehSpeed == 0 & mDistToStopBar[1] <= gMaxLength10))
    {
        mNewVehFlags = mNewVehFlags & ~(eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LEFT_SIG | eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_LC_ANTIC);
        return;
    }
    target_lane = mCurLaneId;
    if ((mNewVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT)
    {
        target_lane = mCurLaneId - 1;
    }
    else if ((mNewVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT)
    {
        target_lane = mCurLaneId + 1;
    }
    // The look-ahead distance is computed only when moving. At or below gMinSpeedForLaneChange it
    // is fixed. When hard braking for the whole gMinLaneChangeTime still leaves the speed above
    // the minimum, it is the average of start and end speed times that time, over 20. For example,
    // speed 200, time 30 and deceleration 2 give an end speed of 140 and (200 + 140) * 30 / 20 =
    // 510.
    if (mVehSpeed > gStopMovingSpeed)
    {
        if (mVehSpeed <= gMinSpeedForLaneChange)
        {
            look_ahead_dist = gMinLaneChangeDist;
        }
        else if (mVehSpeed > gMinSpeedForLaneChange + gMinLaneChangeTime * gVehHardDeceleration)
        {
            tsignedDouble = mVehSpeed - gMinLaneChangeTime * gVehHardDeceleration;
            look_ahead_dist = (mVehSpeed + tsignedDouble) * gMinLaneChangeTime / (2 * 10);
        }
        else
        {
            // Middle case: brake for tsignedInteger steps down to the minimum speed, then hold it.
            // For example, speed 100, minimum 80, deceleration 5 and time 30 give 4 steps and
            // ((180 / 2) * 4 + 26 * 80) / 10 = 244.
            tsignedInteger = System.Convert.ToInt32(Math.Round((mVehSpeed - gMinSpeedForLaneChange) / gVehHardDeceleration, System.MidpointRounding.ToEven));
            look_ahead_dist = ((mVehSpeed + gMinSpeedForLaneChange) / 2 * tsignedInteger + (gMinLaneChangeTime - tsignedInteger) * gMinSpeedForLaneChange) / 10;
        }
        // The loop checks every neighbour slot from SIM_VEH_AHEAD through SIM_LWF_OTH on route
        // step 1. Empty slots, and neighbours beyond the look-ahead plus gMaxLength10, are
        // skipped.
        for (temp_n_type = SIM_NeighborVehType.SIM_VEH_AHEAD; temp_n_type <= SIM_NeighborVehType.SIM_LWF_OTH; temp_n_type += 1)
        {
            if ((mRouteNeighborVehs[1][(int)temp_n_type] == null) || mRouteNeighborVehs[1][(int)temp_n_type].mVehLinkDistance > mVehLinkDistance + look_ahead_dist + gMaxLength10)
            {
                continue;
            }
            // If the room that neighbour leaves behind it ends short of where this vehicle would
            // be after the look-ahead, the optional merge is cancelled at once.
            if (mVehLinkDistance + look_ahead_dist > mRouteNeighborVehs[1][(int)temp_n_type].AvailableDistBehindVehicle(mVehLinkDistance + look_ahead_dist + 1, 1))
            {
                mNewVehFlags = mNewVehFlags & ~(eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_LEFT_SIG | eVehFlags.VF_RIGHT_SIG | eVehFlags.VF_LC_ANTIC);
                return;
            }
        } /* for temp_n_type... */
    }
    // IsSpace fills pos_v, follower, the found flags and the two lengths through ref. The same
    // values are then handed to AdjustPosDist_OptionalLC_Speeds, whichever deceleration is chosen.
    if (!IsSpace(mCurLaneId, target_lane, ref pos_v, ref follower, ref caf_found, ref lwf_found, ref sf_found, ref oth_found, ref rwf_found, ref caf_length, ref othlwf_length))
    {
        // Without space, hard deceleration is used when the lane's positioning distance is
        // positive and shorter than h, when it is zero while a lane shift is pending, or when the
        // change is anticipatory. Otherwise normal deceleration is used and the method returns. In
        // both cases the merge bits stay set for StartLaneChange.
        if (((mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist > 0) && (mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist < h)) || ((mRouteChangeLaneDistances[1, mCurLaneId].mPositioningDist == 0) && (target_lane != mCurLaneId)) || ((mNewVehFlags & eVehFlags.VF_LC_ANTIC) == eVehFlags.VF_LC_ANTIC))
        {
            AdjustPosDist_OptionalLC_Speeds(gVehHardDeceleration, pos_v, follower, caf_found, lwf_found, caf_length, othlwf_length, sf_found, oth_found);
        }
        else
        {
            if ((mNewVehFlags & eVehFlags.VF_LC_ANTIC) != eVehFlags.VF_LC_ANTIC)
            {
                AdjustPosDist_OptionalLC_Speeds(gVehNormalDeceleration, pos_v, follower, caf_found, lwf_found, caf_length, othlwf_length, sf_found, oth_found);
                return;
            }
        }
    }
    else
    {
        // With space, anticipatory changes still brake hard and others normally, so speeds are
        // adjusted either way.
        if ((mNewVehFlags & eVehFlags.VF_LC_ANTIC) == eVehFlags.VF_LC_ANTIC)
        {
            AdjustPosDist_OptionalLC_Speeds(gVehHardDeceleration, pos_v, follower, caf_found, lwf_found, caf_length, othlwf_length, sf_found, oth_found);
        }
        else
        {
            AdjustPosDist_OptionalLC_Speeds(gVehNormalDeceleration, pos_v, follower, caf_found, lwf_found, caf_length, othlwf_length, sf_found, oth_found);
        }
    }
}

// PROCEDURE TVehicle.CalculateLaneChoice(check_space_on_next_link: Boolean);
private void CalculateLaneChoice(Boolean check_space_on_next_link)
{
    int link_move_min_lane_id;
    int link_move_max_lane_id;
    int allowed_lane_id;
    TLink tLeftCurrentLink;
    GrapHelpUnit.DirectionEnum move;

    // Without a turn at route step 1 there is nothing to choose, and mDestLanesChoiceIndex is left
    // as it was.
    if (mVehRouteDirections[1] >= GrapHelpUnit.DirectionEnum.LN_NONE)
    {
        return;
    }
    if (mCurLaneId < 0)
    {
        mDestLanesChoiceIndex = 0;
        return;
    }
    // When next-link space is checked, the previous index is kept unless a new one is computed,
    // because the negative-result return further down leaves it untouched.
    if (!check_space_on_next_link)
    {
        mDestLanesChoiceIndex = 0;
    }
    TLink tCurrentLink = (TLink)mVehRouteLinks[1];
    move = RouteDirection(1);
    // These are the lowest and highest destination lanes reachable from the current lane for the
    // step-1 move. The final index is stored relative to the original lowest lane.
    link_move_min_lane_id = tCurrentLink.mLanes[mCurLaneId].mMinDestLaneId[(int)move];
    link_move_max_lane_id = tCurrentLink.mLanes[mCurLaneId].mMaxDestLaneId[(int)move];
    int lane_id = link_move_min_lane_id;
    int orig_link_move_min_lane_id = link_move_min_lane_id;
    if (link_move_min_lane_id < link_move_max_lane_id)
    {
        Boolean changed_min_lane_id_due_to_ML = false;
        // The link at route step 2 decides which narrowing applies. If it has merge-right added
        // lanes, or the step-1 move is right or right-through, the range is clipped to the lanes
        // where step 2 allows mandatory entry; otherwise it is clipped to the lanes that allow a
        // positioning distance.
        tLeftCurrentLink = (TLink)mVehRouteLinks[2];
        if (tLeftCurrentLink != null)
        {
            if (tLeftCurrentLink.mMergeRightAddedLanesNumber > 0)
            {
                changed_min_lane_id_due_to_ML = true;
            }
            move = mVehRouteDirections[1];
            if (move == GrapHelpUnit.DirectionEnum.LN_RIGHT || move == GrapHelpUnit.DirectionEnum.LN_RIGHT_THROUGH)
            {
                changed_min_lane_id_due_to_ML = true;
            }
        }
        if (changed_min_lane_id_due_to_ML)
        {
            allowed_lane_id = FirstEntryLaneMandAllowed(2);
            if (allowed_lane_id > link_move_min_lane_id)
            {
                // Math.Min and Math.Max keep min no larger than max. For example, range 1..3 with
                // first allowed lane 5 becomes 3..3, and a later allowed-max of 4 leaves it there.
                link_move_min_lane_id = Math.Min(link_move_max_lane_id, allowed_lane_id);
            }
            allowed_lane_id = LastEntryLaneMandAllowed(2);
            if (allowed_lane_id < link_move_max_lane_id)
            {
                link_move_max_lane_id = Math.Max(link_move_min_lane_id, allowed_lane_id);
            }
        }
        else
        {
            allowed_lane_id = MinLaneAllowingPositioningDist(2);
            if (allowed_lane_id > link_move_min_lane_id)
            {
                link_move_min_lane_id = Math.Min(link_move_max_lane_id, allowed_lane_id);
            }
            allowed_lane_id = MaxLaneAllowingPositioningDist(2);
            if (allowed_lane_id < link_move_max_lane_id)
            {
                link_move_max_lane_id = Math.Max(link_move_min_lane_id, allowed_lane_id);
            }
        }

        // The lowest lane is the default; right and right-through moves take the highest lane
        // instead.
        lane_id = link_move_min_lane_id;
        if (link_move_min_lane_id < link_move_max_lane_id)
        {
            move = mVehRouteDirections[1];
            if ((move == GrapHelpUnit.DirectionEnum.LN_RIGHT) || (move == GrapHelpUnit.DirectionEnum.LN_RIGHT_THROUGH))
            {
                lane_id = link_move_max_lane_id;
            }
            if (check_space_on_next_link)
            {
                if (!changed_min_lane_id_due_to_ML)
                {
                    // The vehicle-count choice is used only when the range was not clipped by the
                    // mandatory entry lanes. A negative answer leaves mDestLanesChoiceIndex
                    // unchanged.
                    lane_id = NextLinkLaneChoiceByVehCount(orig_link_move_min_lane_id, link_move_min_lane_id, link_move_max_lane_id);
                    if (lane_id < 0)
                    {
                        return;
                    }
                }
            }
        }
    }
    // The index is relative to the unclipped minimum. For example, an original minimum of 1 and a
    // chosen lane of 3 give 2.
    mDestLanesChoiceIndex = lane_id - orig_link_move_min_lane_id;
}

// PROCEDURE TVehicle.CalculateVehCoordinates(interplt: Integer);
private void CalculateVehCoordinates(int interplt, ref LineInfoF li, ref GrapHelpUnit.DirectionEnum route_direction)
{
    LineInfoF li1 = default(LineInfoF);
    GrapHelpUnit.DirectionEnum tMove = GrapHelpUnit.DirectionEnum.LN_NONE;
    int lane_distance = 0;
    double drawLane = 0;
    LineInfoF li0 = default(LineInfoF);
    int lane_distance2;
    TLink tNextLink = null;
    int orig_curve_length;
    PointInfoF offset;
    double shiftlat;
    double shiftlong;
    int veh_curve_id = 0;
    CalculateVehCoordinates_AdjDist AdjDist = null;

    // AdjDist moves the measuring point back by shift_back, and its second call continues from the
    // first. If the point lands before the start of the entry curve it is carrying, it switches to
    // the source link and lane, drops the curve id and converts the distance into that link's
    // measure.
    AdjDist = delegate (int shift_back)
    {
        int old_curve_length = 0;
        TNodePathCurve tPathLaneCurveToCheck = new TNodePathCurve();
        int min_lane_curve_length = 0;

        lane_distance = lane_distance - shift_back;
        if (veh_curve_id >= 0)
        {

            // min_lane_curve_length is the negated exit-to-entry distance of the path, floored at
            // 0.
            min_lane_curve_length = Math.Max(0, -tNextLink.mLanes[(int)Math.Truncate(drawLane)].mLaneEntryNodePaths[veh_curve_id].mNodePathExitToLaneEntry);
            old_curve_length = tNextLink.mLanes[(int)Math.Truncate(drawLane)].GetExtendedCurveLength(veh_curve_id);
            if ((lane_distance < min_lane_curve_length) && (lane_distance < min_lane_curve_length - old_curve_length))
            {
                GrapHelpUnit.GrapHelpUnitUnit.Assert((veh_curve_id < tNextLink.mLanes[(int)Math.Truncate(drawLane)].mLaneEntryCurvesNumber), "origCurveProblem");
                tPathLaneCurveToCheck = tNextLink.mLanes[(int)Math.Truncate(drawLane)].mLaneEntryNodePaths[veh_curve_id];
                tNextLink = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[tPathLaneCurveToCheck.mPathNodeId].mNodeLinks[tPathLaneCurveToCheck.mSourceApproachId];
                drawLane = tPathLaneCurveToCheck.mSourceLaneId;
                veh_curve_id = -1;
                lane_distance += tPathLaneCurveToCheck.mSourceLaneEntryToDestLaneEntry;
            }
        }
    };

    // With no current node, or no previous node when interpolating, li and route_direction are
    // returned unchanged.
    if ((mCurNodeId == 0) || ((interplt < 100) && (mPrevNodeId == 0)))
    {
        return;
    }
    tNextLink = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[mCurNodeId].mNodeLinks[mCurLinkId];
    // interplt is a percentage between the previous and current simulation states. For example,
    // previous distance 1000, current 1200 and interplt 25 give a lane distance of 1050.
    if (interplt < 100)
    {
        TLink tPrevLink = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[mPrevNodeId].mNodeLinks[mPrevLinkId];
        drawLane = mPrevLaneId + mPrevLaneOffset;
        veh_curve_id = mPrevCurveId;
        tMove = mPrevRouteDirection;
        if (mCurNodeId == mPrevNodeId)
        {
            lane_distance = System.Convert.ToInt32(Math.Round(mPrevDistance10 + (mVehLinkDistance - mPrevDistance10) * interplt / 100, System.MidpointRounding.ToEven));
            // During a lane change the drawn lane is fractional. For example, lane 2 to lane 3 at
            // interplt 50 gives 2.5; the curve id is dropped so FindPoint uses plain lane
            // geometry.
            if (mCurLaneId + mVehLaneOffset != (mPrevLaneId + mPrevLaneOffset))
            {
                drawLane = mPrevLaneId + mPrevLaneOffset + (mCurLaneId + mVehLaneOffset - (mPrevLaneId + mPrevLaneOffset)) * interplt / 100;
                veh_curve_id = -1;
            }
        }
        else
        {
            if (mVehNodePathId < 0)
            {
                // Without a node path after a node change, the position is extrapolated on the
                // previous link. For example, previous distance 500, speeds 100 and 140, and
                // interplt 50 give 500 + 240 * 50 / 400 = 530.
                lane_distance = System.Convert.ToInt32(Math.Round(mPrevDistance10 + (mVehSpeed + mPrevVehSpeed) * interplt / 400, System.MidpointRounding.ToEven));
                tNextLink = tPrevLink;
            }
            else
            {
                // The current distance is extended by the source-to-destination entry length so it
                // shares the previous link's measure. After interpolating, the extension is
                // subtracted again to return to the next link's measure.
                lane_distance2 = tNextLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mSourceLaneEntryToDestLaneEntry;
                lane_distance = System.Convert.ToInt32(Math.Round(mPrevDistance10 + (mVehLinkDistance + lane_distance2 - mPrevDistance10) * interplt / 100, System.MidpointRounding.ToEven));
                lane_distance = lane_distance - lane_distance2;
                drawLane = mCurLaneId + mVehLaneOffset;
                tMove = mVehRouteDirections[1];
                veh_curve_id = mVehNodePathId;
            }
        }
    }
    else
    {
        lane_distance = System.Convert.ToInt32(Math.Round(mVehLinkDistance, System.MidpointRounding.ToEven));
        drawLane = mCurLaneId + mVehLaneOffset;
        veh_curve_id = mVehNodePathId;
        tMove = mVehRouteDirections[1];
    }

    route_direction = tMove;

    // The front point is placed length/5 behind the link distance, and the rear point 3/5 of the
    // length further back. With length 50 and distance d, they sit at d - 10 and d - 40.
    AdjDist.Invoke(mVehLength / 5);
    // FindPoint also returns a second point into li0.p2 and li1.p2; these are used only when the
    // line turns out too short.
    tNextLink.FindPoint(lane_distance, (int)Math.Truncate(drawLane), drawLane - Math.Truncate(drawLane), veh_curve_id, ref li.p2, ref li0.p2);
    AdjDist(mVehLength - mVehLength * 2 / 5);
    tNextLink.FindPoint(lane_distance, (int)Math.Truncate(drawLane), drawLane - Math.Truncate(drawLane), veh_curve_id, ref li.p1, ref li1.p2);

    LineCalcFloatUnitUnit.CalcLineInfoF(ref li);
    orig_curve_length = mVehLength * 3 / 10;
    // If the computed line is shorter than 3/5 of the vehicle length (two times
    // orig_curve_length), it is rebuilt around its midpoint. Its direction becomes the average of
    // the unit vectors from the origin to li0.p2 and li1.p2; z is not shifted.
    if (li.length < 2 * orig_curve_length)
    {
        (li0.p1.x) = 0;
        li0.p1.y = 0;
        li0.p1.z = 0;
        (li1.p1.x) = 0;
        li1.p1.y = 0;
        li1.p1.z = 0;
        LineCalcFloatUnitUnit.CalcLineInfoF(ref li0);
        LineCalcFloatUnitUnit.CalcLineInfoF(ref li1);
        if ((li0.length == 0) || (li1.length == 0))
        {
            // A zero-length helper vector would divide by zero, so the short line is kept as it
            // is.
            return;
        }
        shiftlong = orig_curve_length * (li0.delX / li0.length + li1.delX / li1.length) / 2;
        shiftlat = orig_curve_length * (li0.delY / li0.length + li1.delY / li1.length) / 2;
        offset.x = (li.p2.x + li.p1.x) / 2;
        offset.y = (li.p2.y + li.p1.y) / 2;
        offset.z = (li.p2.z + li.p1.z) / 2;
        li.p1.x = offset.x - shiftlong;
        li.p1.y = offset.y - shiftlat;
        li.p2.x = offset.x + shiftlong;
        li.p2.y = offset.y + shiftlat;
        LineCalcFloatUnitUnit.CalcLineInfoF(ref li);
    }
}

// PROCEDURE TVehicle.CountVehsAhead(VAR lane_veh_counts: TaneStatArray; lane_min, lane_max: Integer; min_dist, max_dist: Double; veh_route_step: Integer);
private void CountVehsAhead(ref int[] lane_veh_counts, int lane_min, int lane_max, double min_dist, double max_dist, int veh_route_step)
{
    int orig_link_lane_id;
    int lid;
    double[] min_speed_per_target_lane = new double[SIM_MAX_LANE_ID + 1];
    int aheadlaneid;
    double max_link_to_look_distance;
    double ahead_link_dist = 0;
    TLink ltmp;
    int link_dist = 0, back_link_dist = 0;
    int search_link = 0;
    int search_inc = 0;
    TVehicle vptmp;
    double route_step_mean_speed;
    // Only the route-step link is scanned at first; counts and minimum speeds are reset for all of
    // its exit lanes, not just lane_min..lane_max.
    TLink ahead_link = (TLink)mVehRouteLinks[veh_route_step];

    if (ahead_link == null)
    {
        return;
    }
    route_step_mean_speed = mVehRouteLinksSpeed[veh_route_step];
    if (lane_min < 0)
    {
        lane_min = 0;
    }
    if (lane_max > ahead_link.mLinkLanesNumberAtExit - 1)
    {
        lane_max = ahead_link.mLinkLanesNumberAtExit - 1;
    }
    for (lid = 0; lid <= ahead_link.mLinkLanesNumberAtExit - 1; lid++)
    {
        lane_veh_counts[lid] = 0;
        min_speed_per_target_lane[lid] = route_step_mean_speed;
    }
    // Vehicles are walked backwards from the last sorted one. Those past max_dist are skipped, and
    // counting stops at the first one at or before min_dist.
    vptmp = ahead_link.LastSortedVeh();
    while (vptmp != null)
    {
        if (vptmp.mVehLinkDistance > max_dist)
        {
            vptmp = vptmp.mPrevVeh;
        }
        else
        {
            break;
        }
    }
    while (vptmp != null)
    {
        if (vptmp.mVehLinkDistance <= min_dist)
        {
            break;
        }
        else
        {
            orig_link_lane_id = vptmp.mCurLaneId;
            if (vptmp.mLaneChangeTime10 > 0)
            {
                // A vehicle with a positive mLaneChangeTime10 is counted one lane id higher than
                // its current lane.
                orig_link_lane_id++;
            }
            lane_veh_counts[orig_link_lane_id]++;
            min_speed_per_target_lane[orig_link_lane_id] = Math.Min(vptmp.mVehSpeed, min_speed_per_target_lane[orig_link_lane_id]);
            vptmp = vptmp.mPrevVeh;
        }
    }

    if (max_dist > ahead_link.mInputLinkLength)
    {
        Boolean routeLinkExists;
        // If max_dist reaches past this link, up to two further route steps are scanned, stopping
        // where the previous step has no direction.
        for (search_link = veh_route_step + 1; search_link <= veh_route_step + 2; search_link++)
        {
            routeLinkExists = false;
            if (mVehRouteDirections[search_link - 1] >= GrapHelpUnit.DirectionEnum.LN_NONE)
            {
                break;
            }
            for (aheadlaneid = lane_min; aheadlaneid <= lane_max; aheadlaneid++)
            {
                // For each lane in range, GetRouteLinkPosition returns the downstream link, its
                // offset in ahead_link_dist and, in search_inc, the lane on that link whose
                // vehicles count toward aheadlaneid.
                ltmp = (TLink)GetRouteLinkPosition(ref search_inc, ref ahead_link_dist, ref link_dist, ref back_link_dist, search_link, false, aheadlaneid - mCurLaneId);
                if (ltmp == null)
                {
                    break;
                }
                // The remaining look distance on that link is max_dist minus the part already
                // covered by this vehicle's own position relative to ahead_link_dist.
                max_link_to_look_distance = max_dist - (mVehLinkDistance - ahead_link_dist);
                vptmp = ltmp.FirstSortedVeh();
                while (vptmp != null)
                {
                    if (vptmp.mVehLinkDistance <= ahead_link_dist)
                    {
                        vptmp = vptmp.mNextVeh;
                    }
                    else
                    {
                        break;
                    }
                }
                while (vptmp != null)
                {
                    if (vptmp.mVehLinkDistance > max_link_to_look_distance)
                    {
                        break;
                    }
                    else
                    {
                        orig_link_lane_id = vptmp.mCurLaneId;
                        if (vptmp.mLaneChangeTime10 > 0)
                        {
                            orig_link_lane_id++;
                        }
                        if (orig_link_lane_id == search_inc)
                        {
                            lane_veh_counts[aheadlaneid]++;
                            min_speed_per_target_lane[aheadlaneid] = Math.Min(min_speed_per_target_lane[aheadlaneid], vptmp.mVehSpeed);
                        }
                        vptmp = vptmp.mNextVeh;
                    }
                }
                // The next route step is searched only if at least one lane's window runs past the
                // end of this link.
                if (max_link_to_look_distance > ltmp.mInputLinkLength)
                {
                    routeLinkExists = true;
                }
            }
            if (!routeLinkExists)
            {
                break;
            }
        }
    }
    for (lid = lane_min; lid <= lane_max; lid++)
    {
        if ((lane_veh_counts[lid] > 0) && (min_speed_per_target_lane[lid] < route_step_mean_speed))
        {
            // Counts on lanes slower than the step's mean speed are weighted by round(10 *
            // slowdown / mean). For example, mean 50 and minimum 20 give 6, so a count of 2
            // becomes 12. A minimum of 48 rounds 0.4 to 0 and zeroes the count.
            lane_veh_counts[lid] = lane_veh_counts[lid] * (int)Math.Round(10 * (route_step_mean_speed - min_speed_per_target_lane[lid]) / route_step_mean_speed, System.MidpointRounding.ToEven);
        }
    }
}

// PROCEDURE TVehicle.DiceRouteStepDirection(step: Integer);
private void DiceRouteStepDirection(int step)
{
    int tInput;
    int steps;

    // LN_NA stays in place if any earlier step has no direction, since the scan returns early.
    mVehRouteDirections[step] = GrapHelpUnit.DirectionEnum.LN_NA;
    tInput = 5;
    // tInput keeps 5 unless an earlier step link belongs to a TIntersection; the approach id of
    // the last such link is then used.
    for (steps = 1; steps <= step - 1; steps++)
    {
        if (mVehRouteDirections[steps] >= GrapHelpUnit.DirectionEnum.LN_NONE)
        {
            return;
        }
        TLink tLinkDirToDice = (TLink)mVehRouteLinks[steps];
        if (tLinkDirToDice.mOwnerTObject is UnsignalUnit.TIntersection)
        {
            tInput = tLinkDirToDice.mLinkApproachId;
        }
    }
    TLink tLinkToDice = (TLink)mVehRouteLinks[step];
    CommonEnumerations.eFleet fleet_id = VehicleUnitUnit.gVehTypes.GetFleetEnum(mVehicleType);
    // The direction is drawn per fleet of this vehicle type, from gNetManager.random3600() with
    // 3600 as the range argument.
    mVehRouteDirections[step] = tLinkToDice.DiceLinkLaneEnum(fleet_id, tInput, NetManagerUnitUnit.gNetManager.random3600(), 3600);
}

// PROCEDURE TVehicle.GetDrawInfo(interplt: Integer; prn: SIM_PaintingPrinting; var di: TDrawInfo);
private void GetDrawInfo(int interplt, SIM_PaintingPrinting prn, ref TDrawInfo di)
{

    double offset;
    StationInfoF tCurVehicleInfo = default(StationInfoF);
    GrapHelpUnit.DirectionEnum move = GrapHelpUnit.DirectionEnum.LN_NONE;

    // The vehicle is hidden unless it has a node and a non-negative lane, and also previous ones
    // when interpolating.
    di.bVisible = false;
    if ((mCurNodeId == 0) || ((interplt < 100) && (mPrevNodeId == 0)))
    {
        return;
    }
    if ((mCurLaneId < 0) || ((interplt < 100) && (mPrevLaneId < 0)))
    {
        return;
    }
    di.bVisible = true;
    CalculateVehCoordinates(interplt, ref di.li, ref move);

    // bkSta is minus one fifth of the length, using integer division. frntSta is the line length
    // minus bkSta. With length 50 and a line of 30, the stations are -10 and 40, exactly 50 apart.
    di.bkSta = (int)(-System.Convert.ToDouble(mVehLength / 5));
    /*
     di.frntSta := (di.li.length-di.bkSta); */
    di.frntSta = (int)Math.Round(System.Convert.ToDouble(di.li.length - di.bkSta), System.MidpointRounding.ToEven);
    offset = -System.Convert.ToDouble(VehicleUnitUnit.gVehTypes.GetWidth(mVehicleType)) / 2;
    tCurVehicleInfo.offset = offset;
    tCurVehicleInfo.station = di.frntSta;
    // pts[0] and pts[1] are front and back at minus half the width; pts[3] and pts[2] are back and
    // front at plus half the width.
    LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, tCurVehicleInfo, ref di.pts[0]);
    tCurVehicleInfo.station = (int)di.bkSta;
    LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, tCurVehicleInfo, ref di.pts[1]);
    offset = -offset;
    tCurVehicleInfo.offset = offset;
    LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, tCurVehicleInfo, ref di.pts[3]);
    tCurVehicleInfo.station = di.frntSta;
    LineCalcFloatUnitUnit.StationOffsetToPointF(di.li, tCurVehicleInfo, ref di.pts[2]);
    // The colour row is the painting/printing mode. The column is selected by vehColors: 0 fixed
    // column 2, 1 route direction, 2 driver type + 1, 3 vehicle type + 1, anything else payment.
    switch (NetManagerUnitUnit.gNetManager.vehColors)
    {
        case 0:
            di.color = NetManagerUnitUnit.gNetManager.msVehColors[(int)prn, 2];
            break;
        case 1:
            di.color = NetManagerUnitUnit.gNetManager.msVehColors[(int)prn, (int)move];
            break;
        case 2:
            di.color = NetManagerUnitUnit.gNetManager.msVehColors[(int)prn, mDriverType + 1];
            break;
        case 3:
            di.color = NetManagerUnitUnit.gNetManager.msVehColors[(int)prn, mVehicleType + 1];
            break;
        default:
            di.color = NetManagerUnitUnit.gNetManager.msVehColors[(int)prn, mPayment];
            break;
    }
    // Indicators and brake lights read mVehFlags, not mNewVehFlags, and show only when bVehSignal
    // is nonzero.
    di.bLeft = (NetManagerUnitUnit.gNetManager.bVehSignal != 0) && ((mVehFlags & eVehFlags.VF_LEFT_SIG) == eVehFlags.VF_LEFT_SIG);
    di.bRight = (NetManagerUnitUnit.gNetManager.bVehSignal != 0) && ((mVehFlags & eVehFlags.VF_RIGHT_SIG) == eVehFlags.VF_RIGHT_SIG);
    di.bBreak = (NetManagerUnitUnit.gNetManager.bVehSignal != 0) && ((mVehFlags & eVehFlags.VF_BREAK) == eVehFlags.VF_BREAK);
    di.id = mVehicleId;
}

// PROCEDURE TVehicle.GetVehicleAhead(VAR neighbor_vehs: TNeighborVehsArray; lane_change_dir: SIM_ChangeLaneDirection; max_dist: Double; in_direction_to_RTI: Boolean; lane: Integer);
private void GetVehicleAhead(ref TVehicle[] neighbor_vehs, SIM_ChangeLaneDirection lane_change_dir, double max_dist, Boolean in_direction_to_RTI, short lane)
{
    int shift;
    Boolean vehinRTI;
    TVehicle checkVeh;
    TLink tLinkTmp = (TLink)mVehRouteLinks[1];
    // Slots 1 to 3 are cleared first, so a neighbour left from an earlier call cannot survive.
    neighbor_vehs[1] = null;
    neighbor_vehs[2] = null;
    neighbor_vehs[3] = null;
    // Followers in mNextVeh order are scanned up to max_dist. Vehicles on the other side of the
    // RTI boundary from this one are skipped.
    for (checkVeh = mNextVeh; checkVeh != null; checkVeh = checkVeh.mNextVeh)
    {
        if (checkVeh.mVehLinkDistance > max_dist)
        {
            break;
        }
        vehinRTI = false;
        if (!VehOnRTI(mVehLinkDistance))
        {
            if (checkVeh.VehOnRTI(checkVeh.mVehLinkDistance))
            {
                vehinRTI = true;
            }
        }
        else
        {
            if (VehNotExitingRTI() && !(checkVeh.VehOnRTI(checkVeh.mVehLinkDistance)))
            {
                vehinRTI = true;
            }
        }
        // Also skipped: vehicles not heading to the RTI whose rear has passed the lane's split
        // point, and, on a circle-exit link, vehicles at or before distance 0.
        if (in_direction_to_RTI && !checkVeh.InDirectionToRTI(1) && ((checkVeh.mVehLinkDistance - checkVeh.mVehLength) >= (tLinkTmp.mInputLinkLength - tLinkTmp.mLanes[lane].mLaneExitToCurveEntryNegativeDist - tLinkTmp.RTSplitDist)))
        {
            vehinRTI = true;
        }
        if (tLinkTmp.mExitingCircle && (checkVeh.mVehLinkDistance <= 0))
        {
            vehinRTI = true;
        }
        if (!vehinRTI)
        {
            if (lane_change_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_LEFT)
            {
                shift = -1;
            }
            else if (lane_change_dir == SIM_ChangeLaneDirection.SIM_CHANGE_LANE_TO_RIGHT)
            {
                shift = 1;
            }
            else
            {
                shift = 0;
            }
            // The candidate is tested against the lane shifted by the change direction. Scanning
            // stops once SetVehAsNeighbor returns true.
            if (checkVeh.SetVehAsNeighbor(ref neighbor_vehs, (lane + shift), mVehLaneOffset, mLaneChangeTime10, true, false))
            {
                break;
            }
        }
    }
}

// PROCEDURE TVehicle.StartLaneChange;
    private void StartLaneChange()
    {
        Boolean space_for_overlap_move;
        double change_time;
        int shift;
        TLink tVehUpdateLink = (TLink)mVehRouteLinks[1];
        // A lane change may start only after the whole vehicle is on the link, or past the path
        // lane's entry offset plus its length when on an RTI path lane.
        if (OnRTIPathLane())
        {
            if (mVehLinkDistance < -tVehUpdateLink.mLanes[mCurLaneId].mLaneEntryNodePaths[mVehNodePathId].mNodePathExitToLaneEntry + mVehLength)
            {
                return;
            }
        }
        else if (mVehLinkDistance < mVehLength)
        {
            return;
        }
    double dsp = tVehUpdateLink.mInputLinkLength - mVehLinkDistance;
        // The direction decision comes back only through the merge bits; a left merge wins if both
        // bits were set.
        CalcLaneChangeDirection();
        if ((mNewVehFlags & eVehFlags.VF_MERGE_LEFT) == eVehFlags.VF_MERGE_LEFT)
        {
            shift = -1;
        }
        else if ((mNewVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT)
        {
            shift = 1;
        }
        else
        {
            return;
        }
        if (tVehUpdateLink.mLanes[mCurLaneId + shift] != null)
        {
            // If the target lane has storage and the vehicle is still farther from the link end
            // than storage plus taper minus its length, it may move only when dsp is under
            // gMinLaneChangeDist or under speed times gMinLaneChangeTime / 10. For example,
            // storage 300, taper 100 and length 50 give 350, so dsp 500 is checked.
            if ((tVehUpdateLink.mLanes[mCurLaneId + shift].mLaneStorageLength > 0) && (tVehUpdateLink.mLanes[mCurLaneId + shift].mLaneStorageLength + tVehUpdateLink.mLanes[mCurLaneId + shift].mTaper - mVehLength < dsp))
            {
                space_for_overlap_move = false;
                if (dsp < gMinLaneChangeDist)
                {
                    space_for_overlap_move = true;
                }
                if (dsp < mVehSpeed * gMinLaneChangeTime / 10)
                {
                    space_for_overlap_move = true;
                }
                if (!space_for_overlap_move)
                {
                    return;
                }
            }
        }
        if ((mNewVehFlags & eVehFlags.VF_MERGE_RIGHT) == eVehFlags.VF_MERGE_RIGHT)
        {
            if (tVehUpdateLink.mMergeRightAddedLanesNumber > 0)
            {
                // A right merge from the last lane before the added lanes waits until the vehicle
                // is a full length past the RTI position measured from link entry.
                if (mCurLaneId == tVehUpdateLink.mLinkLanesNumberAtExit - tVehUpdateLink.mRightStorageLanesNum - tVehUpdateLink.mMergeRightAddedLanesNumber - 1)
                {
                    if (mVehLinkDistance < tVehUpdateLink.mUpNodeToRTIDist - tVehUpdateLink.mNodeToLinkEntry + mVehLength)
                    {
                        return;
                    }
                }
            }
        }
        change_time = gVehMaxDeceleration;
        // gVehMaxDeceleration is passed as CanEnterLink's time argument; a refusal leaves the
        // flags set so the next step can try again.
        if (!CanEnterLink(mCurLaneId + shift, change_time, false, false))
        {
            return;
        }
        // Storing the shift (-1 or 1) commits the change and blocks CalcLaneChangeDirection.
        // Clearing VF_LANE_CALCED lets the next evaluation run without the time throttle.
        mLaneChangeTime10 = shift;
        mNewVehFlags = mNewVehFlags & ~(eVehFlags.VF_LC_MAND | eVehFlags.VF_LC_ANTIC | eVehFlags.VF_MERGE_LEFT | eVehFlags.VF_MERGE_RIGHT | eVehFlags.VF_LANE_CALCED);
    }

// PROCEDURE TVehicle.UpdateRouteRequirements;
    private void UpdateRouteRequirements()
    {
        GrapHelpUnit.DirectionEnum move;
        int tIndex;
        TLink tLinkTmp = (TLink)mVehRouteLinks[1];
        if (tLinkTmp == null)
        {
            return;
        }
        NodeSTUnit.TNode tLinkEntryNode = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[tLinkTmp.mLinkNodeId];
        move = RouteDirection(1);
        // At a TIntersection node, the headway factor comes from the lane group for the step-1
        // move, or 100 if there is no group; elsewhere it comes from the approach scenario. Values
        // of 0 or below become 100.
        if (tLinkEntryNode is UnsignalUnit.TIntersection)
        {
            if (tLinkTmp.mLinkApproach.lngrps[(int)move] == null)
            {
                mHWFactor = 100;
            }
            else
            {
                mHWFactor = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(tLinkTmp.mLinkApproach.lngrps[(int)move].mFheadwayFact);
            }
        }
        else
        {
            mHWFactor = tLinkTmp.mLinkApproach.approachScenario.appHeadway;
        }
        if (mHWFactor <= 0)
        {
            mHWFactor = 100;
        }
        for (tIndex = 1; tIndex <= CommonConstantsUnit.MAX_VEH_ROUTE_STEP; tIndex++)
        {
            tLinkTmp = (TLink)mVehRouteLinks[tIndex];
            if (tLinkTmp == null)
            {
                break;
            }
            // Speed factors are percentages. For example, link speed 50 with a factor of 90 gives
            // 45. The first step without a direction still gets its speeds, and then the loop
            // stops.
            mVehRouteLinksSpeed[tIndex] = tLinkTmp.GetLinkSpeed() * VehicleUnitUnit.gVehTypes.GetSpeedFactor(mDriverType) / 100d;
            move = mVehRouteDirections[tIndex];
            mVehRouteTurnSpeed[tIndex] = tLinkTmp.GetTurnSpeed(move, mDriverType);
            if (move >= GrapHelpUnit.DirectionEnum.LN_NONE)
            {
                break;
            }
        }
        // Route change-lane distances are recomputed last, after the per-step speeds and headway
        // factor have been refreshed.
        UpdateRouteChangeLaneDistances();
    }
}
}
