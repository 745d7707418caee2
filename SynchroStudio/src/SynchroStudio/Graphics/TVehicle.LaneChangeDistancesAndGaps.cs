/*
 * Derives per-route-step lane-change distance requirements for a vehicle and checks and negotiates
 * gaps in a target lane. UpdateRouteChangeLaneDistances finds the last usable route step and walks
 * backwards: it clears each step, recomputes it, and folds in the next step's already-final values
 * through UpdateChangeLaneDistancesUsingNextStep, so downstream requirements build up link by link
 * in mRouteChangeLaneDistances. IsSpace finds the vehicles ahead and behind in a target lane, on
 * this link, the next one or the previous one, and reports space flags and gaps by reference.
 * AdjustMandPosDistSpeeds and AdjustPosDist_OptionalLC_Speeds use such results to slow this
 * vehicle or a neighbour. CheckRemoveVehNewApproval withdraws route-step approval flags in
 * mNewVehFlags when nearby neighbours lack them.
 */
using System;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroDesktopSession = SynchroStudio.Common.SupportClasses.SynchroDesktopSession;

namespace SynchroStudio.Graphics
{
    public partial class TVehicle
    {
        /// <summary>
        /// Updates the mandatory change lane distances for the current route step based on the next route step.
        /// Uses the smallest distances over the destination lanes of the next step, reduced by the next link length.
        /// </summary>
        /// <param name="route_step">Current route step being processed</param>
        /// <param name="lane_id">Lane ID being processed</param>
        private void UpdateChangeLaneDistancesUsingNextStep(int route_step, int lane_id)
        {
            int minStopBarDist;
            int stopBarDist;
            int positioningDist;
            int positMandDist;
            int minPositioningDist;
            int minPositMandDist;
            int minDestLaneId;
            int maxDestLaneId;
            int nextLinkLength;

            // Step route_step + 1 is read below, so the last possible step has no successor to
            // combine with.
            if (route_step >= CommonConstants.MAX_VEH_ROUTE_STEP)
                return;

            TLink current_link = (TLink)mVehRouteLinks[route_step];
            if (current_link == null)
                return;

            DirectionEnum dir = mVehRouteDirections[route_step];
            // Only directions up to LN_RIGHT_TURN_2 are handled here; the direction's byte value
            // also indexes the destination lane range arrays below.
            if ((byte)dir > (byte)DirectionEnum.LN_RIGHT_TURN_2)
                return;

            // Get destination lane range for the direction
            minDestLaneId = current_link.mLanes[lane_id].Geometry.MinDestLaneId[(byte)dir];
            // These bound the inclusive range of lanes on the next link that this lane feeds for
            // the direction. If min exceeds max, the loop does not run and the Max calls at the
            // end leave this step unchanged.
            maxDestLaneId = current_link.mLanes[lane_id].Geometry.MaxDestLaneId[(byte)dir];

            TLink next_link = (TLink)mVehRouteLinks[route_step + 1];
            if (next_link == null)
                return;

            // Initialize minimum values
            minStopBarDist = 0;
            // These seeds only matter when the loop is empty; otherwise the first destination lane
            // overwrites them.
            minPositioningDist = 0;
            minPositMandDist = 0;

            for (int dest_lane_id = minDestLaneId; dest_lane_id <= maxDestLaneId; dest_lane_id++)
            {
                // Uses banker's rounding, so 120.5 becomes 120 and 121.5 becomes 122. If the link
                // is shorter than twice gMinLaneChangeDistAllow, it counts as 0, so the next
                // step's requirements carry over in full.
                nextLinkLength = (int)Math.Round(next_link.Geometry.InputLinkLength, MidpointRounding.ToEven);

                // Check if next link is too short for lane change
                if (nextLinkLength < SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDistAllow * 2)
                    nextLinkLength = 0;

                // Calculate distances adjusted by next link length
                stopBarDist = Math.Max(mRouteChangeLaneDistances[route_step + 1, dest_lane_id].mStopBarMandatoryDist - nextLinkLength, 0);
                // Each requirement of the next step is reduced by the next link's length, because
                // that stretch is driven there, and clamped at 0. For example, a positioning need
                // of 350 on a 200-long link leaves 150 for this link, and a need of 150 leaves 0.
                positMandDist = Math.Max(mRouteChangeLaneDistances[route_step + 1, dest_lane_id].mPositMandDist - nextLinkLength, 0);
                positioningDist = Math.Max(mRouteChangeLaneDistances[route_step + 1, dest_lane_id].mPositioningDist - nextLinkLength, 0);

                // Adjust for minimum allowed distances
                if (stopBarDist > 0)
                {
                    // Keeps the required distances spaced out. With stopBarDist 100 and
                    // gMinLaneChangeDistAllow 50, the mandatory positioning distance becomes at
                    // least 150 and the positioning distance at least 200.
                    positMandDist = Math.Max(positMandDist, stopBarDist + SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDistAllow);
                    positioningDist = Math.Max(positioningDist, stopBarDist + 2 * SynchroDesktopSession.ProjectModel.ProjectParameters.gMinLaneChangeDistAllow);
                }

                // The first destination lane seeds the minimums and later lanes can only lower
                // them. Each of the three minimums is taken on its own, so they may come from
                // different destination lanes.
                if (dest_lane_id == minDestLaneId)
                {
                    minStopBarDist = stopBarDist;
                    minPositioningDist = positioningDist;
                    minPositMandDist = positMandDist;
                }
                else
                {
                    minStopBarDist = Math.Min(stopBarDist, minStopBarDist);
                    minPositioningDist = Math.Min(positioningDist, minPositioningDist);
                    minPositMandDist = Math.Min(positMandDist, minPositMandDist);
                }
            }

            // Apply minimum values to current route step
            mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist = Math.Max(
                mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist, minStopBarDist);
            // Stored distances only grow. Max keeps the larger of this step's own requirement and
            // the one propagated from the next step.
            mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist = Math.Max(
                mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist, minPositioningDist);
            mRouteChangeLaneDistances[route_step, lane_id].mPositMandDist = Math.Max(
                mRouteChangeLaneDistances[route_step, lane_id].mPositMandDist, minPositMandDist);
        }

