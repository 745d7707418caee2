/*
 * Point on a circular lane curve, given by its station, lane, radius and arc angle.
 */
namespace SimCircleLaneCurveUnit
{
    public struct TCirclePathPoint
    {
        public int mCurveStation;
        public int mCircleCurvePointLane;
        public int radius;
        public double mArcAngle;
    }
}
