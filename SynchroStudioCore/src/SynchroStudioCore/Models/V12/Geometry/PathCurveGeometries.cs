#nullable disable

using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Geometry
{
    // The node paths that are not a plain Bezier (fields as the older LaneCurveUnit.TNodeRTPathCurve and
    // SimCircleLaneCurveUnit.TCircleNodePathCurve; read by TNodeRTPathCurve and TCircleNodePathCurve). The lane
    // geometry that lays out the node paths fills them.

    // A right turn through a right-turn island: an arc of Radius about RadiusCenter from StartPoint to EndPoint,
    // climbing from StartPoint.z to EndPoint.z in three stretches (start, middle, end) when the elevations differ.
    public class RTPathCurveGeometry : NodePathCurveGeometry
    {
        public RTPathCurveGeometry(NodeGeometry owner) : base(owner)
        {
        }

        public PointInfo RadiusCenter { get; set; }
        public PointInfo StartPoint { get; set; }
        public PointInfo EndPoint { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public double MiddleStartAngle { get; set; }
        public double MiddleEndAngle { get; set; }
        public double StartStretchAngle { get; set; }
        public double MiddleStretchAngle { get; set; }
        public double EndStretchAngle { get; set; }
        public int MiddleStartZ { get; set; }
        public int MiddleEndZ { get; set; }
        public double ZStartCoef { get; set; }
        public double ZMiddleCoef { get; set; }
        public double ZEndCoef { get; set; }
        public int Radius { get; set; }
    }

    // A path through a roundabout: the entry curve (EntryBezPts, CircleEntryCurveDistance long), the run round the
    // circle (CircleDistance long, through CirclePathPoints with LaneChanges lane changes) and the exit to
    // ExitApproachId.
    public class RoundaboutPathCurveGeometry : NodePathCurveGeometry
    {
        /// <summary>
        /// Four control points of a cubic Bezier. The array is allocated once and filled in place;
        /// EntryBezPts returns this same array.
        /// </summary>
        private readonly PointInfo[] _entryBezPts = new PointInfo[4];

        public RoundaboutPathCurveGeometry(NodeGeometry owner) : base(owner)
        {
        }

        public int CircleEntryCurveDistance { get; set; }
        public int CircleDistance { get; set; }
        public int LaneChanges { get; set; }
        public int ExitApproachId { get; set; }
        // The roundabout the path runs round (TCircleNodePathCurve reads its radii and angles).
        public new RoundaboutGeometry Owner => (RoundaboutGeometry)base.Owner;
        public PointInfo[] EntryBezPts => _entryBezPts;
        /// <summary>
        /// Six fixed slots, allocated once; callers fill the entries in place.
        /// </summary>
        public TCirclePathPoint[] CirclePathPoints { get; } = new TCirclePathPoint[6];
    }
}