        /// <summary>
        /// Updates change lane distances for all route steps.
        /// Route steps are processed from the last one backwards.
        /// </summary>
        private void UpdateRouteChangeLaneDistances()
        {
            int route_step;
            // Stays 0 when step 1 has no link, in which case the backward loop below does not run.
            int lastRouteStep = 0;

            // Find the last valid route step
            for (route_step = 1; route_step <= CommonConstants.MAX_VEH_ROUTE_STEP; route_step++)
            {
                if ((TLink)mVehRouteLinks[route_step] == null)
                    break;
                // A step whose direction lies beyond LN_RIGHT_TURN_2 is still recorded as the last
                // step; only the steps after it are cut off.
                lastRouteStep = route_step;
                if ((byte)mVehRouteDirections[route_step] > (byte)DirectionEnum.LN_RIGHT_TURN_2)
                    break;
            }

            // Process route steps in reverse order
            for (route_step = lastRouteStep; route_step >= 1; route_step--)
            {
                // Walking backwards means step route_step + 1 is already final when
                // UpdateChangeLaneDistancesUsingNextStep reads it. A requirement several links
                // downstream therefore reaches step 1 reduced by each link length in between.
                DirectionEnum dir = mVehRouteDirections[route_step];

                // Initialize change lane distances to zero
                ZeroChangeLaneDistances(route_step);

                // Steps with other directions keep the zeros just written.
                if ((byte)dir <= (byte)DirectionEnum.LN_RIGHT_TURN_2)
                {
                    // Calculate change lane distances for current step
                    CalcChangeLaneDistances(route_step);

                    // The last possible step has no successor, so only its own distances and
                    // lane-allow adjustment apply.
                    if (route_step < CommonConstants.MAX_VEH_ROUTE_STEP)
                    {
                        // Find minimum and maximum lane IDs for mandatory distances
                        int minLaneId = MinMandatoryDistanceMinLaneId(route_step);
                        int maxLaneId = MinMandatoryDistanceMaxLaneId(route_step);

                        // Update distances using next route step
                        if (minLaneId < maxLaneId)
                        {
                            // Propagation runs only when the range returned by
                            // MinMandatoryDistanceMinLaneId/MaxLaneId spans more than one lane.
                            // With a single lane nothing is propagated, but that lane is still
                            // zeroed by the next call.
                            for (int lane_id = minLaneId; lane_id <= maxLaneId; lane_id++)
                            {
                                UpdateChangeLaneDistancesUsingNextStep(route_step, lane_id);
                            }
                        }

                        // Zero the lane with the smallest mandatory distances
                        ZeroLaneChangeDistancesWithMinMandatory(route_step, minLaneId, maxLaneId);
                    }

                    // Adjust lane allow distances
                    adjustLaneAllowDistances(route_step);
                }
            }
        }

        /// <summary>
        /// Sets all lane change distances to zero for the specified route step.
        /// </summary>
        /// <param name="route_step">Route step to clear</param>
        private void ZeroChangeLaneDistances(int route_step)
        {
            TLink link = (TLink)mVehRouteLinks[route_step];
            if (link == null)
                return;

            // Clears lanes 0 to LinkLanesNumberAtExit - 1 only; entries for higher lane ids keep
            // whatever they held.
            for (int lane_id = 0; lane_id <= link.Geometry.LinkLanesNumberAtExit - 1; lane_id++)
            {
                mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist = 0;
                mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist = 0;
                mRouteChangeLaneDistances[route_step, lane_id].mPositMandDist = 0;
            }
        }

        /// <summary>
        /// Zeros out the lane with minimum mandatory distance within a specific lane range.
        /// </summary>
        /// <param name="route_step">Route step containing the change lane distances</param>
        /// <param name="min_lane_id">Minimum lane ID to consider</param>
        /// <param name="max_lane_id">Maximum lane ID to consider</param>
        private void ZeroLaneChangeDistancesWithMinMandatory(int route_step, int min_lane_id, int max_lane_id)
        {
            int minStopBarDist = mRouteChangeLaneDistances[route_step, min_lane_id].mStopBarMandatoryDist;
            int minPositioningDist = mRouteChangeLaneDistances[route_step, min_lane_id].mPositioningDist;
            // Seeded from min_lane_id. The loop also starts there, so that lane's first comparison
            // changes nothing, and it wins whenever no other lane is strictly better.
            int minLane = min_lane_id;

            // Find lane with smallest mandatory distance
            if (min_lane_id < max_lane_id)
            {
                for (int lane_id = min_lane_id; lane_id <= max_lane_id; lane_id++)
                {
                    // Ranks lanes by stop-bar distance first and breaks ties by the smaller
                    // positioning distance. With lanes 1 and 2 at stop-bar 0 and 0 and positioning
                    // 80 and 40, lane 2 is chosen; full ties keep the earlier lane.
                    if (mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist < minStopBarDist)
                    {
                        minStopBarDist = mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist;
                        minPositioningDist = mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist;
                        minLane = lane_id;
                    }
                    else if (mRouteChangeLaneDistances[route_step, lane_id].mStopBarMandatoryDist == minStopBarDist &&
                             mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist < minPositioningDist)
                    {
                        minPositioningDist = mRouteChangeLaneDistances[route_step, lane_id].mPositioningDist;
                        minLane = lane_id;
                    }
                }
            }

            // Zero out the selected lane's distances
            mRouteChangeLaneDistances[route_step, minLane].mStopBarMandatoryDist = 0;
            // When min_lane_id >= max_lane_id no search runs and min_lane_id itself is cleared.
            mRouteChangeLaneDistances[route_step, minLane].mPositioningDist = 0;
            mRouteChangeLaneDistances[route_step, minLane].mPositMandDist = 0;
        }

