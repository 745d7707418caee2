using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Geometry;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// The path of a lane through a node to a lane of the next link (as LaneCurveUnit.TNodePathCurve of the older
    /// version, its fields held by the lane's NodePathCurveGeometry). Vehicles follow it on a Bezier curve from the
    /// lane's exit to the destination lane's entry; the right-turn island (TNodeRTPathCurve) and roundabout
    /// (TCircleNodePathCurve) paths are its subclasses.
    /// </summary>
    public class TNodePathCurve
    {
        public TLane mLane;

        public int mCurveId;

        private readonly NodePathCurveGeometry mGeometry;

        public TNodePathCurve(TLane lane, int curveId)
        {
            mLane = lane;
            mCurveId = curveId;
            // The geometry is taken from the lane once, at construction.
            mGeometry = lane.Geometry.GetNodePath(curveId);
        }

        public NodePathCurveGeometry Geometry => mGeometry;

        public virtual void AddLaneCurveToScene(Scene scene, int z)
        {
            if (z != Geometry.Elevation)
            {
                return;
            }
            scene.AddBezier(NetManagerHelper.gNetManager.mLayers[9], -2, 0, Geometry.LaneCurveBezPts);
        }

        /// <summary>
        /// The point at distance dst along the path (negative: before the curve's end, measured back from the
        /// destination lane's entry) and the direction of travel there.
        /// </summary>
        public virtual void GetCurveUpPoint(double dst, ref PointInfoF pi, ref PointInfoF vec)
        {
            LineInfo linfo = default;
            StationInfoF staterInfo = default;
            // Four control points, for a cubic Bezier.
            PointInfo[] bez = new PointInfo[4];
            for (int i = 0; i < 4; i++)
            {
                bez[i] = Geometry.LaneCurveBezPts[i];
            }

            // Shifts dst so that upDst 0 is the start of the curve. For example, with
            // NodePathExitToLaneEntry 10, CurveLength 40 and dst -60, upDst is -10.
            double upDst = dst + Geometry.NodePathExitToLaneEntry + Geometry.CurveLength;
            if (upDst < 0)
            {
                // Before the curve, the point lies on the line through the first two control
                // points, extended back by the negative station.
                linfo.p1 = bez[0];
                linfo.p2 = bez[1];
                linecalc6Unit.CalcLineInfo(ref linfo);
                staterInfo.station = upDst;
                staterInfo.offset = 0;
                LineCalcFloatUnitUnit.StationOffsetToPointIF(linfo, staterInfo, ref pi);
                vec.x = linfo.p2.x - linfo.p1.x;
                vec.y = linfo.p2.y - linfo.p1.y;
                vec.z = linfo.p2.z - linfo.p1.z;
                return;
            }
            LineCalcFloatUnitUnit.BezierPointIF(upDst, bez, ref pi);
            LineCalcFloatUnitUnit.BezierVectorIF(upDst, bez, ref vec);
        }

        /// <summary>The speed the path allows a vehicle (a plain path sets no limit of its own).</summary>
        public virtual double GetVehPathSpeed(TVehicle veh, int tn, double dist, double minSpeed)
        {
            return 9999.0;
        }
    }
}
