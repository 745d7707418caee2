/*
 * Stores an approach's per-leg lane data and answers queries about it. This covers lane change
 * distances and HCM bay lengths held as flagged integers, Bezier control points shared with the
 * reverse link, and volume, circulation and lane-layout values derived from the lane groups in
 * lngrps. Each curve edit follows a fixed sequence: BeginTrans, then SaveForUndo on both end
 * nodes, then the point change mirrored onto the reverse approach, then EndCurveChange, which
 * marks both nodes changed and ends the transaction. Getters return a stored value when its flag
 * bit is set and compute a default otherwise. The Update methods keep unflagged bay values
 * following the storage lengths. BuildLaneFieldMap registers these arrays with FieldMap so that
 * each element's mDataAndFlag is mapped as an integer field.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // Lanes, curves, lane change distances and HCM bay lengths of an approach.
    public partial class CoreApproach
    {
        /// <summary>
        /// This bit marks a stored value as set by the user. IsOverridden tests it and OverrideData
        /// adds it, so an unflagged value is a default that the Update methods may overwrite.
        /// </summary>
        public const int OVERRIDE_DATA_FLAG = 0x4000000;

        /// <summary>
        /// Indexed by SIM_ChangeLaneDistanceType cast to int, because GetLaneChangeDist and
        /// UpdateToVer7 use the enum value directly as the array index.
        /// </summary>
        public Overridable[] mLaneChangeDists = new Overridable[4];
        public Overridable FMedianWidth;
        /// <summary>
        /// Indexed by SIM_StorageType. DoChangeBayLength and DoUpdateBayLength reject index 0 and
        /// indexes past the end, so neither of them writes slot 0.
        /// </summary>
        public Overridable[] mHCM2010BaySegmentLength = new Overridable[4];
        public Overridable[] mHCM6thBaySegmentLength = new Overridable[4];
        public Overridable[] mHCM7thBaySegmentLength = new Overridable[4];

        public static bool IsOverridden(Overridable o) => (o.mDataAndFlag & OVERRIDE_DATA_FLAG) != 0;

        /// <summary>
        /// Keeps only the bits of data that fall within OVERRIDE_DATA_MASK and then sets the flag,
        /// so the result always reads as overridden.
        /// </summary>
        public static Overridable OverrideData(int data) => new Overridable { mDataAndFlag = (data & OVERRIDE_DATA_MASK) | OVERRIDE_DATA_FLAG };

        /// <summary>
        /// Maps an array of count records, each named Value and exposing its mDataAndFlag as an
        /// integer field. Callers pass the real array length so that the map and the storage have
        /// the same size.
        /// </summary>
        private void AddOverridableArray(string name, int count)
        {
            var array = new TArrayField<Overridable>(name, this, 0);
            FieldMap.Add(array);
            for (int i = 0; i < count; i++)
            {
                var rec = new TRecordField("Value", array);
                array.Add(rec);
                rec.Add(new TIntegerField(nameof(Overridable.mDataAndFlag), rec.Value));
            }
        }

        private void BuildLaneFieldMap()
        {
            AddOverridableArray(nameof(mLaneChangeDists), mLaneChangeDists.Length);
            // The median width is a single Overridable, so it is mapped as one record rather than
            // as an array.
            var median = new TRecordField(nameof(FMedianWidth), this);
            FieldMap.Add(median);
            median.Add(new TIntegerField(nameof(Overridable.mDataAndFlag), median.Value));
            AddOverridableArray(nameof(mHCM2010BaySegmentLength), mHCM2010BaySegmentLength.Length);
            AddOverridableArray(nameof(mHCM6thBaySegmentLength), mHCM6thBaySegmentLength.Length);
            AddOverridableArray(nameof(mHCM7thBaySegmentLength), mHCM7thBaySegmentLength.Length);
        }

        // A new curve's control points lie a third and two thirds of the way from this node to the other.
        private void StartCurve(CoreNode c, CoreNode a)
        {
            mApproachIsCurved = true;
            // Example: with c at x=0 and a at x=300, point 1 lands at x=100 and point 2 at x=200.
            // The new curve therefore starts out following the straight line until a point is
            // moved.
            mBezierPoint1 = new PointInfo { x = (2 * c.mCNodePoint.x + a.mCNodePoint.x) / 3, y = (2 * c.mCNodePoint.y + a.mCNodePoint.y) / 3, z = (2 * c.mCNodePoint.z + a.mCNodePoint.z) / 3 };
            mBezierPoint2 = new PointInfo { x = (c.mCNodePoint.x + 2 * a.mCNodePoint.x) / 3, y = (c.mCNodePoint.y + 2 * a.mCNodePoint.y) / 3, z = (c.mCNodePoint.z + 2 * a.mCNodePoint.z) / 3 };
        }

        private void EndCurveChange(CoreNode c, CoreNode a)
        {
            // Both end nodes get the same change set, because the curve belongs to the link
            // between them.
            var changes = new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirLane, ChangeEnumsSetEnum.dirSetLGs };
            c.AddToNodeCurrentChanges(changes);
            a.AddToNodeCurrentChanges(changes);
            // Ends the transaction that the caller opened with BeginTrans, so a caller must call
            // BeginTrans before this.
            Net.EndTrans(new SetOf<EFlagsEnum>());
        }

        // Curves the link (control points a third and two thirds of the way, mirrored on the reverse link) or
        // makes it straight again.
        public void AddRemoveCurve()
        {
            // a is the source node at the far end of the link, and c is this approach's own node.
            // Returning before BeginTrans means no transaction is left open.
            CoreNode a = Net?.NetNode(mAppSourceNodeId);
            CoreNode c = Node;
            if (a == null || c == null)
            {
                return;
            }
            // The reverse approach lives at node a. It may be null, in which case only this side
            // changes.
            CoreApproach b = a.GetApproach(mReverseApproachId);
            Net.BeginTrans(true);
            // Both nodes are saved before any change so that undo can restore both directions of
            // the link.
            c.SaveForUndo();
            a.SaveForUndo();
            if (mApproachIsCurved)
            {
                // Straightening only clears the flag and leaves the old Bezier points in place.
                // Curving again recomputes the points through StartCurve.
                mApproachIsCurved = false;
                if (b != null)
                {
                    b.mApproachIsCurved = false;
                }
            }
            else
            {
                StartCurve(c, a);
                if (b != null)
                {
                    b.mApproachIsCurved = true;
                    // The reverse link runs the other way, so its first control point is this
                    // link's second and its second is this link's first.
                    b.mBezierPoint2 = mBezierPoint1;
                    b.mBezierPoint1 = mBezierPoint2;
                }
            }
            EndCurveChange(c, a);
        }


        // Moves one control point of the curve (curving a straight link first); the reverse link follows.
        public void SetCurvePoint(PointInfo pt, bool bPt2)
        {
            CoreNode a = Net?.NetNode(mAppSourceNodeId);
            CoreNode c = Node;
            if (a == null || c == null)
            {
                return;
            }
            CoreApproach b = a.GetApproach(mReverseApproachId);
            Net.BeginTrans(true);
            c.SaveForUndo();
            a.SaveForUndo();
            // A straight link first receives the default third-point positions, so the point that
            // is not being moved still has a position on the line.
            if (!mApproachIsCurved)
            {
                StartCurve(c, a);
            }
            if (bPt2)
            {
                mBezierPoint2 = pt;
                // The caller's z is replaced by the height two thirds of the way from c to a, so
                // only x and y come from pt. For example, c.z=0 and a.z=30 give z=20.
                mBezierPoint2.z = (c.mCNodePoint.z + 2 * a.mCNodePoint.z) / 3;
            }
            else
            {
                mBezierPoint1 = pt;
                // Uses the height one third of the way instead, so the same example gives z=10.
                mBezierPoint1.z = (2 * c.mCNodePoint.z + a.mCNodePoint.z) / 3;
            }
            if (b != null)
            {
                b.mApproachIsCurved = true;
                // Copied after the edit and swapped, so the reverse link always sees the moved
                // point in mirrored order.
                b.mBezierPoint1 = mBezierPoint2;
                b.mBezierPoint2 = mBezierPoint1;
            }
            EndCurveChange(c, a);
        }


        // The volume split into cars and heavy vehicles by each lane group's heavy vehicle percentage.
        private static (int, int) ByCarType(CoreLaneGroup lg, int volume)
        {
            // Math.Round rounds midpoints to even. For example, volume 250 at 4 percent gives 10
            // heavy and 240 cars, while volume 50 at 5 percent gives 2.5, which rounds to 2. Cars
            // and heavy always add up to the volume.
            int heavy = (int)Math.Round(volume * lg.laneGroupScenario.mHeavyVehicles / 100.0);
            return (volume - heavy, heavy);
        }

        /// <summary>
        /// Splits the volume of each non-null lane group of this approach, optionally adjusted
        /// through bAdj in LaneGroupVolume, and sums cars and heavy vehicles separately.
        /// </summary>
        public ValueTuple<int, int> ApproachExitVolumeByCarType(bool bAdj)
        {
            int cars = 0, heavy = 0;
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg != null)
                {
                    var (c, h) = ByCarType(lg, LaneGroupVolume(lg, bAdj));
                    cars += c;
                    heavy += h;
                }
            }
            return (cars, heavy);
        }

        public ValueTuple<int, int> ApproachEntryVolumeByCarType(bool bAdj)
        {
            int cars = 0, heavy = 0;
            CoreNode f = Net?.NetNode(mAppSourceNodeId);
            // When the source node is missing or not a CoreIntersection, no split is made and the
            // whole entry volume counts as cars.
            if (!(f is CoreIntersection))
            {
                return (ApproachEntryVolume(bAdj), 0);
            }
            // Scans legs 1 to 9 and every movement at the source node, keeping the lane groups
            // whose destination leg is the reverse approach of this link.
            for (int d = 1; d <= 9; d++)
            {
                for (DirectionEnum a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
                {
                    CoreLaneGroup b = f.GetLG(d, a);
                    if (b != null && b.mDestinationApproachId == mReverseApproachId)
                    {
                        var (c, h) = ByCarType(b, LaneGroupVolume(b, bAdj));
                        cars += c;
                        heavy += h;
                    }
                }
            }
            return (cars, heavy);
        }

        // Whether this leg lies counterclockwise between the two legs (going from source to dest).
        public bool ApproachIsBetween(int app_id_source, int app_id_dest)
        {
            // Steps up to seven times around the circle from the source leg with CircleStep.
            // Reaching the destination first gives false, reaching this leg first gives true, and
            // reaching neither gives false.
            for (int step = 1; step < 8; step++)
            {
                int d = CircleStep(app_id_source, step);
                if (d == app_id_dest)
                {
                    return false;
                }
                if (d == mApproachId)
                {
                    return true;
                }
            }
            return false;
        }

        // SimTraffic's lane change distances: mandatory 200 ft (60 m) and positioning 880 ft (270 m) for the
        // first change, the same again for the second, no longer than the link.
        public int CalcLaneChangeDist(SIM_ChangeLaneDistanceType change_lane_dist_type)
        {
            // Both mandatory types use the short distance, and every other type uses the
            // positioning distance.
            bool mand = change_lane_dist_type == SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST || change_lane_dist_type == SIM_ChangeLaneDistanceType.CHANGE_LANE_MAND_DIST_2;
            int dist = mand ? (IsMetric ? 60 : 200) : (IsMetric ? 270 : 880);
            int link = InputApproachLinkDistance();
            // A link distance of zero or less leaves the default uncapped. For example, a 150 ft
            // link caps the 200 ft mandatory distance at 150.
            return link > 0 ? Math.Min(dist, link) : dist;
        }

        public int GetLaneChangeDist(SIM_ChangeLaneDistanceType ndx)
        {
            // A flagged value wins. Otherwise the distance is calculated again on each call, so
            // the default follows any change in link length.
            Overridable o = mLaneChangeDists[(int)ndx];
            return IsOverridden(o) ? OverridableToInt(o) : CalcLaneChangeDist(ndx);
        }

        // The lanes of the link at its exit: the main lanes and the storage bays on each side.
        public LanesNumberInfo CalcNumlanes()
        {
            var info = new LanesNumberInfo();
            // A side's storage lanes count only when that side's bay length is positive. Index 0
            // is the left side and index 1 the right.
            info.leftStorageLanesNum = mStorageLength[0] > 0 ? mFStorageLanes[0] : 0;
            info.rightStorageLanesNum = mStorageLength[1] > 0 ? mFStorageLanes[1] : 0;
            info.linkLanesNumberAtExit = ApproachLanesNumber();
            // Clamped at zero so that bay lanes outnumbering the exit lanes never give a negative
            // count. For example, 4 exit lanes with 1 left and 1 right bay lane leave 2 main
            // lanes.
            info.linkMainLanesNumber = Math.Max(0, info.linkLanesNumberAtExit - info.leftStorageLanesNum - info.rightStorageLanesNum);
            return info;
        }

        public int CheckSum()
        {
            // A weighted sum of ids, link distance, grade and, for each lane group, direction,
            // lanes and volume. The int arithmetic wraps on overflow under the default unchecked
            // context.
            int a = mAppDestinNodeId * 7 + mAppSourceNodeId * 3 + mApproachId + InputApproachLinkDistance() + mGrade;
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg != null)
                {
                    // Adding one to the lane count keeps a group with zero lanes contributing its
                    // direction.
                    a += (int)lg.mLaneGroupDirection * (lg.mLaneGroupLanesNumber + 1) + lg.laneGroupScenario.mLaneGroupVolume;
                }
            }
            return a;
        }

        // The roundabout flow circulating past this entry: the movements of the other entries that pass it
        // before leaving (adjusted to passenger cars by the heavy vehicle share).
        public int CircularAdjustedFlowRate()
        {
            CoreNode node = Node;
            if (node == null)
            {
                return 0;
            }
            // Summed as a double and rounded once at the end, so the fractional heavy-vehicle
            // shares of many groups are not lost to per-group rounding.
            double flow = 0;
            for (int e = 1; e <= 9; e++)
            {
                CoreApproach other = node.GetApproach(e);
                if (other == null || e == mApproachId)
                {
                    continue;
                }
                foreach (CoreLaneGroup lg in other.lngrps)
                {
                    if (lg == null)
                    {
                        continue;
                    }
                    // Counterclockwise circulation: from entry e the vehicle passes this entry when it leaves beyond it.
                    if (ApproachIsBetween(e, lg.mDestinationApproachId) || lg.mDestinationApproachId == e)
                    {
                        // A movement whose destination is its own entry e also passes this entry.
                        // Each vehicle counts as 1 plus its heavy share, so 100 vehicles at 10
                        // percent heavy count as 110.
                        int v = LaneGroupVolume(lg, true);
                        flow += v * (1 + lg.laneGroupScenario.mHeavyVehicles / 100.0);
                    }
                }
            }
            return (int)Math.Round(flow);
        }

        public int CirculatingLanesNumber()
        {
            CoreNode node = Node;
            if (node == null)
            {
                return 0;
            }
            // The result is at least one lane even when the per-entry difference makes the sum
            // zero or negative. For example, 2 circle lanes with a difference of -1 give 1.
            return Math.Max(1, node.mCircleLanesNumber + mConflictingCircleLanesDiff);
        }

        private bool DoChangeBayLength(Overridable[] bays, SIM_StorageType storage_type, int bay_length)
        {
            int i = (int)storage_type;
            // Returns false for index 0, for out-of-range types, and for setting an
            // already-overridden value to the same number, so callers can tell that nothing
            // changed.
            if (i < 1 || i >= bays.Length || (IsOverridden(bays[i]) && OverridableToInt(bays[i]) == bay_length))
            {
                return false;
            }
            // Any new length becomes flagged, even one equal to the storage length, and from then
            // on stops following the storage.
            bays[i] = OverrideData(bay_length);
            return true;
        }

        // The bay follows the storage length of its side unless the user has set it.
        private bool DoUpdateBayLength(Overridable[] bays, SIM_StorageType storage_type)
        {
            int i = (int)storage_type;
            if (i < 1 || i >= bays.Length || IsOverridden(bays[i]))
            {
                return false;
            }
            // Only the left and right types take a storage length. Any other in-range type follows
            // 0.
            int length = storage_type == SIM_StorageType.STORAGE_LEFT ? mStorageLength[0] : storage_type == SIM_StorageType.STORAGE_RIGHT ? mStorageLength[1] : 0;
            if (bays[i].mDataAndFlag == length)
            {
                return false;
            }
            // Stored raw without the flag so the value stays updatable. The method returns true
            // only when the value actually changed.
            bays[i].mDataAndFlag = length;
            return true;
        }

        /// <summary>
        /// The three HCM editions share the same logic, each applied to its own array.
        /// </summary>
        public bool DoHCM2010ChangeBayLength(SIM_StorageType storage_type, int bay_length) => DoChangeBayLength(mHCM2010BaySegmentLength, storage_type, bay_length);
        public bool DoHCM2010UpdateBayLength(SIM_StorageType storage_type) => DoUpdateBayLength(mHCM2010BaySegmentLength, storage_type);
        public bool DoHCM6thChangeBayLength(SIM_StorageType storage_type, int bay_length) => DoChangeBayLength(mHCM6thBaySegmentLength, storage_type, bay_length);
        public bool DoHCM6thUpdateBayLength(SIM_StorageType storage_type) => DoUpdateBayLength(mHCM6thBaySegmentLength, storage_type);
        public bool DoHCM7thChangeBayLength(SIM_StorageType storage_type, int bay_length) => DoChangeBayLength(mHCM7thBaySegmentLength, storage_type, bay_length);
        public bool DoHCM7thUpdateBayLength(SIM_StorageType storage_type) => DoUpdateBayLength(mHCM7thBaySegmentLength, storage_type);

        // The link speed, at most the approach speed, lower on a short link where vehicles can't reach it.
        public int GetAdjSpeed()
        {
            int speed = approachScenario.mApproachSpeed;
            int dist = InputApproachLinkDistance();
            int reach = IsMetric ? 100 : 300;
            if (dist > 0 && dist < reach)
            {
                // Scales linearly with distance, using integer division and a floor of 1. For
                // example, speed 40 on a 150 ft link gives 40*150/300 = 20. A distance of zero or
                // less, or one at or beyond reach, keeps the full speed.
                speed = Math.Max(1, speed * dist / reach);
            }
            return speed;
        }

        // The nodes and legs the lane groups lead to, by movement.
        public ValueTuple<int[], int[]> GetDestinationNodes()
        {
            // Indexed by position in lngrps, and absent groups leave 0. lngrps must have at most
            // seven entries for these writes to fit.
            var nodesTo = new int[7];
            var appsTo = new int[7];
            for (int k = 0; k < lngrps.Length; k++)
            {
                if (lngrps[k] != null)
                {
                    nodesTo[k] = lngrps[k].mDestinationNodeId;
                    appsTo[k] = lngrps[k].mDestinationApproachId;
                }
            }
            return (nodesTo, appsTo);
        }

        // The lanes at the stop bar from left to right with the movements each carries; a movement without
        // lanes of its own shares the nearest lane of the group it is carried in.
        public List<LaneInfo> GetLaneInfos(int linkLanesNumberAtExit)
        {
            var lanes = new List<LaneInfo>();
            // The first pass adds one entry per own lane of each movement. Going in enum order
            // from U-turn to the second right turn gives the left-to-right order.
            for (int k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k++)
            {
                CoreLaneGroup lg = lngrps[k];
                if (lg == null)
                {
                    continue;
                }
                for (int n = 0; n < lg.mLaneGroupLanesNumber; n++)
                {
                    var info = new LaneInfo();
                    info.DirectionSet.Include((DirectionEnum)k);
                    info.DestNodeId[k] = lg.mDestinationNodeId;
                    info.DestAppId[k] = lg.mDestinationApproachId;
                    lanes.Add(info);
                }
            }
            for (int k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k++)
            {
                CoreLaneGroup lg = lngrps[k];
                // The second pass handles only groups with zero lanes, and it is skipped when
                // there is no lane to share into.
                if (lg == null || lg.mLaneGroupLanesNumber > 0 || lanes.Count == 0)
                {
                    continue;
                }
                DirectionEnum into = SharedInto((DirectionEnum)k);
                if (into == DirectionEnum.LN_NONE)
                {
                    continue;
                }
                // A movement left of its host movement joins the host's leftmost lane, and one to
                // the right joins the host's rightmost lane. For example, a shared right turn
                // joins the last lane of its host.
                int idx = (DirectionEnum)k < into
                    ? lanes.FindIndex(l => l.DirectionSet.Contains(into))
                    : lanes.FindLastIndex(l => l.DirectionSet.Contains(into));
                if (idx >= 0)
                {
                    lanes[idx].DirectionSet.Include((DirectionEnum)k);
                    lanes[idx].DestNodeId[k] = lg.mDestinationNodeId;
                    lanes[idx].DestAppId[k] = lg.mDestinationApproachId;
                }
            }
            // Trims lanes from the right down to the exit lane count. A negative count leaves the
            // list as it is.
            while (lanes.Count > linkLanesNumberAtExit && linkLanesNumberAtExit >= 0)
            {
                lanes.RemoveAt(lanes.Count - 1);
            }
            while (lanes.Count < linkLanesNumberAtExit)
            {
                // Pads by repeating the rightmost lane entry, or by adding an empty LaneInfo when
                // the list is empty.
                lanes.Add(lanes.Count > 0 ? lanes[lanes.Count - 1] : new LaneInfo());
            }
            return lanes;
        }

        public int GetNotRTOnlyLanesNumber()
        {
            int n = 0;
            // Counts the lanes of movements from U-turn through thru, which excludes the right
            // turns.
            for (int k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_THRU; k++)
            {
                n += lngrps[k]?.mLaneGroupLanesNumber ?? 0;
            }
            return n;
        }

        // The right-turn lanes that run in a channel behind an island.
        public int GetRTIslandLanesNumber()
        {
            DirectionEnum r = FindRightestDirection();
            // Counts lanes only when a right channel exists and the rightmost movement is a right
            // turn. Otherwise the result is 0.
            return HasRightChannel() && r >= DirectionEnum.LN_RIGHT_TURN ? lngrps[(int)r]?.mLaneGroupLanesNumber ?? 0 : 0;
        }

        // Brings the lane groups in line with the approach: their node and leg ids and the node each leads to.
        public void UpdateAppMembers()
        {
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg == null)
                {
                    continue;
                }
                lg.mLaneGroupApproach = this;
                lg.mLaneGroupApproachId = mApproachId;
                lg.mLaneGroupNodeId = mAppDestinNodeId;
                // The destination node is the neighbour of this node on the destination leg. A
                // result of 0, from a missing node or no neighbour, keeps the previous id.
                int dest = Node?.GetAdjacentNodeId(lg.mDestinationApproachId) ?? 0;
                if (dest != 0)
                {
                    lg.mDestinationNodeId = dest;
                }
            }
        }

        // Version 7 files: unset lane change distances are taken as calculated, bays follow the storage.
        public void UpdateToVer7()
        {
            for (int i = 0; i < mLaneChangeDists.Length; i++)
            {
                // A zero word carries neither flag nor data. It is replaced by the calculated
                // distance, stored without the flag, so it still counts as a default.
                if (mLaneChangeDists[i].mDataAndFlag == 0)
                {
                    mLaneChangeDists[i].mDataAndFlag = CalcLaneChangeDist((SIM_ChangeLaneDistanceType)i);
                }
            }
            // Covers left, right and any storage types between them in enum order, so every bay
            // array slot that depends on storage is refreshed.
            for (SIM_StorageType s = SIM_StorageType.STORAGE_LEFT; s <= SIM_StorageType.STORAGE_RIGHT; s++)
            {
                DoHCM2010UpdateBayLength(s);
                DoHCM6thUpdateBayLength(s);
                DoHCM7thUpdateBayLength(s);
            }
        }
    }
}