        /// <summary>
        /// Computes (int)(avg + round(avg * variance / 100 * (r - 50)) / 100) * 10, with r from
        /// Random(100). For example, avg 3, variance 20 and r = 75 give 3 * 0.2 * 25 = 15, then 15
        /// / 100 = 0.15, then 3.15, which truncates to 3 and returns 30.
        /// </summary>
        private int GetOptionalLaneChangeTime()
        {

            return (int)(GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].AvgLaneChangeTime +
                  Math.Round(GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].AvgLaneChangeTime *
                  GraphicsConstants.gVehTypes.mDriverTypes[mDriverType].LaneChangeVariance / 100.0 *
                  (SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.Random.Random(100) - 50.0)) / 100.0) * 10;
        }

        /// <summary>
        /// IsSpace() determines if there is space for a vehicle to perform a lane change.
        /// - Intended lane is identified, check ahead and behind for vehicle
        /// - Returns true if free space, based on the distances each vehicle can move in relative to this vehicle
        /// </summary>
        /// <param name="currentlane">Current lane of the vehicle</param>
        /// <param name="targetlane">Target lane for lane change</param>
        /// <param name="AheadVeh">Vehicle ahead in target lane</param>
        /// <param name="BehindVeh">Vehicle behind in target lane</param>
        /// <param name="SpaceAhead">True if there's space ahead</param>
        /// <param name="SpaceBehind">True if there's space behind</param>
        /// <param name="AheadInNewLink">True if ahead vehicle is in new link</param>
        /// <param name="BehindInOldLink">True if behind vehicle is in old link</param>
        /// <param name="on_RTI">True if on an RTI path</param>
        /// <param name="AheadDist">Distance to vehicle ahead</param>
        /// <param name="BehindDist">Distance to vehicle behind</param>
        /// <returns>True if space exists for lane change without collision</returns>
        private bool IsSpace(int currentlane, int targetlane, ref TVehicle AheadVeh, ref TVehicle BehindVeh, ref bool SpaceAhead,
                             ref bool SpaceBehind, ref bool AheadInNewLink, ref bool BehindInOldLink, ref bool on_RTI,
                             ref double AheadDist, ref double BehindDist)
        {
            bool hasSpace;
            bool isTracking;
            bool checkRTI;
            TLink link;
            TLink otherLink;
            double pathDist = 0d;
            int nodePathId = 0;
            int otherLaneId = 0;
            double maxSpeed;
            double trackSpeed;
            TNodePathCurve nodePathCurve;
            int pathIndex;
            // Shared between the ahead and behind lookups. Only slot 1, the nearest vehicle found,
            // is read in this method.
            TVehicle[] vehInFrontTo3Behind = new TVehicle[4];

            // Initialize the output flags
            checkRTI = false;
            SpaceAhead = false;
            SpaceBehind = false;
            AheadInNewLink = false;
            BehindInOldLink = false;

            // Current route link
            link = (TLink)mVehRouteLinks[1];
            // otherLink stays null when the vehicle ahead is found on the current link. The ahead
            // processing below tests this to choose between same-link and next-link gap formulas.
            otherLink = null;
            pathIndex = 0;
            nodePathCurve = null;
            isTracking = false;

            // Determine if we need to check RTI path for space
            if (InDirectionToRTI(1))
            {
                // checkRTI is passed to the lookups beyond the link end and selects the RTI
                // variants of the AheadDist formulas below.
                checkRTI = true;  // Flag indicating RTI check is needed
                if (link.mLanes[targetlane] == null)
                {
                    // Target lane doesn't exist, check current lane path instead
                    if (currentlane < 0)
                        currentlane = targetlane;

                    // Get vehicle in front in current lane
                    GetVehInFront(ref vehInFrontTo3Behind, link, mVehicleId, currentlane, currentlane, mNewLinkDistance,
                         mNewVehSpeed, false, false);

                    // If no vehicle is found in the current lane, the target lane on this link is
                    // tried next. Only when both are empty does the search continue past the path
                    // curve entry.
                    if (vehInFrontTo3Behind[1] == null)
                    {
                        // No vehicle in current lane, check target lane
                        GetVehInFront(ref vehInFrontTo3Behind, link, mVehicleId, currentlane, targetlane, mNewLinkDistance,
                             mNewVehSpeed, false, false);
                        if (vehInFrontTo3Behind[1] == null)
                        {
                            // Calculate RTI curve entry distance for target lane
                            try
                            {
                                // If reading the target lane throws, targetlane falls back to
                                // currentlane. pathDist itself is recomputed by the next
                                // statement.
                                pathDist = link.mLanes[targetlane].Geometry.LaneExitToRTICurveEntryDist;
                            }
                            catch (Exception)
                            {
                                targetlane = currentlane;
                            }
                            // Get position on RTI path
                            pathDist = link.DistanceToPathCurveEntry(mNewLinkDistance + (double)mVehLength, targetlane, true);
                            // Resolves a downstream link and lane for the computed pathDist and
                            // updates pathDist, nodePathId and pathIndex by reference. otherLink
                            // is then non-null for the ahead processing.
                            otherLink = (TLink)GetRouteLinkPosition(ref otherLaneId, ref pathDist, ref nodePathId, ref pathIndex, 2, true, 0);
                            // The lane returned by the lookup is replaced with the target lane, so
                            // the downstream search stays in the intended lane.
                            if (otherLaneId != targetlane)
                                otherLaneId = targetlane;
                            GetVehInFront(ref vehInFrontTo3Behind, otherLink, mVehicleId, currentlane, otherLaneId, pathDist, mNewVehSpeed,
                                 checkRTI, false);
                        }
                        else
                        {
                            // Use target lane as RTI lane
                            otherLaneId = targetlane;
                        }
                    }
                }
                else
                {
                    // Target lane exists, check if it has exit taper
                    if (link.mLanes[targetlane].Geometry.Taper == 0 ||
                        (link.mLanes[targetlane].Geometry.Taper > 0 &&
                         mVehLinkDistance >= link.Geometry.InputLinkLength - link.mLanes[targetlane].Geometry.LaneStorageLength -
                         link.mLanes[targetlane].Geometry.Taper + (double)mVehLength))
                    {
                        // Target lane doesn't have taper or vehicle is past taper region
                        if (currentlane < 0)
                            currentlane = targetlane;
                        // Get vehicle in front in target lane
                        GetVehInFront(ref vehInFrontTo3Behind, link, mVehicleId, currentlane, targetlane, mNewLinkDistance,
                             mNewVehSpeed, false, false);
                        if (vehInFrontTo3Behind[1] == null)
                        {
                            // Calculate RTI curve entry distance
                            pathDist = link.DistanceToPathCurveEntry(mNewLinkDistance + (double)mVehLength, targetlane, true);
                            otherLink = (TLink)GetRouteLinkPosition(ref otherLaneId, ref pathDist, ref nodePathId, ref pathIndex, 2, true, 0);
                            // nodePathCurve is set only in this branch. Elsewhere it stays null
                            // and the ahead test below falls back to the mDistToZero-based
                            // formula.
                            if (otherLaneId >= 0 && otherLink.mLanes[otherLaneId] != null && nodePathId >= 0)
                                nodePathCurve = otherLink.mLanes[otherLaneId].mLaneEntryNodePaths[nodePathId];
                            GetVehInFront(ref vehInFrontTo3Behind, otherLink, mVehicleId, currentlane, otherLaneId, pathDist, mNewVehSpeed,
                                 checkRTI, false);
                        }
                        else
                        {
                            // The vehicle ahead was found on this link; otherLink stays null, so
                            // same-link gap rules apply.
                            otherLaneId = targetlane;
                        }
                    }
                    else
                    {
                        // Target lane has taper - use current lane path
                        if (currentlane < 0)
                            currentlane = targetlane;
                        // This branch covers a tapered target lane while the vehicle is still
                        // before InputLinkLength - LaneStorageLength - Taper + mVehLength; for
                        // example, 300 - 80 - 40 + 5 = 185. The lead vehicle is first sought in
                        // the vehicle's own lane.
                        GetVehInFront(ref vehInFrontTo3Behind, link, mVehicleId, currentlane, currentlane, mNewLinkDistance,
                             mNewVehSpeed, false, false);
                        if (vehInFrontTo3Behind[1] == null)
                        {
                            // No vehicle in current lane, check target lane
                            GetVehInFront(ref vehInFrontTo3Behind, link, mVehicleId, currentlane, targetlane, mNewLinkDistance,
                                 mNewVehSpeed, false, false);
                            if (vehInFrontTo3Behind[1] == null)
                            {
                                // Calculate exit distance for target lane
                                try
                                {
                                    pathDist = link.mLanes[targetlane].Geometry.LaneExitToRTICurveEntryDist;
                                }
                                catch (Exception)
                                {
                                    targetlane = currentlane;
                                }
                                pathDist = link.DistanceToPathCurveEntry(mNewLinkDistance + (double)mVehLength, targetlane, true);
                                otherLink = (TLink)GetRouteLinkPosition(ref otherLaneId, ref pathDist, ref nodePathId, ref pathIndex, 2, true, 0);
                                if (otherLaneId != targetlane)
                                    otherLaneId = targetlane;
                                GetVehInFront(ref vehInFrontTo3Behind, otherLink, mVehicleId, currentlane, otherLaneId, pathDist, mNewVehSpeed,
                                     checkRTI, false);
                            }
                            else
                            {
                                otherLaneId = targetlane;
                            }
                        }
                    }
                }
            }
            else
            {
                // Not on RTI path - check target lane on this link, then on the next link
                if (currentlane < 0)
                    currentlane = targetlane;
                // Outside RTI cases only the target lane is searched, first on this link from the
                // new position and then on the next link.
                GetVehInFront(ref vehInFrontTo3Behind, link, mVehicleId, currentlane, targetlane, mNewLinkDistance, mNewVehSpeed,
                     checkRTI, false);
                if (vehInFrontTo3Behind[1] == null)
                {
                    // Check target lane on the next link
                    pathDist = 1d;  // Start of link
                    nodePathId = mVehNodePathId;  // Current node path ID
                    otherLink = (TLink)GetRouteLinkPosition(ref otherLaneId, ref pathDist, ref nodePathId, ref pathIndex, 2, true, 0);
                    // As in the RTI branches, the searched downstream lane is forced to the target
                    // lane.
                    if (otherLaneId != targetlane)
                        otherLaneId = targetlane;
                    GetVehInFront(ref vehInFrontTo3Behind, otherLink, mVehicleId, currentlane, otherLaneId, pathDist, mNewVehSpeed, checkRTI,
                         false);
                }
                else
                {
                    otherLaneId = targetlane;
                }
            }

            // Process vehicle ahead (vehicle in front of us)
            if (vehInFrontTo3Behind[1] != null)
            {
                // The gap is computed differently depending on whether the vehicle ahead is on
                // this link (otherLink null) or was found downstream.
                AheadVeh = vehInFrontTo3Behind[1];

                if (otherLink == null)
                {
                    // Vehicle ahead is on current link path
                    AheadDist = AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength - mNewLinkDistance;
                    // AheadDist is the gap from our new front position to the ahead vehicle's
                    // rear: ahead at 150 with length 5 and us at 120 gives 25. maxSpeed is what
                    // MaxSpeedToTarget allows over that gap plus gIntervalBetweenVehs10.
                    maxSpeed = MaxSpeedToTarget(mNewVehSpeed, AheadDist + (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10);
                    trackSpeed = mNewVehSpeed + GraphicsConstants.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed);
                    // trackSpeed is one acceleration step above the new speed, capped by maxSpeed.
                    // findVehToTrack and GetVehTrackParameters may lower it further by reference.
                    trackSpeed = Math.Min(trackSpeed, maxSpeed);
                    TVehicle trackVeh = findVehToTrack(targetlane, GraphicsConstants.noFlags, false, ref isTracking, ref trackSpeed);
                    bool aheadTracked = false;
                    GetVehTrackParameters(AheadVeh, ref aheadTracked, ref trackSpeed);
                    // A tracking flag without a tracked vehicle is cleared, so the untracked rules
                    // below apply.
                    if (trackVeh == null && isTracking)
                    {
                        isTracking = false;
                    }
                    // The first test passes either when tracking at a speed below our new speed,
                    // or when not tracking with a positive gap of at least gIntervalBetweenVehs10.
                    // For example, a gap of 25 passes with an interval of 20 and fails with 30.
                    if ((isTracking && trackSpeed < mNewVehSpeed) ||
                        (!isTracking && AheadDist > 0d && AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength - (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 >= mNewLinkDistance))
                    {
                        if (!isTracking && (trackVeh == AheadVeh || trackVeh == null))
                        {
                            // The vehicle to track is the vehicle ahead, or there is none
                            hasSpace = true;
                            SpaceAhead = true;
                        }
                        else if ((!isTracking && AheadVeh.mVehSpeed == 0d && trackSpeed < mNewVehSpeed) ||
                                (!aheadTracked && AheadVeh.mVehSpeed > 0d && trackSpeed < mNewVehSpeed))
                        {
                            // Vehicle ahead is stopped or slower, and we're faster - space available
                            hasSpace = true;
                            SpaceAhead = true;
                        }
                        else
                        {
                            // No space ahead
                            hasSpace = false;
                            SpaceAhead = false;
                        }
                    }
                    else
                    {
                        // Insufficient following distance
                        hasSpace = false;
                        SpaceAhead = false;
                    }
                }
                else
                {
                    // Vehicle ahead is on new link path
                    if ((nodePathCurve != null && AheadVeh.mVehLinkDistance + nodePathCurve.Geometry.SourceLaneEntryToDestLaneEntry - AheadVeh.mVehLength - (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 >= mNewLinkDistance) ||
                        (nodePathCurve == null && AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (link.Geometry.InputLinkLength - link.mLanes[currentlane].Geometry.LaneExitToCurveEntryNegativeDist) >= mNewLinkDistance + mVehSpeed + mNewVehSpeed / 20d))
                    {
                        // Enough space for lane change
                        hasSpace = true;
                        // With a node path curve, the ahead vehicle's position plus the curve's
                        // source-to-destination distance, less its length and
                        // gIntervalBetweenVehs10, must reach our new position. Without one, its
                        // position plus mDistToZero plus this link's length to the curve entry
                        // must reach our new position plus mVehSpeed + mNewVehSpeed / 20.
                        SpaceAhead = true;

                        // Calculate distance to ahead vehicle considering link boundaries
                        if (AheadVeh.mDistToZero > 0d)
                        {
                            // AheadDist is chosen by whether mDistToZero adds an offset, whether
                            // the ahead vehicle's position is negative, and whether the RTI path
                            // applies. Non-RTI cases add this link's remaining length
                            // InputLinkLength - mNewLinkDistance.
                            if (AheadVeh.mVehLinkDistance < 0d)
                            {
                                if (!checkRTI)
                                    AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (link.Geometry.InputLinkLength - mNewLinkDistance);
                                else
                                    AheadDist = link.Geometry.InputLinkLength - link.mLanes[targetlane].Geometry.LaneExitToRTICurveEntryDist + Math.Abs(AheadVeh.mVehLinkDistance) - mNewLinkDistance;
                            }
                            else if (!checkRTI)
                                AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (link.Geometry.InputLinkLength - mNewLinkDistance);
                            else
                                AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (link.DistanceToPathCurveEntry(mNewLinkDistance, targetlane, true));
                        }
                        else
                        {
                            // Example for the non-RTI case with a non-negative position: ahead at
                            // 10 with length 5, link length 300 and us at 280 give 10 - 5 + 20 =
                            // 25.
                            if (AheadVeh.mVehLinkDistance < 0d)
                            {
                                if (!checkRTI)
                                    AheadDist = Math.Abs(AheadVeh.mVehLinkDistance + (double)AheadVeh.mVehLength) + (link.Geometry.InputLinkLength - mNewLinkDistance);
                                else
                                    AheadDist = Math.Abs(AheadVeh.mVehLinkDistance + (double)AheadVeh.mVehLength) + (link.DistanceToPathCurveEntry(mNewLinkDistance, targetlane, true));
                            }
                            else if (!checkRTI)
                                AheadDist = AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (link.Geometry.InputLinkLength - mNewLinkDistance);
                            else
                                AheadDist = AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (link.DistanceToPathCurveEntry(mNewLinkDistance, targetlane, true));
                        }
                        // Set whenever the vehicle ahead was found downstream, whether or not
                        // there is room.
                        AheadInNewLink = true;
                    }
                    else
                    {
                        // Insufficient space ahead
                        hasSpace = false;
                        SpaceAhead = false;

                        // Calculate distance anyway for reporting
                        if (AheadVeh.mDistToZero > 0d)
                        {
                            // In this failing branch the offsets use otherLink's length and
                            // exit-to-curve distance instead of link's.
                            if (AheadVeh.mVehLinkDistance < 0d)
                            {
                                AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance + (double)AheadVeh.mVehLength + (otherLink.Geometry.InputLinkLength - otherLink.mLanes[otherLaneId].Geometry.LaneExitToCurveEntryNegativeDist - mNewLinkDistance);
                            }
                            else
                            {
                                AheadDist = AheadVeh.mDistToZero + AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (otherLink.Geometry.InputLinkLength - otherLink.mLanes[otherLaneId].Geometry.LaneExitToCurveEntryNegativeDist - mNewLinkDistance);
                            }
                        }
                        else if (AheadVeh.mVehLinkDistance < 0d)
                        {
                            AheadDist = AheadVeh.mVehLinkDistance + (double)AheadVeh.mVehLength + (otherLink.Geometry.InputLinkLength - otherLink.mLanes[otherLaneId].Geometry.LaneExitToCurveEntryNegativeDist - mNewLinkDistance);
                        }
                        else
                        {
                            AheadDist = AheadVeh.mVehLinkDistance - (double)AheadVeh.mVehLength + (otherLink.Geometry.InputLinkLength - otherLink.mLanes[otherLaneId].Geometry.LaneExitToCurveEntryNegativeDist - mNewLinkDistance);
                        }
                        AheadInNewLink = true;
                    }
                }
            }
            else
            {
                // No vehicle ahead
                AheadVeh = null;
                // With no vehicle ahead the ahead side never blocks, and the result depends on the
                // behind check alone.
                AheadDist = 0d;
                SpaceAhead = true;
                hasSpace = true;
            }

            // Process vehicle behind us
            otherLink = null;
            link = (TLink)mVehRouteLinks[1];
            // The behind search uses the current position mVehLinkDistance rather than
            // mNewLinkDistance and reuses the same array.
            link.GetVehicleBehind(mVehLinkDistance, targetlane, mVehicleId, null, ref vehInFrontTo3Behind, on_RTI, true, false);

            // The previous link is consulted only when nothing is found behind on the current
            // link.
            if (vehInFrontTo3Behind[1] == null && mPrevLink != null)
            {
                // No vehicle behind on current link, check previous link
                otherLink = (TLink)mPrevLink;
            }

            if (vehInFrontTo3Behind[1] != null)
            {
                BehindVeh = vehInFrontTo3Behind[1];
            }
            else if (otherLink != null)
            {
                // Find last (behind-most) vehicle on previous link
                BehindVeh = otherLink.LastSortedVeh();

                // Handle lane count changes
                if (link.Geometry.LinkLanesNumberAtExit - 1 < otherLink.Geometry.LinkLanesNumberAtExit - 1)
                {
                    // When the previous link has more exit lanes, the lane id is shifted by one:
                    // up when the left lane-change lock flag is set, down otherwise. It is then
                    // clamped to the previous link's lanes; for example, target 0 without the lock
                    // gives -1, clamped to 0.
                    if ((mNewVehFlags & eVehFlags.cLaneChangeLockLeft) == eVehFlags.cLaneChangeLockLeft)
                    {
                        otherLaneId = targetlane + 1;
                    }
                    else
                    {
                        otherLaneId = targetlane - 1;
                    }
                    if (otherLaneId < 0)
                    {
                        otherLaneId = 0;
                    }
                    if (otherLaneId > otherLink.Geometry.LinkLanesNumberAtExit - 1)
                    {
                        otherLaneId = otherLink.Geometry.LinkLanesNumberAtExit - 1;
                    }
                }
                // Walks backwards from the last sorted vehicle through mPrevVeh until one in
                // otherLaneId is found; BehindVeh ends as null if none is.
                while (BehindVeh != null && BehindVeh.mCurLaneId != otherLaneId)
                {
                    BehindVeh = BehindVeh.mPrevVeh;
                }
            }
            else
            {
                BehindVeh = null;
            }
            if (BehindVeh != null)
            {
                if (otherLink == null)
                {
                    // Vehicle behind is on current link
                    BehindDist = mNewLinkDistance - (double)mVehLength - BehindVeh.mVehLinkDistance;
                    // BehindDist is the gap from the behind vehicle to our rear: us at 120 with
                    // length 5 and behind at 90 give 25. GetVehTrackParameters then sees us from
                    // the behind vehicle's side and may set behindTracked and lower maxSpeed.
                    maxSpeed = MaxSpeedToTarget(BehindVeh.mVehSpeed, BehindDist);
                    bool behindTracked = false;
                    BehindVeh.GetVehTrackParameters(this, ref behindTracked, ref maxSpeed);
                    if (behindTracked ||
                        BehindDist < 0d ||
                        (maxSpeed < BehindVeh.mVehSpeed &&
                        BehindVeh.mVehLinkDistance + (double)(mVehLength * 3) < 0d &&
                        mNewLinkDistance < BehindVeh.mVehLinkDistance + (double)(mVehLength * 3)) ||
                       mNewLinkDistance - (double)mVehLength - (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10 < BehindVeh.mVehLinkDistance)
                    {
                        // Blocked when the behind vehicle already tracks us, when the two overlap,
                        // or when it must slow while both lie in a short stretch near the link
                        // start. It is also blocked when our rear minus gIntervalBetweenVehs10 is
                        // behind it: us at 120 with length 5 and an interval of 20 give 95, which
                        // fails against a vehicle at 100.
                        hasSpace = false;
                        SpaceBehind = false;
                    }
                    else
                    {
                        SpaceBehind = true;
                    }
                }
                else
                {
                    // Vehicle behind is on previous link
                    SpaceBehind = true;
                    // A vehicle on the previous link always counts as leaving room. Example:
                    // mDistToZero 0, us at 30 with length 5, previous link 200 long and the
                    // vehicle at 180 give 45.
                    BehindDist = mDistToZero + mNewLinkDistance - (double)mVehLength + otherLink.Geometry.InputLinkLength - BehindVeh.mVehLinkDistance;
                    BehindInOldLink = true;
                }
            }
            else
            {
                // No vehicle behind
                SpaceBehind = true;
                BehindDist = 0d;
            }
            // False if either side failed; SpaceAhead and SpaceBehind tell the caller which one.
            return hasSpace;
        }

        private double LookAheadDistance()
        {
            // Uses the larger of the own speed and the current link's speed; a speed of 15 looks
            // 105 ahead.
            double speed = Math.Max(mVehSpeed, ((TLink)mVehRouteLinks[1]).GetLinkSpeed());
            return speed * 7.0;
        }

        private void AdjustMandPosDistSpeeds(SIM_ChangeLaneDirection dir, int lane)
        {
            double AheadDist = 0.0;
            double BehindDist = 0.0;
            TVehicle AheadVeh = null;
            TVehicle BehindVeh = null;
            TVehicle otherVeh = null;
            bool isTracking = false;
            TLink link = (TLink)mVehRouteLinks[1];
            bool on_RTI = false;
            bool SpaceAhead = false;
            bool SpaceBehind = false;
            bool AheadInNewLink = false;
            bool BehindInOldLink = false;

            // Speeds change only when IsSpace reports no room; IsSpace also refreshes AheadVeh,
            // BehindVeh and the gap values used below.
            if (!IsSpace(mCurLaneId, lane, ref AheadVeh, ref BehindVeh, ref SpaceAhead, ref SpaceBehind, ref AheadInNewLink,
                    ref BehindInOldLink, ref on_RTI, ref AheadDist, ref BehindDist))
            {
                // With room behind but no overall space, the ahead side failed, and that requires
                // a vehicle ahead, so AheadVeh is non-null here. The new speed is first capped by
                // what the gap allows and then reduced by one more braking step: a cap of 8 with a
                // deceleration of 2 gives 6.
                if (SpaceBehind)
                {
                    double maxSpeed = MaxSpeedToTarget(mNewVehSpeed, AheadDist + (double)SynchroDesktopSession.ProjectModel.ProjectParameters.gIntervalBetweenVehs10);
                    TVehicle trackVeh = findVehToTrack(lane, GraphicsConstants.noFlags, false, ref isTracking, ref maxSpeed);
                    mNewVehSpeed = Math.Max(0, maxSpeed);
                    double decel;
                    // Maximum deceleration applies when tracking a vehicle, or when the ahead
                    // driver type minus ours is 0 or more than 1. A difference of exactly 1 or a
                    // negative one uses normal deceleration.
                    if ((isTracking && trackVeh != null) ||
                        AheadVeh.mDriverType - mDriverType > 1 ||
                        AheadVeh.mDriverType - mDriverType == 0)
                        decel = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
                    else
                        decel = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration;
                    if (mNewVehSpeed - decel > 0)
                    {
                        mNewVehSpeed -= decel;
                    }
                    else
                    {
                        mNewVehSpeed = 0;
                    }
                    if (BehindVeh != null)
                    {
                        // The behind vehicle's current speed, not a new one, is lowered by one
                        // normal step and floored at 0.
                        BehindVeh.mVehSpeed = Math.Max(0, BehindVeh.mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration);
                    }
                }
                else if (BehindVeh != null)
                {
                    int newLane;
                    double headway = GetHeadway(mVehSpeed, mDriverType, mHWFactor);
                    double headway2 = GetHeadway(BehindVeh.mVehSpeed, BehindVeh.mDriverType, mHWFactor);
                    // The behind vehicle counts as alongside when it is at or ahead of our
                    // position minus half our length.
                    if (BehindVeh.mVehLinkDistance >= mVehLinkDistance - mVehLength / 2d)
                    {
                        // When both are stopped and there is room ahead, we accelerate by one
                        // step. Otherwise the behind vehicle is checked for a lane one further
                        // toward the turn; if that lane has room ahead, it accelerates. This
                        // second IsSpace call overwrites AheadVeh, the flags and the gaps, and
                        // writes its behind vehicle into otherVeh.
                        if (BehindVeh.mVehSpeed == 0 && mVehSpeed == 0)
                        {
                            if (SpaceAhead)
                            {
                                double maxSpeedAccel = GraphicsConstants.gVehTypes.GetMaxSpeedAccel(mVehicleType, mVehSpeed);
                                mNewVehSpeed = mVehSpeed + maxSpeedAccel;
                            }
                            else
                            {
                                on_RTI = false;
                                newLane = lane;
                                if (mVehRouteDirections[1] == DirectionEnum.LN_RIGHT_TURN)
                                {
                                    if (lane > 0)
                                    {
                                        newLane = lane - 1;
                                    }
                                }
                                else if (mVehRouteDirections[1] == DirectionEnum.LN_LEFT_TURN && lane < link.Geometry.LinkLanesNumberAtExit - 2)
                                {
                                    newLane = lane + 1;
                                }
                                IsSpace(BehindVeh.mCurLaneId, newLane, ref AheadVeh, ref otherVeh, ref SpaceAhead, ref SpaceBehind, ref AheadInNewLink, ref BehindInOldLink, ref on_RTI, ref AheadDist, ref BehindDist);
                                if (SpaceAhead)
                                {
                                    double maxSpeedAccel = GraphicsConstants.gVehTypes.GetMaxSpeedAccel(BehindVeh.mVehicleType, BehindVeh.mVehSpeed);
                                    BehindVeh.mVehSpeed = BehindVeh.mVehSpeed + maxSpeedAccel;
                                }
                            }
                        }
                        else if (headway2 * BehindVeh.mVehSpeed >= headway * mVehSpeed)
                        {
                            if (mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration > 0)
                            {
                                mNewVehSpeed = mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration;
                            }
                            else
                            {
                                mNewVehSpeed = 0;
                            }
                        }
                        else if (mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration > 0)
                        {
                            mNewVehSpeed = mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
                        }
                        else
                        {
                            mNewVehSpeed = 0;
                        }
                    }
                    else if (mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration > 0)
                    {
                        mNewVehSpeed = mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration;
                    }
                    else
                    {
                        mNewVehSpeed = 0;
                    }
                }
                else if (mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration > 0)
                {
                    mNewVehSpeed = mVehSpeed - SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
                }
                else
                {
                    mNewVehSpeed = 0;
                }
            }
        }

        private void AdjustPosDist_OptionalLC_Speeds(double decel, TVehicle AheadVeh, TVehicle BehindVeh, bool SpaceAhead, bool SpaceBehind,
                                                     double AheadDist, double BehindDist, bool AheadInNewLink, bool BehindInOldLink)
        {
            // Our headway is reused in both the ahead and behind comparisons below.
            double headway = GetHeadway(mVehSpeed, mDriverType, mHWFactor);
            if (AheadVeh != null && !SpaceAhead)
            {
                double headway2 = GetHeadway(AheadVeh.mVehSpeed, AheadVeh.mDriverType, mHWFactor);
                // Escalates braking when AheadDist / decel * 10 exceeds our speed: normal becomes
                // hard, and any other value becomes maximum. AheadDist 50 with decel 2 gives 250,
                // which exceeds a speed of 15.
                if (AheadDist / decel * 10.0 > mVehSpeed)
                {
                    if (decel == SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
                    {
                        decel = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration;
                    }
                    else
                    {
                        decel = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
                    }
                }
                // If our headway-speed product is at least the ahead vehicle's and we are past its
                // midpoint, the ahead vehicle's current speed is cut; otherwise we slow.
                if (headway * mVehSpeed >= headway2 * AheadVeh.mVehSpeed && mVehLinkDistance > AheadVeh.mVehLinkDistance - AheadVeh.mVehLength / 2.0)
                {
                    if (AheadVeh.mVehSpeed - decel > 0)
                    {
                        AheadVeh.mVehSpeed -= decel;
                    }
                    else
                    {
                        AheadVeh.mVehSpeed = 0;
                    }
                }
                else if (mVehSpeed - decel > 0)
                {
                    mNewVehSpeed = mVehSpeed - decel;
                }
                else
                {
                    mNewVehSpeed = 0;
                }
            }
            if (BehindVeh != null && !SpaceBehind)
            {
                double headway3 = GetHeadway(BehindVeh.mVehSpeed, BehindVeh.mDriverType, mHWFactor);
                // Escalation here starts from whatever the ahead block left, so normal can step to
                // hard above and then to maximum here.
                if (BehindDist / decel * 10.0 < BehindVeh.mVehSpeed)
                {
                    if (decel == SynchroDesktopSession.ProjectModel.ProjectParameters.gVehNormalDeceleration)
                    {
                        decel = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehHardDeceleration;
                    }
                    else
                    {
                        decel = SynchroDesktopSession.ProjectModel.ProjectParameters.gVehMaxDeceleration;
                    }
                }
                // If the behind vehicle's headway-speed product is at least ours and we are ahead
                // of its midpoint, we slow; otherwise its current speed is cut by decel and
                // floored at 0.
                if (headway3 * BehindVeh.mVehSpeed >= headway * mVehSpeed && mVehLinkDistance > BehindVeh.mVehLinkDistance - BehindVeh.mVehLength / 2.0)
                {
                    if (mNewVehSpeed == mVehSpeed - decel || mVehSpeed - decel > 0)
                    {
                        mNewVehSpeed = mVehSpeed - decel;
                    }
                    else
                    {
                        mNewVehSpeed = 0;
                    }
                }
                else if (BehindVeh.mVehSpeed - decel > 0)
                {
                    BehindVeh.mVehSpeed -= decel;
                }
                else
                {
                    BehindVeh.mVehSpeed = 0;
                }
            }
        }

        private void CheckRemoveVehNewApproval(int veh_route_step, double maxDist)
        {
            SIM_NeighborVehType NeighborType;

            // Visits each neighbour type from SIM_VEH_AHEAD to SIM_VEH_LEFT in enum order; only
            // neighbours whose mVehLinkDistance is within maxDist count.
            for (NeighborType = SIM_NeighborVehType.SIM_VEH_AHEAD; NeighborType <= SIM_NeighborVehType.SIM_VEH_LEFT; NeighborType++)
            {
                if (mRouteNeighborVehs[veh_route_step][(byte)NeighborType] != null &&
                    mRouteNeighborVehs[veh_route_step][(byte)NeighborType].mVehLinkDistance <= maxDist)
                {
                    // On step 1, if both we and the neighbour are on RTI path lanes and we hold
                    // step-0 approval that it lacks, our step-0 approved-after flag is cleared.
                    if (veh_route_step == 1 && OnRTIPathLane() && RouteStepIsApproved(0) &&
                        mRouteNeighborVehs[1][(byte)NeighborType].OnRTIPathLane() &&
                        !mRouteNeighborVehs[1][(byte)NeighborType].RouteStepIsApproved(0))
                    {
                        mNewVehFlags &= (eVehFlags)~(int)GraphicsConstants.ROUTE_STEP_APPROVED_AFTER[0];
                    }
                    // Only steps up to MAX_ROUTE_STEPS_TO_APROVE that do not lead toward an RTI
                    // are reconsidered.
                    if (veh_route_step <= GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE && !InDirectionToRTI(veh_route_step))
                    {
                        if (RouteStepIsNewApproved(veh_route_step) || RouteStepIsApproved(veh_route_step))
                        {
                            // Our approved-after flag for this step is dropped when the neighbour
                            // lacks approval at its own step 1. Earlier steps are then checked
                            // from step 1, and the first one without space on its next link also
                            // loses its flag.
                            if (((int)mNewVehFlags & (int)GraphicsConstants.ROUTE_STEP_APPROVED_AFTER[veh_route_step]) != (int)GraphicsConstants.noFlags &&
                                !mRouteNeighborVehs[veh_route_step][(byte)NeighborType].RouteStepIsApproved(1))
                            {
                                mNewVehFlags &= (eVehFlags)~(int)GraphicsConstants.ROUTE_STEP_APPROVED_AFTER[veh_route_step];
                                for (int route_step = 1; route_step <= veh_route_step - 1; route_step++)
                                {
                                    if (!SpaceOnNextLink(route_step))
                                    {
                                        mNewVehFlags &= (eVehFlags)~(int)GraphicsConstants.ROUTE_STEP_APPROVED_AFTER[route_step];
                                        break;
                                    }
                                }
                            }
                        }
                        // Conditional approval is withdrawn in the same way when the neighbour is
                        // not conditionally approved at its step 1.
                        if (RouteStepIsCondApproved(veh_route_step) &&
                            !mRouteNeighborVehs[veh_route_step][(byte)NeighborType].RouteStepIsCondApproved(1))
                        {
                            mNewVehFlags &= (eVehFlags)~(int)GraphicsConstants.ROUTE_STEP_COND_APPROVED[veh_route_step];
                        }
                    }
                }
            }
        }
    }
}
