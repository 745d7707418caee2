/*
 * Converts points between integer and floating-point form and places x,y,z positions by station
 * and offset along straight lines and along cubic Bezier curves given by four control points in
 * Pts. BezierPointIF and BezierVectorIF each turn a station into a curve parameter t by summing xy
 * arc length over ten equal steps of t, then return the point or the direction at that t. Before
 * the start or past the end of the curve, both methods extend straight along the first or last
 * control leg. BezierStationOffsetToPointIF combines the two into a short local line and hands it
 * to StationOffsetToPointF for the final placement.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Shapes;

namespace SynchroStudio.Common.SupportClasses
{
    public class LineCalcFloatUnitUnit
    {
        /// <summary>
        /// Uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static void IntPoint(PointInfoF pt, ref PointInfo ptI)
        {
            ptI.x = (int)Math.Round(pt.x, MidpointRounding.ToEven);
            ptI.y = (int)Math.Round(pt.y, MidpointRounding.ToEven);
            ptI.z = (int)Math.Round(pt.z, MidpointRounding.ToEven);
        }

        public static void FloatPoint(PointInfo pt, ref PointInfoF ptF)
        {
            ptF.x = pt.x;
            ptF.y = pt.y;
            ptF.z = pt.z;
        }

        // Given P(t) where t= 0.0 to 1.0 with x* and y* only knowns then find P(Station) to station in feet
        public static void BezierPointIF(double dst, IReadOnlyList<PointInfo> Pts, ref PointInfoF pi)
        {


            // Finds the point lying dst units of xy arc length from Pts[0]; z follows the same t
            // but takes no part in the length. sti and li are used only for the straight
            // extensions at either end.
            StationInfoF sti = default;
            LineInfo li = default;

            double deltaT;
            int i;
            double dx, dy, z_mag, old_z_mag = 0, mid_dist, t_sq, t_cubed = 0, old_mid_dist;

            #region Local Method: double GetDelta(double GetDelta_t_)
            // Returns the xy speed at t, since the four weights are the derivatives of the cubic
            // Bernstein weights; it also overwrites the shared t_sq, dx and dy.
            double GetDelta(double GetDelta_t_)
            {

                t_sq = GetDelta_t_ * GetDelta_t_;
                dx = (-3.0 + 6.0 * GetDelta_t_ - 3.0 * t_sq) * Pts[0].x + (3.0 - 12.0 * GetDelta_t_ + 9.0 * t_sq) * Pts[1].x + (6.0 * GetDelta_t_ - 9.0 * t_sq) * Pts[2].x + 3.0 * t_sq * Pts[3].x;
                dy = (-3.0 + 6.0 * GetDelta_t_ - 3.0 * t_sq) * Pts[0].y + (3.0 - 12.0 * GetDelta_t_ + 9.0 * t_sq) * Pts[1].y + (6.0 * GetDelta_t_ - 9.0 * t_sq) * Pts[2].y + 3.0 * t_sq * Pts[3].y;
                return Math.Sqrt(dx * dx + dy * dy);


            }
            #endregion
            old_z_mag = 0;
            old_mid_dist = 0;
            mid_dist = 0;
            deltaT = 0;
            t_sq = 0;

            // A negative station lies before the curve, measured on the line Pts[0] to Pts[1], so
            // -10 lands 10 units behind Pts[0], away from Pts[1].
            if (dst < 0.0)
            {
                li.p1 = Pts[0];
                li.p2 = Pts[1];
                // li is passed through linecalc6Unit.CalcLineInfo before StationOffsetToPointIF,
                // which reads its length and deltas.
                linecalc6Unit.CalcLineInfo(ref li);
                sti.offset = 0;
                sti.station = dst;
                StationOffsetToPointIF(li, sti, ref pi);
                return;
            }
            // Samples t at 0, 0.1, ... 1.0, and each step adds the trapezoid (z_mag + old_z_mag) /
            // 2 * 0.1, hence the division by 20.
            for (i = 0; i <= 10; i++)
            {
                z_mag = GetDelta((double)i / 10.0);
                if (i > 0)
                {
                    mid_dist = old_mid_dist + (z_mag + old_z_mag) / 20.0;
                    // The positive-interval test prevents a division by zero where the curve does
                    // not move; for dst 0, the first interval gives deltaT 0, the curve start.
                    if (mid_dist >= dst && mid_dist - old_mid_dist > 0.0)
                    {
                        // Interpolates t within the crossed interval: with old_mid_dist 40,
                        // mid_dist 50, dst 45 and i = 5, deltaT = 0.5 - 5 / 10 * 0.1 = 0.45.
                        deltaT = i / 10.0 - (mid_dist - dst) / (mid_dist - old_mid_dist) * 0.1;
                        break;
                    }
                }
                old_z_mag = z_mag;
                old_mid_dist = mid_dist;
                // Reached only when the curve is shorter than dst, because a crossing at i = 10
                // breaks first, so old_mid_dist holds the total length here. The line runs from
                // Pts[3] toward Pts[2], so the negative station old_mid_dist - dst carries the
                // point past Pts[3] by the overshoot.
                if (i == 10)
                {
                    li.p1 = Pts[3];
                    li.p2 = Pts[2];
                    linecalc6Unit.CalcLineInfo(ref li);
                    sti.offset = 0;
                    sti.station = old_mid_dist - dst;
                    StationOffsetToPointIF(li, sti, ref pi);
                    return;
                }
            }
            t_sq = deltaT * deltaT;
            t_cubed = deltaT * t_sq;
            // Expands the cubic Bezier at deltaT with the weights (1-t)^3, 3t(1-t)^2, 3t^2(1-t)
            // and t^3, then rounds each coordinate to a whole number.
            pi.x = Math.Round(Convert.ToDouble((1.0 - 3.0 * deltaT + 3.0 * t_sq - t_cubed) * Pts[0].x + (3.0 * deltaT - 6.0 * t_sq + 3.0 * t_cubed) * Pts[1].x + (3.0 * t_sq - 3.0 * t_cubed) * Pts[2].x + t_cubed * Pts[3].x), MidpointRounding.ToEven);
            pi.y = Math.Round(Convert.ToDouble((1.0 - 3.0 * deltaT + 3.0 * t_sq - t_cubed) * Pts[0].y + (3.0 * deltaT - 6.0 * t_sq + 3.0 * t_cubed) * Pts[1].y + (3.0 * t_sq - 3.0 * t_cubed) * Pts[2].y + t_cubed * Pts[3].y), MidpointRounding.ToEven);
            pi.z = Math.Round(Convert.ToDouble((1.0 - 3.0 * deltaT + 3.0 * t_sq - t_cubed) * Pts[0].z + (3.0 * deltaT - 6.0 * t_sq + 3.0 * t_cubed) * Pts[1].z + (3.0 * t_sq - 3.0 * t_cubed) * Pts[2].z + t_cubed * Pts[3].z), MidpointRounding.ToEven);

        }

        /// <summary>
        /// Returns the direction at station dst, found by the same ten-step trapezoid search as
        /// BezierPointIF. Inside the curve, this is the derivative at the interpolated t times 100;
        /// before the start or past the end, it is the leg Pts[1]-Pts[0] or Pts[3]-Pts[2]. Here
        /// old_z_mag holds the running length and z_mag holds the previous speed.
        /// </summary>
        public static void BezierVectorIF(double dst, IReadOnlyList<PointInfo> Pts, ref PointInfoF pi)
        {
            double t_sq = 0;
            double t_ = 0;
            double dx = 0;
            double dy = 0;
            double dz;
            double dist = 0;
            int i;
            double old_z_mag;

            double z_mag;
            double mid_dist;

            #region Local Method: void GetDelta(double GetDelta_dst, IReadOnlyList<PointInfo> GetDelta_Pts, ref PointInfoF GetDelta_pi)
            // Reads the shared t_ and writes dx, dy and dist; the second call, at the interpolated
            // t, leaves dx and dy for the result.
            void GetDelta(double GetDelta_dst, IReadOnlyList<PointInfo> GetDelta_Pts, ref PointInfoF GetDelta_pi)
            {

                t_sq = t_ * t_;
                dx = (-3.0 + 6.0 * t_ - 3.0 * t_sq) * GetDelta_Pts[0].x + (3.0 - 12.0 * t_ + 9.0 * t_sq) * GetDelta_Pts[1].x + (6.0 * t_ - 9.0 * t_sq) * GetDelta_Pts[2].x + 3.0 * t_sq * GetDelta_Pts[3].x;
                dy = (-3.0 + 6.0 * t_ - 3.0 * t_sq) * GetDelta_Pts[0].y + (3.0 - 12.0 * t_ + 9.0 * t_sq) * GetDelta_Pts[1].y + (6.0 * t_ - 9.0 * t_sq) * GetDelta_Pts[2].y + 3.0 * t_sq * GetDelta_Pts[3].y;
                dist = Math.Sqrt(dx * dx + dy * dy);

            }
            #endregion
            old_z_mag = 0;
            mid_dist = 0;
            z_mag = 0;


            t_ = 0;
            if (dst < 0.0)
            {
                pi.x = Pts[1].x - Pts[0].x;
                pi.y = Pts[1].y - Pts[0].y;
                pi.z = Pts[1].z - Pts[0].z;
                return;

            }
            for (i = 0; i <= 10; i++)
            {
                t_ = i / 10.0;
                GetDelta(dst, Pts, ref pi);
                if (i > 0)
                {
                    mid_dist = old_z_mag + (dist + z_mag) / 20.0;
                    if (mid_dist >= dst && mid_dist - old_z_mag > 0.0)
                    {
                        t_ = i / 10.0 - (mid_dist - dst) / (mid_dist - old_z_mag) * 0.1;
                        GetDelta(dst, Pts, ref pi);
                        break;
                    }
                }
                z_mag = dist;
                old_z_mag = mid_dist;
                if (i == 10)
                {
                    pi.x = Pts[3].x - Pts[2].x;
                    pi.y = Pts[3].y - Pts[2].y;
                    pi.z = Pts[3].z - Pts[2].z;
                    return;
                }
            }
            pi.x = dx * 100.0;
            pi.y = dy * 100.0;
            t_sq = t_ * t_;
            dz = (-3.0 + 6.0 * t_ - 3.0 * t_sq) * Pts[0].z + (3.0 - 12.0 * t_ + 9.0 * t_sq) * Pts[1].z + (6.0 * t_ - 9.0 * t_sq) * Pts[2].z + 3.0 * t_sq * Pts[3].z;
            pi.z = dz * 100.0;
        }

        /// <summary>
        /// Builds a line from the curve point along the tangent, then applies the offset at station
        /// 0 on it. The tangent's scale does not matter, because StationOffsetToPointF divides by
        /// the line length.
        /// </summary>
        public static void BezierStationOffsetToPointIF(IReadOnlyList<PointInfo> Pts, StationInfoF si, ref PointInfoF pi)
        {

            double t;
            LineInfoF p = default;
            StationInfoF si_holder;



            t = si.station;
            BezierPointIF(t, Pts, ref p.p1);
            BezierVectorIF(t, Pts, ref p.p2);
            p.p2.x = p.p1.x + p.p2.x;
            p.p2.y = p.p1.y + p.p2.y;
            p.p2.z = p.p1.z + p.p2.z;

            CalcLineInfoF(ref p);
            si_holder = si;
            si_holder.station = 0;
            StationOffsetToPointF(p, si_holder, ref pi);
        }
        /// <summary>
        /// length covers x and y only, so stations and offsets on these lines are horizontal
        /// distances, while length3d includes z.
        /// </summary>
        public static bool CalcLineInfoF(ref LineInfoF li)
        {

            li.delX = li.x2 - li.x1;
            li.delY = li.y2 - li.y1;
            li.delZ = li.z2 - li.z1;
            li.length = Math.Sqrt(li.delX * li.delX + li.delY * li.delY);
            li.length3d = Math.Sqrt(li.delX * li.delX + li.delY * li.delY + li.delZ * li.delZ);
            return true;
        }
        /// <summary>
        /// Station runs from p1 toward p2 and a positive offset goes to the right in x-right, y-up
        /// axes: on (0,0) to (3,4), length 5, station 0 with offset 5 gives (4,-3). z climbs delZ
        /// per horizontal length. A zero-length line returns p1 and false.
        /// </summary>
        public static bool StationOffsetToPointIF(LineInfo li, StationInfoF si, ref PointInfoF pi)
        {
            // Given a StationOffset relative to the Line Info, convert to x,y,z and return

            if (li.length == 0)
            {
                pi.x = li.p1.x;
                pi.y = li.p1.y;
                pi.z = li.p1.z;
                return false;
            }
            pi.x = li.x1 + (si.station * li.delX + si.offset * li.delY) / li.length;
            pi.y = li.y1 + (si.station * li.delY - si.offset * li.delX) / li.length;
            pi.z = li.z1 + si.station * li.delZ / li.length;
            return true;
        }
        /// <summary>
        /// Same conversion for a float line; on zero length, the whole p1 is copied, including z.
        /// </summary>
        public static bool StationOffsetToPointF(LineInfoF li, StationInfoF si, ref PointInfoF pi)
        {
            // Given a StationOffset relative to the Line Info, convert to x,y,z and return

            if (li.length == 0)
            {
                pi = li.p1;
                return false;
            }
            pi.x = li.x1 + (si.station * li.delX + si.offset * li.delY) / li.length;
            pi.y = li.y1 + (si.station * li.delY - si.offset * li.delX) / li.length;
            pi.z = li.z1 + si.station * li.delZ / li.length;
            return true;
        }
        /// <summary>
        /// Inverts StationOffsetToPointF in the xy plane, ignoring z: the point (4,-3) against
        /// (0,0) to (3,4) gives station 0 and offset 5.
        /// </summary>
        public static bool PointToStationOffsetF(LineInfoF li, PointInfoF pi, ref StationInfoF si)
        {

            double dx, dy;

            dx = pi.x - li.p1.x;
            dy = pi.y - li.p1.y;

            si.station = (dx * li.delX + dy * li.delY) / li.length;
            si.offset = (dx * li.delY - dy * li.delX) / li.length;
            return true;
        }
    }
}
