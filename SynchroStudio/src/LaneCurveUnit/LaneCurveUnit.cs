/*
 * Models a vehicle path through a node between a source lane and a destination lane. The base
 * class treats the path as one cubic Bezier, and the subclass replaces it with a circular arc
 * whose elevation changes in three linear sections. GetCurveUpPoint turns a distance into a
 * position and a direction vector. Both shapes extrapolate along the line from the first to the
 * second control point when the distance lies before the curve. Drawing is filtered by elevation,
 * so only curves on the requested level are added to a scene.
 */
using System;
using GrapHelpUnit;
using linecalc6;
using LineCalcFloatUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static linecalc6.linecalc6Unit;

namespace LaneCurveUnit
{
	public class TNodePathCurve
	{
		public int mDestinLaneId;
		public int mSourceApproachId;
		public int mPathNodeId;
		public int mSourceLaneId;
		public DirectionEnum mCurveDirection;
		public int mLaneExitToNodePathEntry;
		public int mNodePathExitToLaneEntry;
		public int mElevation;
		public int mSourceLaneEntryToDestLaneEntry;
		public int mCurveLength;
		public int mSourceLaneEntryToCurveEntry;
		public int mRTLaneStopFromLaneEntry;
		public int mSourceLaneExitToDestLaneEntry;
		/// <summary>
		/// Four control points; points 0 and 1 also set the straight lead-in used for negative
		/// distances.
		/// </summary>
		public PointInfo[] mLaneCurveBezPts = new PointInfo[4];

		public virtual void AddLaneCurveToScene(DXFUnit.SIM_Scene scene, int z)
		{
			if (z != mElevation)
				return;

			// Layer index 9 of the net manager holds all lane curves drawn here.
			scene.AddBezier(gNetManager.mLayers[9], -2, 0, ref mLaneCurveBezPts);
		}

		public virtual void GetCurveUpPoint(double dst, ref PointInfoF pi, ref PointInfoF vec)
		{
			LineInfo linfo = default;
			StationInfoF staterInfo = default;
			double upDst = 0;

			// Shifts dst by the exit offset plus the curve length; a negative sum means the point
			// lies before the curve start.
			upDst = dst + mNodePathExitToLaneEntry + mCurveLength;
			if (upDst < 0)
			{
				linfo.p1 = mLaneCurveBezPts[0];
				linfo.p2 = mLaneCurveBezPts[1];
				CalcLineInfo(ref linfo);
				// A negative station places the point behind p1, on the extension of the p0 to p1
				// line.
				staterInfo.station = upDst;
				staterInfo.offset = 0;
				LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(linfo, staterInfo, ref pi);
				vec.x = linfo.p2.x - linfo.p1.x;
				vec.y = linfo.p2.y - linfo.p1.y;
				vec.z = linfo.p2.z - linfo.p1.z;
				return;
			}
			LineCalcFloatUnit.LineCalcFloatUnitUnit.BezierPointIF(upDst, mLaneCurveBezPts, ref pi);
			LineCalcFloatUnit.LineCalcFloatUnitUnit.BezierVectorIF(upDst, mLaneCurveBezPts, ref vec);
		}

		/// <summary>
		/// The base curve returns the fixed value 9999.0 whatever the vehicle or distance;
		/// subclasses may override it.
		/// </summary>
		public virtual double GetVehPathSpeed(VehicleUnit.TVehicle veh, int tn, double dist, double minSpeed)
		{
			return 9999.0;
		}
	}

	public class TNodeRTPathCurve : TNodePathCurve
	{
		public PointInfo mRadiusCenter;
		public PointInfo mStartPoint;
		public PointInfo mEndPoint;

		public double mStartAngle, mEndAngle;
		public double mMiddleStartAngle;
		public double mMiddleEndAngle;
		public double mMiddleStretchAngle;
		public double mStartStretchAngle, mEndStretchAngle;

		public int mMiddleStartZ;
		public int mMiddleEndZ;

		public double mZStartCoef;
		public double mZMiddleCoef;
		public double mZEndCoef;
		public int mRadius;

		public override void GetCurveUpPoint(double dst, ref PointInfoF pi, ref PointInfoF vec)
		{
			LineInfo linfo = default;
			StationInfoF staterInfo = default;
			double angle = 0d;
			double stretch = 0;
			double upDst = 0;

			upDst = dst + mNodePathExitToLaneEntry + mCurveLength;
			if (upDst < 0)
			{
				linfo.p1 = mLaneCurveBezPts[0];
				linfo.p2 = mLaneCurveBezPts[1];
				CalcLineInfo(ref linfo);
				staterInfo.station = upDst;
				staterInfo.offset = 0;
				LineCalcFloatUnit.LineCalcFloatUnitUnit.StationOffsetToPointIF(linfo, staterInfo, ref pi);
				vec.x = linfo.p2.x - linfo.p1.x;
				vec.y = linfo.p2.y - linfo.p1.y;
				vec.z = linfo.p2.z - linfo.p1.z;
				return;
			}
			// Arc length divided by radius gives the swept angle in radians, e.g. a distance of 50
			// on a radius of 100 gives 0.5.
			stretch = (dst + (mNodePathExitToLaneEntry + mCurveLength)) / mRadius;
			angle = mStartAngle + stretch;

			// Sine gives x and cosine gives y, so angles are measured from the +y axis going
			// clockwise; (cos, -sin) below is the matching unit tangent.
			pi.x = mRadiusCenter.x + Math.Sin(angle) * mRadius;
			pi.y = mRadiusCenter.y + Math.Cos(angle) * mRadius;

			vec.x = Math.Cos(angle);
			vec.y = -Math.Sin(angle);
			// A flat curve, or a point at the very start, keeps the start elevation.
			if ((mStartPoint.z == mEndPoint.z) || (stretch <= 0.0))
			{
				pi.z = mStartPoint.z;
				vec.z = 0;
			}
			else if (stretch < mStartStretchAngle)
			{
				pi.z = mStartPoint.z + Math.Round(Convert.ToDouble(mZStartCoef * stretch), MidpointRounding.ToEven);
				// The z coefficient is rise per radian, so dividing by the radius gives rise per
				// unit of path length.
				vec.z = mZStartCoef / mRadius;
			}
			else
			{
				// Each section's angle is subtracted in turn, so stretch becomes the angle into
				// the current section, measured from that section's base z.
				stretch -= mStartStretchAngle;
				if (stretch < mMiddleStretchAngle)
				{
					pi.z = (int)mMiddleStartZ + Math.Round(Convert.ToDouble(mZMiddleCoef * stretch), MidpointRounding.ToEven);
					vec.z = mZMiddleCoef / mRadius;
				}
				else
				{
					stretch -= mMiddleStretchAngle;
					if (stretch < mEndStretchAngle)
					{
						pi.z = mMiddleEndZ + Math.Round(Convert.ToDouble(mZEndCoef * stretch), MidpointRounding.ToEven);
						vec.z = mZEndCoef / mRadius;
					}
					else
					{
						pi.z = mEndPoint.z;
						vec.z = 0;
					}
				}
			}
			if (stretch < 0)
			{
				vec.x = -vec.x;
				vec.y = -vec.y;
				vec.z = -vec.z;
			}
		}

		public override void AddLaneCurveToScene(DXFUnit.SIM_Scene scene, int z)
		{
			if (z != mElevation)
				return;
			// The end and start points are passed in that order, with the radius centre, to draw
			// the arc.
			scene.AddArc(gNetManager.mLayers[9], -2, 0, mRadius, ref mRadiusCenter, ref mEndPoint, ref mStartPoint);

		}
	}
}
