/*
 * Holds one approach (leg) of a node: its link to the upstream node, storage bays, geometry,
 * per-scenario data in approachScenario and up to six lane groups in lngrps, one slot per movement
 * direction. BuildFieldMap carries the persisted members to and from JSON; Assign and Duplicate
 * copy through that map and then rebuild the lane groups and owner links. Volume, lane and width
 * queries walk lngrps by direction value, and the link queries reach other nodes through the
 * network (Net.NetNode) by node id, passing through bends until an intersection. Node renumbering,
 * unit conversion and the settings windows' SetData items change the fields in place.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // An approach (leg) of a node. Its id is the keypad position of the leg: 7 8 9 north, 4 west, 6 east,
    // 1 2 3 south (5 is the centre). The link runs from the source node (mAppSourceNodeId, where it is the
    // approach mReverseApproachId) into this node; lngrps holds the lane groups by movement.
    public partial class CoreApproach : BaseClass, ICoreApproach
    {
        // Legs counterclockwise from south-west.
        public static readonly int[] APPROACH_BY_CIRCLE_ORDER = { 1, 2, 3, 6, 9, 8, 7, 4 };
        /// <summary>
        /// Indexed by approach id minus 1, so each leg is named by the way its traffic travels: leg
        /// 8 (north) is "SB", leg 2 (south) is "NB", and the centre 5 is "PED".
        /// </summary>
        public static readonly string[] APPROACH_WORLD_POINT_LABELS = { "NE", "NB", "NW", "EB", "PED", "WB", "SE", "SB", "SW" };
        /// <summary>
        /// Indexed by direction value minus 1: the U-turn is 1 and the second right 6, matching the
        /// lngrps loops from LN_U_TURN to LN_RIGHT_TURN_2.
        /// </summary>
        public static readonly string[] SIM_DIRECTION_STRINGS = { "U", "L2", "L", "T", "R", "R2" };
        /// <summary>
        /// The low 26 bits of an Overridable's mDataAndFlag hold the value; OverridableToInt strips
        /// the bits above them.
        /// </summary>
        public const int OVERRIDE_DATA_MASK = 0x3FFFFFF;

        /// <summary>
        /// The node this approach enters; the constructor, Assign and SetApproachNodeId keep it
        /// equal to the owning node's mNodeId.
        /// </summary>
        public int mAppDestinNodeId;
        public int mApproachId;
        public int mAppSourceNodeId;
        public int mReverseApproachId;
        public Overridable mInputApproachLinkDistance;
        public int mGrade;
        public short mInputApproachLanesNumberPlus1;
        public bool bOldNoRTOR;
        public PointInfo2D pntVolDiag;
        public bool bvolDiagMoved;
        public int mForcedApproachId;
        public bool bLinkWeights;
        public byte cMedianType;
        public short nMedianStorage;
        /// <summary>
        /// Index 0 is the left bay and index 1 the right bay (SetData's
        /// itStorageLength/itStorageLengthRt, and GetStoreWidth indexes by SIM_LEFT). A bay's lanes
        /// count only while its length is above 0.
        /// </summary>
        public short[] mStorageLength = new short[2];
        public int[] mFStorageLanes = new int[2];
        public byte mRoundaboutMaxExitLaneId;
        public byte mRightChannelType;
        public int RightRadius;
        public bool mApproachIsCurved;
        public PointInfo mBezierPoint1;
        public PointInfo mBezierPoint2;
        public int mRightTurnAddedLanesNumber;
        public int mInputLinkOffset;
        public int CWWidth;
        public int TWLTL;
        /// <summary>
        /// Left and right taper, in the same order as the storage arrays.
        /// </summary>
        public int[] mTaper = new int[2];
        public bool mStreetNameOverLink;
        public double mStreetNameRelStation;
        public bool mVolDiagramSwitchPosition;
        public double mVolDiagramRelStation;
        /// <summary>
        /// One bit per SIM_ApproachFlagEnum value, read and written by GetApproachFlag and
        /// SetApproachFlag.
        /// </summary>
        public int mApproachFlags;
        /// <summary>
        /// SetHCMUnsignalizedData stores the negated itConflictingCircleLanes value here.
        /// </summary>
        public short mConflictingCircleLanesDiff;
        public byte mCrosswalkVehLanesNumber;
        public ushort mBicycleCrossStreetWidth;
        public string mApproachName = string.Empty;
        /// <summary>
        /// EndMarker names this field, so the legacy binary record stops here.
        /// </summary>
        public short endMark;

        /// <summary>
        /// One slot per direction value; a null slot means the leg has no such movement. The
        /// direction loops read the slots from U-turn through second right.
        /// </summary>
        public CoreLaneGroup[] lngrps = new CoreLaneGroup[7];
        public IBaseClass mApproachNet;
        public IBaseClass mApproachNode;
        /// <summary>
        /// Created in the constructor before clear() runs, because clear() writes the speed,
        /// headway and sink defaults into it.
        /// </summary>
        public TApproachScenario approachScenario;

        public CoreApproach(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        public CoreApproach(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            // Owner and network are stored before clear(), so its travel-speed and metric defaults
            // can read the network.
            mApproachNode = own;
            mApproachNet = a_net;
            approachScenario = new TApproachScenario(this, a_net);
            clear();
            // The leg id and the destination node id are set after clear(), which leaves both
            // untouched.
            mApproachId = idNum;
            if (own is CoreNode node)
            {
                mAppDestinNodeId = node.mNodeId;
            }
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            // Each field is written under its member's name; mInputApproachLinkDistance becomes
            // the record {"mDataAndFlag": n}, and the lane groups' part of the map is added last.
            FieldMap.Add(new TIntegerField(nameof(mAppDestinNodeId), this));
            FieldMap.Add(new TIntegerField(nameof(mApproachId), this));
            FieldMap.Add(new TIntegerField(nameof(mAppSourceNodeId), this));
            FieldMap.Add(new TIntegerField(nameof(mReverseApproachId), this));
            var dist = new TRecordField(nameof(mInputApproachLinkDistance), this);
            FieldMap.Add(dist);
            dist.Add(new TIntegerField(nameof(Overridable.mDataAndFlag), dist.Value));
            FieldMap.Add(new TIntegerField(nameof(mGrade), this));
            FieldMap.Add(new TSmallIntField(nameof(mInputApproachLanesNumberPlus1), this));
            FieldMap.Add(new TBooleanField(nameof(bOldNoRTOR), this));
            FieldMap.Add(new TBooleanField(nameof(bvolDiagMoved), this));
            FieldMap.Add(new TIntegerField(nameof(mForcedApproachId), this));
            FieldMap.Add(new TBooleanField(nameof(bLinkWeights), this));
            FieldMap.Add(new TByteField(nameof(cMedianType), this));
            FieldMap.Add(new TSmallIntField(nameof(nMedianStorage), this));
            // Fixed-length arrays get one "Value" element field per entry, two for each side
            // array.
            AddArray(nameof(mStorageLength), mStorageLength.Length, a => new TSmallIntField("Value", a));
            AddArray(nameof(mFStorageLanes), mFStorageLanes.Length, a => new TIntegerField("Value", a));
            FieldMap.Add(new TByteField(nameof(mRoundaboutMaxExitLaneId), this));
            FieldMap.Add(new TByteField(nameof(mRightChannelType), this));
            FieldMap.Add(new TIntegerField(nameof(RightRadius), this));
            FieldMap.Add(new TBooleanField(nameof(mApproachIsCurved), this));
            AddPoint(nameof(mBezierPoint1));
            AddPoint(nameof(mBezierPoint2));
            FieldMap.Add(new TIntegerField(nameof(mRightTurnAddedLanesNumber), this));
            FieldMap.Add(new TIntegerField(nameof(mInputLinkOffset), this));
            FieldMap.Add(new TIntegerField(nameof(CWWidth), this));
            FieldMap.Add(new TIntegerField(nameof(TWLTL), this));
            AddArray(nameof(mTaper), mTaper.Length, a => new TIntegerField("Value", a));
            FieldMap.Add(new TBooleanField(nameof(mStreetNameOverLink), this));
            FieldMap.Add(new TDoubleField(nameof(mStreetNameRelStation), this));
            FieldMap.Add(new TBooleanField(nameof(mVolDiagramSwitchPosition), this));
            FieldMap.Add(new TDoubleField(nameof(mVolDiagramRelStation), this));
            FieldMap.Add(new TIntegerField(nameof(mApproachFlags), this));
            FieldMap.Add(new TSmallIntField(nameof(mConflictingCircleLanesDiff), this));
            FieldMap.Add(new TByteField(nameof(mCrosswalkVehLanesNumber), this));
            FieldMap.Add(new TWordField(nameof(mBicycleCrossStreetWidth), this));
            FieldMap.Add(new TStringField(nameof(mApproachName), this));
            BuildLaneFieldMap();
        }

        /// <summary>
        /// Builds a one-dimensional array field of exactly count element fields, taking the length
        /// from the member itself rather than by reflection as AddArrayField does.
        /// </summary>
        private void AddArray(string name, int count, Func<TArrayField, TMappedField> element)
        {
            var array = new TArrayField<object>(name, this, 0);
            FieldMap.Add(array);
            for (int i = 0; i < count; i++)
            {
                array.Add(element(array));
            }
        }

        /// <summary>
        /// Maps a point member as the record {"x", "y", "z"}.
        /// </summary>
        private void AddPoint(string name)
        {
            var rec = new TRecordField(name, this);
            FieldMap.Add(rec);
            rec.Add(new TIntegerField("x", rec.Value));
            rec.Add(new TIntegerField("y", rec.Value));
            rec.Add(new TIntegerField("z", rec.Value));
        }

        /// <summary>
        /// Both are null when the owner or network is of another type, and the queries below then
        /// fall back to 0, null or false.
        /// </summary>
        protected CoreNetwork Net => mApproachNet as CoreNetwork;
        protected CoreNode Node => mApproachNode as CoreNode;

        public static int OverridableToInt(Overridable prop)
        {
            // Example: a distance stored with a flag bit above bit 25 still returns only its low
            // 26 bits, the typed length.
            return prop.mDataAndFlag & OVERRIDE_DATA_MASK;
        }

        /// <summary>
        /// Example: MovementName(8, LN_LEFT_TURN) gives "SBL"; leg 5 or a direction outside
        /// U-turn..second right gives the leg label alone, and an id outside 1..9 gives an empty
        /// string.
        /// </summary>
        public static string MovementName(int approach_id, DirectionEnum direction)
        {
            if (approach_id < 1 || approach_id > 9)
            {
                return string.Empty;
            }
            if (approach_id == 5 || direction < DirectionEnum.LN_U_TURN || direction > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return APPROACH_WORLD_POINT_LABELS[approach_id - 1];
            }
            return APPROACH_WORLD_POINT_LABELS[approach_id - 1] + SIM_DIRECTION_STRINGS[(byte)direction - 1];
        }

        // The leg after app_id in counterclockwise order (0 for the centre).
        public static int CircleStep(int app_id, int steps)
        {
            // Legs not on the circle (5 or any other number) give 0.
            int i = Array.IndexOf(APPROACH_BY_CIRCLE_ORDER, app_id);
            if (i < 0)
            {
                return 0;
            }
            int n = APPROACH_BY_CIRCLE_ORDER.Length;
            // steps may be negative: the double modulo wraps both ways. CircleStep(4, 1) wraps
            // from index 7 to index 0 and gives 1; CircleStep(1, -1) gives (-1 % 8 + 8) % 8 = 7,
            // so leg 4.
            return APPROACH_BY_CIRCLE_ORDER[((i + steps) % n + n) % n];
        }

        /// <summary>
        /// Visits the approach first, then each present lane group in direction order.
        /// </summary>
        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
            foreach (CoreLaneGroup lg in lngrps)
            {
                lg?.Accept(netVisitor);
            }
        }

        /// <summary>
        /// Two approaches match only if they join the same two nodes, have equal bay lengths, have
        /// lane groups in the same direction slots, and each pair of lane groups matches by its own
        /// AllowQuick.
        /// </summary>
        public bool AllowQuick(CoreApproach app2)
        {
            if (app2 == null || mAppDestinNodeId != app2.mAppDestinNodeId || mAppSourceNodeId != app2.mAppSourceNodeId
                || mStorageLength[0] != app2.mStorageLength[0] || mStorageLength[1] != app2.mStorageLength[1])
            {
                return false;
            }
            for (DirectionEnum b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if ((lngrps[(byte)b] != null) != (app2.lngrps[(byte)b] != null))
                {
                    return false;
                }
                if (lngrps[(byte)b] != null && !lngrps[(byte)b].AllowQuick(app2.lngrps[(byte)b]))
                {
                    return false;
                }
            }
            return true;
        }

        private static int LaneGroupVolume(CoreLaneGroup lg, bool bAdj)
        {
            // The adjusted volume applies growth and the peak hour factor; the unadjusted one
            // applies growth only.
            return bAdj ? lg.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH, sVolAdjustsEnum.VOL_ADJ_PHF })
                : lg.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH });
        }

        // The volume entering the link at its upstream intersection: the movements there that head for
        // this link (through bends on the way).
        public int ApproachEntryVolume(bool bAdj)
        {
            // e starts as this link's leg id at the upstream node; a missing node or an id outside
            // 1..9 gives 0.
            CoreNode f = Net?.NetNode(mAppSourceNodeId);
            int e = mReverseApproachId;
            int j = 0;
            if (f == null || e < 1 || e > 9)
            {
                return 0;
            }
            int c = 0;
            // At a bend the link continues through the bend's classic through leg; e becomes that
            // continuation's leg id at the next node upstream. The walk stops after 11 steps or
            // where the chain breaks.
            while (f is CoreBend)
            {
                int thru = f.FindClassicThruApproachId(e);
                CoreNode g = Net.NetNode(f.GetAdjacentNodeId(thru));
                int i = f.GetReverseApproachId(thru);
                if (i == 0 || g == null)
                {
                    break;
                }
                e = i;
                f = g;
                if (++c > 10)
                {
                    break;
                }
            }
            // If the walk ends somewhere other than an intersection, nothing is summed and the
            // result is 0.
            if (f is CoreIntersection)
            {
                // Every movement of every leg there whose destination leg is e feeds this link.
                for (int d = 1; d <= 9; d++)
                {
                    for (DirectionEnum a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_RIGHT_TURN_2; a++)
                    {
                        CoreLaneGroup b = f.GetLG(d, a);
                        if (b != null && b.mDestinationApproachId == e)
                        {
                            j += LaneGroupVolume(b, bAdj);
                        }
                    }
                }
            }
            return j;
        }

        // The volume leaving this approach into the node: the sum of its lane groups.
        public int ApproachExitVolume(bool bAdj)
        {
            // Empty direction slots add nothing, so an approach without lane groups gives 0.
            int a = 0;
            for (DirectionEnum b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null)
                {
                    a += LaneGroupVolume(lngrps[(byte)b], bAdj);
                }
            }
            return a;
        }

        /// <summary>
        /// Counts all lanes of the lane groups, bay lanes included.
        /// </summary>
        public int ApproachLanesNumber()
        {
            int a = 0;
            for (DirectionEnum b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null)
                {
                    a += lngrps[(byte)b].mLaneGroupLanesNumber;
                }
            }
            return a;
        }

        // The lanes of the link itself: the storage bay lanes are not carried up the link.
        public int ApproachLanesNumberWithoutStorage()
        {
            // Example: a left bay 150 long with 1 lane, plus 2 through lanes, gives 3 - 1 = 2. A
            // bay of length 0 keeps its lanes in the count, and the result never drops below 0.
            int a = ApproachLanesNumber();
            if (mStorageLength[0] > 0)
            {
                a -= mFStorageLanes[0];
            }
            if (mStorageLength[1] > 0)
            {
                a -= mFStorageLanes[1];
            }
            return Math.Max(0, a);
        }

        public int GetNumberOfLanes()
        {
            return ApproachLanesNumber();
        }

        private bool IsMetric => Net != null && Net.mIsMetric;

        public int DistanceAdjusted80(int dist)
        {
            // Example (feet): 500 gives 420; 60 gives 1, since the result is never below 1. Metric
            // networks subtract 240.
            int a = dist - (IsMetric ? 240 : 80);
            return a <= 0 ? 1 : a;
        }

        public int ApproachLengthAdj80()
        {
            return DistanceAdjusted80(InputApproachLinkDistance());
        }

        public int InputApproachLinkDistance()
        {
            return OverridableToInt(mInputApproachLinkDistance);
        }

        public int CalcMedianWidth()
        {
            // The median is the wider of this leg's and the opposite keypad leg's (10 - id: 8
            // faces 2, 4 faces 6).
            int a = CalcMedianWidthPass1();
            CoreApproach b = Node?.GetApproach(10 - mApproachId);
            if (b != null)
            {
                a = Math.Max(a, b.CalcMedianWidthPass1());
            }
            return a;
        }

        // The width of the left-turn lanes at an intersection plus the opposing left storage not matched here.
        public int CalcMedianWidthPass1()
        {
            int d = 0;
            // The widths of the U-turn, second left and left lane groups count only at
            // intersections.
            if (Node is CoreIntersection)
            {
                for (DirectionEnum a = DirectionEnum.LN_U_TURN; a <= DirectionEnum.LN_LEFT_TURN; a++)
                {
                    if (lngrps[(byte)a] != null)
                    {
                        d += lngrps[(byte)a].mLaneWidth * lngrps[(byte)a].mLaneGroupLanesNumber;
                    }
                }
            }
            int c = GetStoreWidth(SIM_LeftRightTypeEnum.SIM_LEFT);
            // b is the left bay width of the opposing direction on the same link, reduced by this
            // leg's own left bay width and never below 0. Example: own 12, opposing 24, adds 12.
            int b = ReverseApp()?.GetStoreWidth(SIM_LeftRightTypeEnum.SIM_LEFT) ?? 0;
            b -= Math.Min(b, c);
            return d + b;
        }

        // The width of the storage bay lanes on the given side: the lanes of the outermost lane groups.
        public int GetStoreWidth(SIM_LeftRightTypeEnum t)
        {
            int a = 0;
            // A bay of length 0 or less has no width, whatever its lane count.
            if (mStorageLength[(int)t] <= 0)
            {
                return 0;
            }
            int b = mFStorageLanes[(int)t];
            // Left bays fill from the U-turn slot inward; right bays fill from the second right
            // slot inward.
            int first = t == SIM_LeftRightTypeEnum.SIM_LEFT ? (int)DirectionEnum.LN_U_TURN : (int)DirectionEnum.LN_RIGHT_TURN_2;
            int step = t == SIM_LeftRightTypeEnum.SIM_LEFT ? 1 : -1;
            for (int k = first; k >= (int)DirectionEnum.LN_U_TURN && k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k += step)
            {
                CoreLaneGroup lg = lngrps[k];
                if (lg != null && lg.mLaneGroupLanesNumber != 0)
                {
                    // Example: 2 left bay lanes, an empty U-turn group skipped, one 12-wide left
                    // lane (b becomes 1), then 11-wide through lanes, of which one is taken: 12 +
                    // 11 = 23.
                    a += lg.mLaneWidth * Math.Min(lg.mLaneGroupLanesNumber, b);
                    b -= lg.mLaneGroupLanesNumber;
                    if (b <= 0)
                    {
                        break;
                    }
                }
            }
            return a;
        }


        // Travel time on the link in tenths of a second (distance in ft or m, speed in mph or km/h).
        public int CalcTravelTime()
        {
            // Without a positive speed the time is 0, so no division by zero.
            int speed = approachScenario.mApproachSpeed;
            if (speed <= 0)
            {
                return 0;
            }
            long b = InputApproachLinkDistance();
            // The distance is widened to long before multiplying by 36000. Example (feet, mph):
            // 5280 at 30 gives 5280 * 36000 / (30 * 5280) = 1200 tenths, 120 seconds.
            return (int)(b * 36000 / (speed * (IsMetric ? 10000L : 5280L)));
        }

        public int CrossLink()
        {
            // The loop starts at the second left, so a U-turn group is never returned; the last
            // group in direction order that leaves by a leg other than the classic through leg
            // wins, and 0 means there is none.
            int b = Node?.FindClassicThruApproachId(mApproachId) ?? 0;
            int a = 0;
            for (DirectionEnum c = DirectionEnum.LN_LEFT_TURN_2; c <= DirectionEnum.LN_RIGHT_TURN_2; c++)
            {
                if (lngrps[(byte)c] != null && lngrps[(byte)c].mDestinationApproachId != b)
                {
                    a = lngrps[(byte)c].mDestinationApproachId;
                }
            }
            return a;
        }

        public CoreApproach Duplicate(IBaseClass own)
        {
            // The copy is made by the factory of this approach's network with the same leg id,
            // then filled by Assign under the new owner.
            CoreApproach a = NetworkObjectFactory.Of(mApproachNet).CreateApproach(own, mApproachNet, mApproachId);
            a.Assign(own, this);
            return a;
        }

        public virtual void Assign(IBaseClass own, CoreApproach src)
        {
            // The mapped fields and the scenario are copied first; the owner, the destination node
            // id overwritten by the copy, and the lane groups are then set again for the new
            // owner.
            assign(src);
            approachScenario.assign(src.approachScenario);
            mApproachNode = own;
            mApproachName = src.mApproachName;
            if (own is CoreNode node)
            {
                mAppDestinNodeId = node.mNodeId;
            }
            for (int i = 0; i < lngrps.Length; i++)
            {
                // Each lane group is duplicated with this approach as its owner, so the copy
                // shares no lane group with src; empty slots stay null.
                lngrps[i] = src.lngrps[i]?.Duplicate(this);
            }
        }


        public void AssignLaneGroup(DirectionEnum lg, CoreLaneGroup lngrp)
        {
            // Places the group in its direction slot and points its approach, direction, leg id
            // and node id back at this slot, so the two stay consistent; null just empties the
            // slot.
            lngrps[(int)lg] = lngrp;
            if (lngrp != null)
            {
                lngrp.mLaneGroupApproach = this;
                lngrp.mLaneGroupDirection = lg;
                lngrp.mLaneGroupApproachId = mApproachId;
                lngrp.mLaneGroupNodeId = mAppDestinNodeId;
            }
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        public override eObjType objectType()
        {
            return eObjType.OT_APP;
        }

        public DirectionEnum FindDirectionToApproach(int approach_id)
        {
            // Returns the first direction, from U-turn to second right, whose lane group leaves by
            // the given leg, or LN_NONE for an id outside 1..9 or no such movement.
            if (approach_id < 1 || approach_id > 9)
            {
                return DirectionEnum.LN_NONE;
            }
            for (DirectionEnum b = DirectionEnum.LN_U_TURN; b <= DirectionEnum.LN_RIGHT_TURN_2; b++)
            {
                if (lngrps[(byte)b] != null && lngrps[(byte)b].mDestinationApproachId == approach_id)
                {
                    return b;
                }
            }
            return DirectionEnum.LN_NONE;
        }

        public DirectionEnum FindMainDirection()
        {
            // Among left, through and right, the group leaving by the node's classic through leg
            // is the main direction; without one the prime direction is used.
            int b = Node?.FindClassicThruApproachId(mApproachId) ?? 0;
            for (DirectionEnum a = DirectionEnum.LN_LEFT_TURN; a <= DirectionEnum.LN_RIGHT_TURN; a++)
            {
                if (lngrps[(byte)a] != null && lngrps[(byte)a].mDestinationApproachId == b)
                {
                    return a;
                }
            }
            return FindPrimeDirection();
        }

        public DirectionEnum FindPrimeDirection()
        {
            // The order of preference is through, left, right; with none of them the result is
            // still LN_THRU, even if that slot is empty.
            if (lngrps[(byte)DirectionEnum.LN_THRU] != null)
            {
                return DirectionEnum.LN_THRU;
            }
            if (lngrps[(byte)DirectionEnum.LN_LEFT_TURN] != null)
            {
                return DirectionEnum.LN_LEFT_TURN;
            }
            if (lngrps[(byte)DirectionEnum.LN_RIGHT_TURN] != null)
            {
                return DirectionEnum.LN_RIGHT_TURN;
            }
            return DirectionEnum.LN_THRU;
        }

        public DirectionEnum FindRightestDirection()
        {
            // Searches from the second right down to the left turn, so a U-turn is never returned;
            // LN_NONE when all those slots are empty.
            for (DirectionEnum a = DirectionEnum.LN_RIGHT_TURN_2; a >= DirectionEnum.LN_LEFT_TURN; a--)
            {
                if (lngrps[(byte)a] != null)
                {
                    return a;
                }
            }
            return DirectionEnum.LN_NONE;
        }

        public bool GetApproachFlag(SIM_ApproachFlagEnum flag)
        {
            int b = (int)flag;
            // Flag values outside 0..31 read as false.
            return b >= 0 && b < 32 && (mApproachFlags & (1 << b)) != 0;
        }

        public void SetApproachFlag(SIM_ApproachFlagEnum flag, bool value)
        {
            int b = (int)flag;
            // Flag values outside 0..31 are ignored.
            if (b < 0 || b >= 32)
            {
                return;
            }
            mApproachFlags = value ? mApproachFlags | (1 << b) : mApproachFlags & ~(1 << b);
        }

        // The straight line from the upstream node to this node.
        public void GetApproachNodesLine(ref LineInfo li)
        {
            CoreNode src = Net?.NetNode(mAppSourceNodeId);
            CoreNode dst = Node;
            // With either node missing the line is left unchanged.
            if (src == null || dst == null)
            {
                return;
            }
            li.x1 = src.mCNodePoint.x;
            li.y1 = src.mCNodePoint.y;
            li.x2 = dst.mCNodePoint.x;
            li.y2 = dst.mCNodePoint.y;
        }

        public int FindLinkDistanceBetweenNodes()
        {
            CoreNode src = Net?.NetNode(mAppSourceNodeId);
            CoreNode dst = Node;
            if (src == null || dst == null)
            {
                return 0;
            }
            // Example: nodes at (0, 0) and (300, 400) are 500 apart, rounded to whole units.
            double dx = dst.mCNodePoint.x - src.mCNodePoint.x;
            double dy = dst.mCNodePoint.y - src.mCNodePoint.y;
            return (int)Math.Round(Math.Sqrt(dx * dx + dy * dy));
        }

        // Bearing of the link into the node in degrees (0 east, counterclockwise).
        public int LineAngle()
        {
            CoreNode src = Net?.NetNode(mAppSourceNodeId);
            CoreNode dst = Node;
            if (src == null || dst == null)
            {
                return 0;
            }
            // Atan2 gives -180..180 degrees; negatives are shifted up by 360. Example: from (0, 0)
            // to (0, -100) gives -90, so 270.
            double ang = Math.Atan2(dst.mCNodePoint.y - src.mCNodePoint.y, dst.mCNodePoint.x - src.mCNodePoint.x) * 180 / Math.PI;
            return (int)Math.Round(ang < 0 ? ang + 360 : ang);
        }

        public bool HasRightChannel()
        {
            return mRightChannelType > 0;
        }

        public bool LaneGroupIsRightChannel(DirectionEnum direction)
        {
            // Only the rightmost present lane group can be the channelized right turn, and only
            // while mRightChannelType is above 0.
            return direction == FindRightestDirection() && HasRightChannel();
        }

        public bool IsLaned(DirectionEnum lg_dir)
        {
            CoreLaneGroup lngrp = lngrps[(byte)lg_dir];
            if (lngrp == null)
            {
                return false;
            }
            // A laneless group still counts as laned when its movement is carried in a neighbour's
            // lanes.
            return lngrp.mLaneGroupLanesNumber > 0 || LaneGroupIsSharedWithMain(lg_dir);
        }

        public bool IsPhaseable(DirectionEnum lg_dir)
        {
            CoreLaneGroup b = lngrps[(byte)lg_dir];
            if (b == null)
            {
                return false;
            }
            if (b.mLaneGroupLanesNumber > 0)
            {
                return true;
            }
            // A laneless group of the U-turn, second left, left or through slot can still get a
            // phase if it has volume or is shared; a laneless right-side group never does.
            if (lg_dir <= DirectionEnum.LN_THRU)
            {
                return b.laneGroupScenario.mLaneGroupVolume > 0 || LaneGroupIsSharedWithMain(lg_dir);
            }
            return false;
        }

        // The lane group a laneless movement is carried in: the nearest laned group towards the prime direction.
        public DirectionEnum SharedInto(DirectionEnum lg_dir)
        {
            CoreLaneGroup c = lngrps[(byte)lg_dir];
            // An absent or laned group is its own carrier and is returned unchanged.
            if (c == null || c.mLaneGroupLanesNumber > 0)
            {
                return lg_dir;
            }
            DirectionEnum d = FindPrimeDirection();
            // Example: a laneless left (3) beside a laned through prime (4) steps +1 and returns
            // LN_THRU; a laneless right steps -1 towards the through. The search stops at the
            // prime direction and gives LN_NONE if nothing laned is found before it.
            int step = lg_dir < d ? 1 : -1;
            for (int k = (int)lg_dir + step; k >= (int)DirectionEnum.LN_U_TURN && k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k += step)
            {
                DirectionEnum b = (DirectionEnum)k;
                if (lngrps[(byte)b] != null && lngrps[(byte)b].mLaneGroupLanesNumber > 0)
                {
                    return b;
                }
                if (b == d)
                {
                    break;
                }
            }
            return DirectionEnum.LN_NONE;
        }

        public bool LaneGroupIsSharedWithMain(DirectionEnum lg_dir)
        {
            CoreLaneGroup c = lngrps[(byte)lg_dir];
            if (c == null)
            {
                return false;
            }
            // A laneless group with volume counts as shared before any other test, even in the
            // prime direction.
            if (c.mLaneGroupLanesNumber == 0 && c.laneGroupScenario.mLaneGroupVolume > 0)
            {
                return true;
            }
            if (lg_dir == FindPrimeDirection())
            {
                return false;
            }
            // Otherwise a laneless group shares only when its settings allow it and SharedInto
            // finds a laned group to carry it.
            return c.mLaneGroupLanesNumber == 0 && c.mIsSharedBySettings && SharedInto(lg_dir) != DirectionEnum.LN_NONE;
        }

        // The movements a lane group may share its lanes with: on the right the next turn out, on the left the
        // U-turn or second left (Synchro's sharing table), none where a nearer group stands between.
        public void GetShareDirections(DirectionEnum direction, ref DirectionEnum right_share_dir, ref DirectionEnum left_share_dir)
        {
            // Rows are indexed by direction value: the second left may take the U-turn, the left
            // takes the second left else the U-turn, the through takes the left else the U-turn.
            // The first present candidate in a row wins.
            DirectionEnum[,] leftShare =
            {
                { DirectionEnum.LN_NONE, DirectionEnum.LN_NONE },
                { DirectionEnum.LN_NONE, DirectionEnum.LN_NONE },
                { DirectionEnum.LN_U_TURN, DirectionEnum.LN_NONE },
                { DirectionEnum.LN_LEFT_TURN_2, DirectionEnum.LN_U_TURN },
                { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_U_TURN },
                { DirectionEnum.LN_U_TURN, DirectionEnum.LN_NONE },
                { DirectionEnum.LN_NONE, DirectionEnum.LN_NONE },
            };
            DirectionEnum[,] rightShare = new DirectionEnum[7, 2];
            rightShare[(byte)DirectionEnum.LN_RIGHT_TURN, 0] = DirectionEnum.LN_THRU;
            rightShare[(byte)DirectionEnum.LN_RIGHT_TURN, 1] = DirectionEnum.LN_LEFT_TURN;
            // Right-share candidates: the left and the through share with the right turn, the
            // right turn with the second right. Array d cancels the left's right share when a
            // through group is present.
            DirectionEnum[] c = { DirectionEnum.LN_NONE, DirectionEnum.LN_NONE, DirectionEnum.LN_NONE, DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2, DirectionEnum.LN_NONE };
            DirectionEnum[] d = { DirectionEnum.LN_NONE, DirectionEnum.LN_NONE, DirectionEnum.LN_NONE, DirectionEnum.LN_THRU, DirectionEnum.LN_NONE, DirectionEnum.LN_NONE, DirectionEnum.LN_NONE };
            left_share_dir = DirectionEnum.LN_NONE;
            right_share_dir = DirectionEnum.LN_NONE;
            // Out-of-range direction values leave both results LN_NONE.
            if ((byte)direction >= c.Length)
            {
                return;
            }
            if (c[(byte)direction] != 0 && lngrps[(byte)c[(byte)direction]] != null)
            {
                right_share_dir = c[(byte)direction];
            }
            if (d[(byte)direction] != 0 && lngrps[(byte)d[(byte)direction]] != null)
            {
                right_share_dir = DirectionEnum.LN_NONE;
            }
            for (int a = 0; a <= 1; a++)
            {
                if (leftShare[(byte)direction, a] == 0)
                {
                    break;
                }
                if (lngrps[(byte)leftShare[(byte)direction, a]] != null)
                {
                    left_share_dir = leftShare[(byte)direction, a];
                    break;
                }
            }
            // For a right-turn group, a present through or left group clears the left share found
            // above.
            for (int a = 0; a <= 1; a++)
            {
                if (rightShare[(byte)direction, a] == 0)
                {
                    break;
                }
                if (lngrps[(byte)rightShare[(byte)direction, a]] != null)
                {
                    left_share_dir = DirectionEnum.LN_NONE;
                    break;
                }
            }
        }


        // The link volume: the volume leaving the link at the next intersection downstream of bends.
        public int LinkVol()
        {
            // At an intersection the link volume is just this approach's adjusted exit volume.
            if (Node is CoreIntersection)
            {
                return ApproachExitVolume(true);
            }
            CoreNode d = Node;
            int a = mApproachId;
            int guard = 0;
            // Downstream walk through bends: at each bend, move to the node across the classic
            // through leg and take this chain's leg id there (the reverse id of that leg), for at
            // most 20 bends.
            while (d is CoreBend && guard++ < 20)
            {
                int b = d.FindClassicThruApproachId(a);
                int c = d.GetAdjacentNodeId(b);
                a = d.mApproachs[b]?.mReverseApproachId ?? 0;
                if (a == 0)
                {
                    break;
                }
                d = Net.NetNode(c);
            }
            // If the walk cannot reach an intersection leg, the volume entering the link upstream
            // is used instead.
            if (d is CoreIntersection && a != 0 && d.mApproachs[a] != null)
            {
                return d.mApproachs[a].ApproachExitVolume(true);
            }
            return ApproachEntryVolume(true);
        }

        public CoreApproach ReverseApp()
        {
            CoreNode b = Net?.NetNode(mAppSourceNodeId);
            // The approach of the opposite direction on the same link, entering the upstream node;
            // null when that node is missing or the reverse id is outside 1..9.
            if (b != null && mReverseApproachId >= 1 && mReverseApproachId <= 9)
            {
                return b.mApproachs[mReverseApproachId];
            }
            return null;
        }

        public SIM_StorageType StorageType(DirectionEnum f)
        {
            switch (f)
            {
                case DirectionEnum.LN_LEFT_TURN:
                    return SIM_StorageType.STORAGE_LEFT;
                case DirectionEnum.LN_RIGHT_TURN:
                    return SIM_StorageType.STORAGE_RIGHT;
                case DirectionEnum.LN_U_TURN:
                    // A U-turn uses the left bay only when the leg has no left-turn group; the
                    // second left and second right have no bay.
                    return lngrps[(byte)DirectionEnum.LN_LEFT_TURN] == null ? SIM_StorageType.STORAGE_LEFT : SIM_StorageType.STORAGE_NONE;
                case DirectionEnum.LN_THRU:
                    return SIM_StorageType.STORAGE_THRU;
            }
            return SIM_StorageType.STORAGE_NONE;
        }

        public bool StreetNameOverLink()
        {
            return mStreetNameOverLink;
        }

        public double StreetNameRelStation()
        {
            return mStreetNameRelStation;
        }

        public override int StringSizeOf()
        {
            // Two bytes of length prefix plus the characters of the name.
            return 2 + mApproachName.Length;
        }

        public int NextCcwApproachId()
        {
            return Node?.NextCcwApproachId(mApproachId) ?? 0;
        }

        public int NextCwApproachId()
        {
            return Node?.NextCwApproachId(mApproachId) ?? 0;
        }

        // A new leg: no lane groups, the network's travel speed, Synchro's defaults for the rest.
        public override void clear()
        {
            base.clear();
            mApproachName = string.Empty;
            // The lane group references are dropped; the leg id and destination node id are left
            // as they are.
            Array.Clear(lngrps, 0, lngrps.Length);
            mAppSourceNodeId = 0;
            mReverseApproachId = 0;
            mInputApproachLinkDistance = new Overridable();
            mRoundaboutMaxExitLaneId = 0;
            short travel = Net?.networkScenario?.mTravelSpeed ?? 0;
            // Without a positive network travel speed the default is 50 on metric networks and 30
            // otherwise.
            approachScenario.mApproachSpeed = travel > 0 ? travel : (IsMetric ? 50 : 30);
            approachScenario.PercMidBlock = 0;
            approachScenario.mApproachUnsigType = SIM_UnsigAproachType.UNSIGNAL_STOP;
            approachScenario.appHeadway = 100;
            // Sink weights and volumes are reset for legs 1 to 9; index 0 is left as it is.
            for (int a = 1; a <= 9; a++)
            {
                approachScenario.sinkWtFact[a] = 100;
                approachScenario.SinkFromVol[a] = 0;
            }
            mGrade = 0;
            mInputApproachLanesNumberPlus1 = 0;
            bvolDiagMoved = false;
            bLinkWeights = false;
            cMedianType = 0;
            nMedianStorage = 0;
            mStorageLength[0] = 0;
            mStorageLength[1] = 0;
            mFStorageLanes[0] = 0;
            mFStorageLanes[1] = 0;
            mRightChannelType = 0;
            // Default right curb radius: 150 metric, 50 otherwise.
            RightRadius = IsMetric ? 150 : 50;
            mInputLinkOffset = 0;
            TWLTL = 0;
            mApproachFlags = 0;
        }

        public void ChangeLaneGroupsAppId(int[] change_approach_ids)
        {
            foreach (CoreLaneGroup lg in lngrps)
            {
                // change_approach_ids is indexed by the old leg id. Example: entry 4 holding 6
                // sends a group bound for leg 4 to leg 6; destinations of 0 or beyond the table
                // are kept.
                if (lg != null && lg.mDestinationApproachId > 0 && lg.mDestinationApproachId < change_approach_ids.Length)
                {
                    lg.mDestinationApproachId = change_approach_ids[lg.mDestinationApproachId];
                }
            }
        }

        public void ConvertUnits(double fact, double speedFact)
        {
            // fact scales lengths and coordinates, speedFact the speed; lane groups convert
            // themselves first.
            foreach (CoreLaneGroup lg in lngrps)
            {
                lg?.ConvertUnits(fact, speedFact);
            }
            mStorageLength[0] = (short)Math.Round(mStorageLength[0] * fact);
            mStorageLength[1] = (short)Math.Round(mStorageLength[1] * fact);
            pntVolDiag.x = (int)Math.Round(pntVolDiag.x * fact);
            pntVolDiag.y = (int)Math.Round(pntVolDiag.y * fact);
            RightRadius = (int)Math.Round(RightRadius * fact);
            mBezierPoint1.x = (int)Math.Round(mBezierPoint1.x * fact);
            mBezierPoint1.y = (int)Math.Round(mBezierPoint1.y * fact);
            mBezierPoint1.z = (int)Math.Round(mBezierPoint1.z * fact);
            mBezierPoint2.x = (int)Math.Round(mBezierPoint2.x * fact);
            mBezierPoint2.y = (int)Math.Round(mBezierPoint2.y * fact);
            mBezierPoint2.z = (int)Math.Round(mBezierPoint2.z * fact);
            // A measured link length is measured again between the (converted) nodes; a typed one is scaled.
            mInputApproachLinkDistance = IsOverridden(mInputApproachLinkDistance)
                ? OverrideData((int)Math.Round(InputApproachLinkDistance() * fact))
                : new Overridable { mDataAndFlag = FindLinkDistanceBetweenNodes() };
            // The converted speed goes through SetData's itSpeed case, like a typed speed.
            SetData((int)Math.Round(approachScenario.mApproachSpeed * speedFact), eAprItem.itSpeed);
            for (int a = 0; a < mLaneChangeDists.Length; a++)
            {
                // Lane change distances and the median width are scaled only when overridden;
                // other values keep their stored data.
                if (IsOverridden(mLaneChangeDists[a]))
                {
                    mLaneChangeDists[a] = OverrideData((int)Math.Round(OverridableToInt(mLaneChangeDists[a]) * fact));
                }
            }
            if (IsOverridden(FMedianWidth))
            {
                FMedianWidth = OverrideData((int)Math.Round(OverridableToInt(FMedianWidth) * fact));
            }
            // Example: with fact 0.3048 an offset of 200 becomes 61.
            mInputLinkOffset = (int)Math.Round(mInputLinkOffset * fact);
            CWWidth = (int)Math.Round(CWWidth * fact);
            mTaper[0] = (int)Math.Round(mTaper[0] * fact);
            mTaper[1] = (int)Math.Round(mTaper[1] * fact);
        }


        /// <summary>
        /// Copies only the speed, grade, typed lane count and street name; lane groups, bays and
        /// geometry are not touched.
        /// </summary>
        public void CopyApproachInfo(CoreApproach app)
        {
            approachScenario.mApproachSpeed = app.approachScenario.mApproachSpeed;
            mGrade = app.mGrade;
            mInputApproachLanesNumberPlus1 = app.mInputApproachLanesNumberPlus1;
            mApproachName = app.mApproachName;
        }


        public void SetApproachNodeId(int @new)
        {
            mAppDestinNodeId = @new;
            // The lane groups' node id follows the approach's, so both keep naming the same node.
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg != null)
                {
                    lg.mLaneGroupNodeId = @new;
                }
            }
        }

        // Renumbers the nodes the link and its lane groups refer to (merge or renumbering of networks).
        public void updateAdjs(TMergeRenumInfo mri)
        {
            // A leg without an upstream node (id below 1) is left unchanged, lane groups included.
            if (mAppSourceNodeId < 1)
            {
                return;
            }
            // mri.newNde is indexed by old node id and gives the new id, for the link's source and
            // for every lane group's destination node.
            mAppSourceNodeId = mri.newNde[mAppSourceNodeId];
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg != null)
                {
                    lg.mDestinationNodeId = mri.newNde[lg.mDestinationNodeId];
                }
            }
        }

        // A node was inserted or removed along the link: ids node2 become node1 and node3 become node2.
        public void UpdateApproachNodes(int node1_id, int node2_id, int node3_id, bool saveForUndo)
        {
            // Example with node1 10, node2 11, node3 12: a destination of 11 becomes 10, and 12
            // becomes 11; other ids stay.
            if (mAppDestinNodeId == node2_id)
            {
                mAppDestinNodeId = node1_id;
            }
            else if (mAppDestinNodeId == node3_id)
            {
                mAppDestinNodeId = node2_id;
            }
            if (mAppSourceNodeId == node2_id || mAppSourceNodeId == node3_id)
            {
                // The node's undo copy is saved before its source id changes, if asked.
                if (saveForUndo)
                {
                    Node?.SaveForUndo();
                }
                // The same shift applies to the source: 11 becomes 10, 12 becomes 11.
                mAppSourceNodeId = mAppSourceNodeId == node2_id ? node1_id : node2_id;
            }
            UpdateLGsNodes(node1_id, node2_id, node3_id, saveForUndo);
        }


        public void UpdateLGsNodes(int node1_id, int node2_id, int node3_id, bool saveForUndo)
        {
            foreach (CoreLaneGroup lg in lngrps)
            {
                if (lg == null)
                {
                    continue;
                }
                // Each lane group's node and destination ids are shifted as in
                // UpdateApproachNodes; an undo copy is saved before each destination change, if
                // asked.
                if (lg.mLaneGroupNodeId == node2_id)
                {
                    lg.mLaneGroupNodeId = node1_id;
                }
                else if (lg.mLaneGroupNodeId == node3_id)
                {
                    lg.mLaneGroupNodeId = node2_id;
                }
                if (lg.mDestinationNodeId == node2_id || lg.mDestinationNodeId == node3_id)
                {
                    if (saveForUndo)
                    {
                        Node?.SaveForUndo();
                    }
                    lg.mDestinationNodeId = lg.mDestinationNodeId == node2_id ? node1_id : node2_id;
                }
            }
        }


        // The lane groups of the upstream node that head for this node receive the link's main lanes.
        public void UpdateSourceNodeAppReceivingLanes()
        {
            CoreNode a = Net?.NetNode(mAppSourceNodeId);
            if (a == null)
            {
                return;
            }
            // The lane count is this node's main lanes for this leg, or the leg's lanes without
            // bays when there is no node.
            int c = Node?.GetLinkMainLanesNumber(mApproachId, false) ?? ApproachLanesNumberWithoutStorage();
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach b = a.GetApproach(d);
                if (b == null)
                {
                    continue;
                }
                foreach (CoreLaneGroup lg in b.lngrps)
                {
                    // Every lane group on any leg of the upstream node whose destination is this
                    // node takes that count as its receiving lanes.
                    if (lg != null && lg.mDestinationNodeId == mAppDestinNodeId)
                    {
                        lg.mReceivingLanes = c;
                    }
                }
            }
        }


        public virtual void SetData(int dat, eAprItem itm)
        {
            // The HCM helpers go first; each returns true when it takes the item, so their items
            // never reach the switch below, and items no case takes are ignored.
            if (SetHCMUnsignalizedData(dat, itm)) return; // the HCM 6th/2010 unsignalized windows' items
            if (SetHCM7thData(dat, itm)) return; // the HCM 7th TWSC and roundabout windows' items
            switch (itm)
            {
                case eAprItem.itSpeed:
                    approachScenario.mApproachSpeed = dat;
                    break;
                case eAprItem.itGrade:
                    mGrade = dat;
                    break;
                case eAprItem.itStorageLength:
                    mStorageLength[0] = (short)dat;
                    break;
                case eAprItem.itStorageLengthRt:
                    mStorageLength[1] = (short)dat;
                    break;
                case eAprItem.itStorageLanes:
                    mFStorageLanes[0] = dat;
                    break;
                case eAprItem.itStorageLanesRt:
                    mFStorageLanes[1] = dat;
                    break;
                // The simulation settings window's column (a bend's drop side and headway, bays' tapers, median,
                // crosswalk, two-way left turn lane, lane change distances, connector offset)
                case eAprItem.itDropSide:
                    approachScenario.bDropLeft = dat != 0;
                    break;
                case eAprItem.itappHeadway:
                    approachScenario.appHeadway = dat;
                    break;
                case eAprItem.itTaper:
                    mTaper[0] = dat;
                    break;
                case eAprItem.itTaperRt:
                    mTaper[1] = dat;
                    break;
                case eAprItem.itMedian:
                    // The raw value is written into mDataAndFlag, so the caller's value carries
                    // its own override flag bits.
                    FMedianWidth.mDataAndFlag = dat;
                    break;
                case eAprItem.itCWWidth:
                    CWWidth = dat;
                    break;
                case eAprItem.itTWLTL:
                    TWLTL = dat;
                    break;
                case eAprItem.itLaneChange0:
                case eAprItem.itLaneChange1:
                case eAprItem.itLaneChange2:
                case eAprItem.itLaneChange3:
                    // The four lane change items map to entries 0..3 by their offset from
                    // itLaneChange0.
                    mLaneChangeDists[itm - eAprItem.itLaneChange0].mDataAndFlag = dat;
                    break;
                case eAprItem.itCLOffset:
                    mInputLinkOffset = dat;
                    break;
                // end of the simulation settings window's column
                // the signing window's sign control, right turn channelization and roundabout exits
                // (the window shows exits 1 based, the approach keeps the last exit lane 0 based)
                case eAprItem.itUnsig:
                    approachScenario.mApproachUnsigType = (SIM_UnsigAproachType)dat;
                    break;
                case eAprItem.itChannel:
                    mRightChannelType = (byte)dat;
                    break;
                case eAprItem.itExitlanes:
                    // Example: exit 2 in the window is stored as 1; 0 or a negative value is
                    // stored as 0.
                    mRoundaboutMaxExitLaneId = (byte)Math.Max(0, dat - 1);
                    break;
                // end of the signing window's items
            }
        }
    }
}
