namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Coordinate-geometry units for linecalc6.dll
    /// Originally based on: linecalc6Unit.pas
    /// </summary>
    public partial class linecalc6Unit
    {
        #region Initialization and Globals

        /// <summary>
        /// TanTable[0] stays 0; entries 1-45 hold 32000 × tan((i − 0.5)°), so ArcTangent's binary
        /// search lands on the nearest whole degree.
        /// </summary>
        public static int[] TanTable { get; set; } = new int[46];
        public static int[] CosTable { get; set; } = new int[361];
        public static int[] SinTable { get; set; } = new int[361];
        /// <summary>
        /// square[i] = i × i for 0-32000; 32000² is 1,024,000,000, still within int.
        /// </summary>
        public static int[] square { get; set; } = new int[32001];

        /// <summary>
        /// Rounded square roots of 0-90000; the largest, 300, fits Int16.
        /// </summary>
        public static System.Int16[] sqrtTable { get; set; } = new System.Int16[90001];

        /// <summary>
        /// Only indices 11250-80000 are filled, holding round(sqrt(i × 8)). SquareRoot reads index
        /// n / 8 for n in 90001-640000, and those quotients start at 11250.
        /// </summary>
        public static System.Int16[] sqrtTable2 { get; set; } = new System.Int16[80001];

        #endregion Initialization and Globals

        /// <summary>
        /// Convert a PointInfo to a PointInfo2D
        /// </summary>
        /// <param name="pt2"></param>
        /// <param name="pt3"></param>
        public static void pt3To2(ref PointInfo2D pt2, PointInfo pt3)
        {
            pt2.x = pt3.x;
            pt2.y = pt3.y;
        }

        /// <summary>
        /// Convert a PointInfo2D to a PointInfo
        /// </summary>
        /// <param name="pt3"></param>
        /// <param name="pt2"></param>
        public static void pt2to3(ref PointInfo pt3, PointInfo2D pt2)
        {
            pt3.x = pt2.x;
            pt3.y = pt2.y;
            pt3.z = 0;
        }

        /// <summary>
        /// Determine if two rectangles overlap; includes coincident edges
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool RectsOverlap(RectInfo r1, RectInfo r2)
        {
            // Assumes L ≤ r and b ≤ t, with y growing upward. Only strict inequalities reject, so
            // shared edges count as overlap.
            if (r1.L > r2.r)
            {
                return false;
            }

            if (r1.r < r2.L)
            {
                return false;
            }

            if (r1.t < r2.b)
            {
                return false;
            }

            if (r1.b > r2.t)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calculate the distance between two points
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        public static double TwoPointDistance(PointInfo point1, PointInfo point2)
        {
            // Casting to double before multiplying avoids int overflow once a difference passes
            // 46340. z is ignored.
            return System.Math.Sqrt((double)(point1.x - point2.x) * (point1.x - point2.x) + (double)(point1.y - point2.y)
                                                                                   * (point1.y - point2.y));
        }

        /// <summary>
        /// Calculate the curved length of a Bezier curve.
        /// </summary>
        /// <param name="pts">Four points in the Bezier curve.</param>
        /// <returns>Curved length of the Bezier curve, rounded to the nearest integer.</returns>
        public static int BezierLength(System.Collections.Generic.IReadOnlyList<PointInfo> pts)
        {
            // Trapezoid rule on |B'(t)| over 11 samples 0.1 apart: the end samples weigh 1/20 and
            // the inner ones 1/10. Only x and y count. E.g. control points (0,0), (100,0),
            // (200,0), (300,0) give |B'| = 300 everywhere, so 2×300/20 + 9×300/10 = 300.
            double t;
            double t_sq;
            double dX;
            double dY;
            double totLength = 0.0;
            for (int i = 0; i <= 10; i++)
            {
                t = i / 10.0;
                t_sq = t * t;
                // dX and dY are the first derivative of the cubic Bezier at t.
                dX = (-3 + 6 * t - 3 * t_sq) * pts[0].x + (3 - 12 * t
                    + 9 * t_sq) * pts[1].x + (6 * t - 9 * t_sq) * pts[2].x + 3 * t_sq * pts[3].x;
                dY = (-3 + 6 * t - 3 * t_sq) * pts[0].y + (3 - 12 * t
                    + 9 * t_sq) * pts[1].y + (6 * t - 9 * t_sq) * pts[2].y + 3 * t_sq * pts[3].y;
                if (i == 0 || i == 10)
                {
                    totLength += System.Math.Sqrt(dX * dX + dY * dY) / 20;
                }
                else
                {
                    totLength += System.Math.Sqrt(dX * dX + dY * dY) / 10;
                }
            }

            return (int)System.Math.Round(totLength, System.MidpointRounding.ToEven);
        }

        /// <summary>
        /// Find the the point on a Bezier curve at a specified distance.
        /// </summary>
        /// <param name="dst">Distance along the Bezier curve to find the point.</param>
        /// <param name="pts">Four points defining the Bezier curve.</param>
        /// <param name="pi">The resulting point at the specified distance.</param>
        /// <remarks>
        /// This routine creates 10 segments, spaced equally by t. It accumulates the length segment by segment
        /// until the two samples that bracket the requested distance are found, and then interpolates t between them.
        /// </remarks>
        public static void BezierPoint(int dst, System.Collections.Generic.IReadOnlyList<PointInfo> pts, ref PointInfo pi)
        {
            // Uses the same trapezoid sums as BezierLength. Distances before the curve or past its
            // end are taken along straight extensions of the first and last hull legs, so the
            // result meets pts[0] and pts[3] at the ends.
            var si = default(StationInfo);
            var li = default(LineInfo);
            double t_ = 0.0;
            double t_sq;
            int i;
            double lastSegDist = 0.0;
            double lastDist = 0.0;
            double dist = 0.0;
            double dX;
            double dY;
            double t;
            double tt;
            double f;
            double t1;
            double t2;
            double w;
            double w2;
            double w3;
            double x;
            double y;
            double z;
            BezierPoint_GetDelta getDelta = null;
            getDelta = (int GetDelta_t) =>
            {
                t_ = GetDelta_t / 10.0;
                t_sq = t_ * t_;
                dX = (-3 + 6 * t_ - 3 * t_sq) * pts[0].x + (3 - 12 * t_ + 9 * t_sq) * pts[1].x +
                     (6 * t_ - 9 * t_sq) * pts[2].x + 3 * t_sq * pts[3].x;
                dY = (-3 + 6 * t_ - 3 * t_sq) * pts[0].y + (3 - 12 * t_ + 9 * t_sq) * pts[1].y +
                     (6 * t_ - 9 * t_sq) * pts[2].y + 3 * t_sq * pts[3].y;
                return System.Math.Sqrt(dX * dX + dY * dY);
            };
            switch (dst)
            {
                // A negative distance lies behind pts[0], on the line through pts[0] toward
                // pts[1], at station dst.
                case < 0:
                    li.p1 = pts[0];
                    li.p2 = pts[1];
                    _ = CalcLineInfo(ref li);
                    si.offset = 0;
                    si.station = dst;
                    _ = StationOffsetToPoint(li, si, ref pi);
                    return;
                default:
                    i = 0;
                    while (i <= 10)
                    {
                        double curSegDist = getDelta(i);
                        if (i > 0)
                        {
                            dist = lastDist + (curSegDist + lastSegDist) / 20.0;
                            // The length check skips zero-length steps (coincident control
                            // points), so the interpolation never divides by zero. A dst of 0 with
                            // a non-zero first step gives t = 0, i.e. pts[0].
                            if (dist >= dst && dist - lastDist > 0.0)
                            {
                                // Linear in t within the bracketing step. With lastDist 80, dist
                                // 120 and dst 100 at i = 3, t = 0.3 − 20/40 × 0.1 = 0.25.
                                t_ = i / 10.0 - (dist - dst) / (dist - lastDist) * 0.1;
                                break;
                            }
                        }

                        lastSegDist = curSegDist;
                        lastDist = dist;
                        // No bracket was found, so dst is beyond the summed length. The point lies
                        // past pts[3] on the line from pts[3] away from pts[2]; the station
                        // lastDist − dst is negative, which puts it on that far side.
                        if (i == 10)
                        {
                            li.p1 = pts[3];
                            li.p2 = pts[2];
                            _ = CalcLineInfo(ref li);
                            si.offset = 0;
                            si.station = (int)System.Math.Round(System.Convert.ToDouble(lastDist - dst),
                                                                System.MidpointRounding.ToEven);
                            _ = StationOffsetToPoint(li, si, ref pi);
                            return;
                        }

                        // Increment at the end as a while keeps on looping, not the "i" param of a for
                        i++;
                    }

                    break;
            }

            // Bernstein weights of the cubic. Unlike the length, z is interpolated too, and each
            // coordinate is rounded half to even.
            t_sq = t_ * t_;
            tt = t_ * t_sq;
            t = 1 - 3 * t_ + 3 * t_sq - tt;
            t1 = 3 * t_ - 6 * t_sq + 3 * tt;
            t2 = 3 * t_sq - 3 * tt;
            f = tt;
            w = t * pts[0].x;
            w2 = t * pts[0].y;
            w3 = t * pts[0].z;
            x = t1 * pts[1].x;
            y = t1 * pts[1].y;
            z = t1 * pts[1].z;
            w = w + x + t2 * pts[2].x + f * pts[3].x;
            w2 = w2 + y + t2 * pts[2].y + f * pts[3].y;
            w3 = w3 + z + t2 * pts[2].z + f * pts[3].z;
            pi.x = (int)System.Math.Round(System.Convert.ToDouble(w), System.MidpointRounding.ToEven);
            pi.y = (int)System.Math.Round(System.Convert.ToDouble(w2), System.MidpointRounding.ToEven);
            pi.z = (int)System.Math.Round(System.Convert.ToDouble(w3), System.MidpointRounding.ToEven);
        }

        /// <summary>
        /// Adds points along a Bezier curve between two station/offsets, stopping when the point array is full
        /// </summary>
        /// <param name="points"></param>
        /// <param name="pointsCount"></param>
        /// <param name="bezierPoints"></param>
        /// <param name="station1"></param>
        /// <param name="station2"></param>
        public static void AddCurveBezSegment(ref PointInfo[] points, ref int pointsCount,
                                              System.Collections.Generic.IReadOnlyList<PointInfo> bezierPoints,
                                              StationInfo station1, StationInfo station2)
        {
            var si = default(StationInfo);

            // the Bezier is a parametric equation, so we can't use station interpolation
            // if the Bezier I'm working with doesn't reverse dircection, then interpolating by station works.
            // if the Bezier is reversing direction, then interpolating makes it worse.
            int bezLen = BezierLength(bezierPoints);
            int numberOfSegmentsToCreate;
            int i;
            // GetUpperBound(0) is the last index, so adding stops while pointsCount sits on it.
            // Every write is preceded by this check, so the last slot is never filled.
            if (pointsCount >= points.GetUpperBound(0))
            {
                return;
            }

            BezierStationOffsetToPoint(bezierPoints, station1, ref points[pointsCount]);
            pointsCount++;
            // A zero-length curve contributes only the start point.
            if (bezLen == 0)
            {
                return;
            }

            // Gives about one point per 1/40 of the curve's length. A station span of 300 on a
            // curve 300 long gives 40 segments: 39 inner points plus both ends. A span under
            // bezLen/40 gives no inner points, only the start and end.
            numberOfSegmentsToCreate = DelphiFunctions.MulDiv(System.Math.Abs(station1.station - station2.station), 40, bezLen);
            for (i = 1; i <= numberOfSegmentsToCreate - 1; i++)
            {
                // Station and offset are interpolated linearly between the two ends, and each
                // point is then placed on the curve.
                si.station = station1.station + DelphiFunctions.MulDiv(station2.station - station1.station, i, numberOfSegmentsToCreate);
                si.offset = station1.offset + DelphiFunctions.MulDiv(station2.offset - station1.offset, i, numberOfSegmentsToCreate);
                if (pointsCount >= points.GetUpperBound(0))
                {
                    return;
                }

                BezierStationOffsetToPoint(bezierPoints, si, ref points[pointsCount]);
                pointsCount++;
            }

            if (pointsCount >= points.GetUpperBound(0))
            {
                return;
            }

            BezierStationOffsetToPoint(bezierPoints, station2, ref points[pointsCount]);
            pointsCount++;
        }

        /// <summary>
        /// This function will test a polyline to find if the polyline self-intersects.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="pointsCount"></param>
        /// <returns></returns>
        /// <remarks>
        /// Because Bezier curves can have segments that result in an S-curve, this function is useful in
        /// determining if the segment will be legal for printing/exporting purposes.
        /// </remarks>
        public static bool IsSelfCrossingPolyline(PointInfo[] points, int pointsCount)
        {
            int i;
            int j;
            // Five or fewer points are always reported as not crossing.
            if (pointsCount <= 5)
            {
                return false;
            }

            for (i = 0; i < pointsCount - 3; i++)
            {
                var segment1Pt1 = points[i];
                var segment1Pt2 = points[i + 1];
                // j starts at i + 2, so neighbouring segments, which share a vertex, are never
                // compared.
                for (j = i + 2; j < pointsCount - 1; j++)
                {
                    var segment2Pt1 = points[j];
                    var segment2Pt2 = points[j + 1];
                    // Segments that share an endpoint are skipped, so meeting at a common vertex
                    // is not a crossing.
                    if (segment1Pt1.x == segment2Pt1.x && segment1Pt1.y == segment2Pt1.y)
                    {
                        continue;
                    }

                    if (segment1Pt1.x == segment2Pt2.x && segment1Pt1.y == segment2Pt2.y)
                    {
                        continue;
                    }

                    if (segment1Pt2.x == segment2Pt1.x && segment1Pt2.y == segment2Pt1.y)
                    {
                        continue;
                    }

                    if (segment1Pt2.x == segment2Pt2.x && segment1Pt2.y == segment2Pt2.y)
                    {
                        continue;
                    }

                    // Each segment's ends must lie on opposite sides of the other's line. A zero
                    // product, where a point lies on that line, also counts.
                    if (PointLocation(segment1Pt1, segment1Pt2, segment2Pt1) * PointLocation(segment1Pt1,
                        segment1Pt2, segment2Pt2) <= 0
                        && PointLocation(segment2Pt1, segment2Pt2, segment1Pt1) * PointLocation(segment2Pt1, segment2Pt2,
                            segment1Pt2) <= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Calculates a point's location relative to a line.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point3"></param>
        /// <returns>1; 0; -1</returns>
        /// <remarks>
        /// This function is used to determine wheter a point is to the left (1), the right (-1) or lies
        /// on the line. Return values: 1 = to the left, -1 = to right, 0 = lies in segment line.
        /// </remarks>
        private static double PointLocation(PointInfo point1, PointInfo point2, PointInfo point3)
        {
            // Coordinates are integers, so eps only absorbs rounding in the products. t is twice
            // the signed area of the triangle.
            const double eps = 1E-13;
            double a;
            double b;
            double c;
            double d;
            double t;
            a = point2.x - point1.x;
            b = point2.y - point1.y;
            c = point3.x - point1.x;
            d = point3.y - point1.y;
            t = a * d - b * c;
            switch (t)
            {
                case > eps:
                    return 1;

                case < -eps:
                    return -1;

                // Collinear: behind point1 gives -1, at or beyond point2 gives 1, and in between
                // (point1 included) gives 0. With point1 (0,0) and point2 (10,0): (−5,0) → −1,
                // (5,0) → 0, (15,0) → 1, (5,3) → 1.
                default:
                    if (a * c < -eps || b * d < -eps)
                    {
                        return -1;
                    }

                    break;
            }

            if (a * a + b * b < c * c + d * d + eps)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// This function gets the slope angle of a Bezier curve at a specified station
        /// </summary>
        /// <param name="dst">Point at which to obtain the angle component</param>
        /// <param name="pts">The points to calculate from</param>
        /// <param name="pi">Resulting direction vector</param>
        public static void BezierVector(int dst, System.Collections.Generic.IReadOnlyList<PointInfo> pts, ref PointInfo pi)
        {
            // abl works on z's fields, so z.t_ is set before each call and z.dX, z.dY and z.dist
            // are read afterwards.
            var z = new dz();
            double totalDist = 0.0;
            z.t_ = 0.0;
            z.t_sq = 0.0;
            z.dX = 0.0;
            z.dY = 0.0;
            z.dist = 0.0;
            double lastseg = 0.0;
            double last_dist = 0.0;
            BezierVector_GetDelta getDelta = null;
            getDelta = new BezierVector_GetDelta(z.abl);

            // Before the curve, the direction is that of the first hull leg, pts[0] to pts[1].
            if (dst < 0)
            {
                pi.x = pts[1].x - pts[0].x;
                pi.y = pts[1].y - pts[0].y;
                pi.z = pts[1].z - pts[0].z;
                return;
            }

            for (int loop = 0; loop <= 10; loop++)
            {
                z.t_ = loop / 10.0;
                getDelta(dst, pts, ref pi);
                if (loop > 0)
                {
                    // Same trapezoid walk as BezierPoint, so both pick the same t for a given dst.
                    totalDist = last_dist + (z.dist + lastseg) / 20.0;
                    if (totalDist >= dst && totalDist - last_dist > 0.0)
                    {
                        z.t_ = loop / 10.0 - (totalDist - dst) / (totalDist - last_dist) * 0.1;
                        // Recomputes the derivative at the interpolated t; the loop's values
                        // belong to the sample point.
                        getDelta(dst, pts, ref pi);
                        break;
                    }
                }

                // if the point we've shot for is way past the end of the Hull curve, then use the same built-in line
                // that is drawn from Hull point 3 to Hull point 2
                lastseg = z.dist;
                last_dist = totalDist;
                if (loop == 10)
                {
                    // Here and in the dst < 0 branch, z carries the leg's height difference.
                    pi.x = pts[3].x - pts[2].x;
                    pi.y = pts[3].y - pts[2].y;
                    pi.z = pts[3].z - pts[2].z;
                    return;
                }
            }

            // if the point we've shot for falls in the middle of the Hull curve, then the X and Y values will contain the
            // weighted amount. We'll use a little trick.... we'll just multiply X and Y by 100 and call it an integer...that way,
            // we can still get the point in the middle.
            pi.x = (int)System.Math.Round(System.Convert.ToDouble(z.dX * 100.0), System.MidpointRounding.ToEven);
            pi.y = (int)System.Math.Round(System.Convert.ToDouble(z.dY * 100.0), System.MidpointRounding.ToEven);
            // On the curve z is 0. Vector lengths differ between branches (a hull leg versus 100 ×
            // the derivative), but BezierStationOffsetToPoint only uses the direction, so they
            // need not match.
            pi.z = 0;
        }

        /// <summary>
        /// Convert a station/offset to x/y coordinates using a Bezier route
        /// </summary>
        /// <param name="pts">The hulls that define the Bezier curve</param>
        /// <param name="si">The station and offset to calculate as x and y coordinates</param>
        /// <param name="pi">Resulting point</param>
        public static void BezierStationOffsetToPoint(System.Collections.Generic.IReadOnlyList<PointInfo> pts, StationInfo si, ref PointInfo pi)
        {
            int st = si.station;
            var li = default(LineInfo);
            // The point on the curve becomes the line's origin and the tangent its direction.
            // Station 0 with the given offset is then a perpendicular step from the curve.
            BezierPoint(st, pts, ref li.p1);
            BezierVector(st, pts, ref li.p2);
            li.p2.x = li.p1.x + li.p2.x;
            li.p2.y = li.p1.y + li.p2.y;
            li.p2.z = li.p1.z + li.p2.z;
            _ = CalcLineInfo(ref li);
            var si2 = si;
            si2.station = 0;
            // Positive offsets land to the right of the direction of travel, as in
            // StationOffsetToPoint.
            _ = StationOffsetToPoint(li, si2, ref pi);
        }

        /// <summary>
        /// This procedure adds a segment of a Bezier curve between two stations on an alignment
        /// </summary>
        /// <param name="pts">Array of points that we are adding elements to</param>
        /// <param name="nPts">Current index</param>
        /// <param name="ptsB">The four points that make up a Bezier</param>
        /// <param name="si1">Start station/offset</param>
        /// <param name="si2">End station/offset</param>
        /// <remarks>
        /// This procedure is different from AddBezPoints in that instead of calculating equally-spaced segments of the Bezier
        /// curve, we instead will calculate roughly equally-spaced stations along the Bezier curve. To do this requires quite a bit
        /// more calulation and checking.
        /// </remarks>
        public static void AddBezSegment(ref PointInfo[] pts, ref int nPts, PointInfo[] ptsB, StationInfo si1, StationInfo si2)
        {
            var si = default(StationInfo);
            // Unlike AddCurveBezSegment, the start and end points are written without a capacity
            // check, so the caller leaves room for them.
            int bezLen = BezierLength(ptsB);
            BezierStationOffsetToPoint(ptsB, si1, ref pts[nPts]);
            nPts++;
            if (bezLen == 0)
            {
                return;
            }

            // Plain int arithmetic, truncated: a span of 150 on a curve 200 long gives 150 × 40 /
            // 200 = 30 segments.
            int totSegs = System.Math.Abs(si1.station - si2.station) * 40 / bezLen;
            for (int i = 1; i <= totSegs - 1; i++)
            {
                si.station = si1.station + DelphiFunctions.MulDiv(si2.station - si1.station, i, totSegs);
                si.offset = si1.offset + DelphiFunctions.MulDiv(si2.offset - si1.offset, i, totSegs);
                if (nPts >= pts.GetUpperBound(0))
                {
                    return;
                }

                BezierStationOffsetToPoint(ptsB, si, ref pts[nPts]);
                nPts++;
            }

            BezierStationOffsetToPoint(ptsB, si2, ref pts[nPts]);
            nPts++;
        }

        /// <summary>
        /// This procedure adds a few points to the string to draw a Bezier
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="nPts"></param>
        /// <param name="ptsB"></param>
        public static void AddBezPoints(ref PointInfo[] pts, ref int nPts, PointInfo[] ptsB)
        {
            int i;
            double t;
            double ttt;
            double tt;
            // Always writes 11 points from pts[nPts] on, t = 0 to 1 in steps of 0.1, with no
            // bounds check. The first point equals ptsB[0] and the last ptsB[3].
            for (i = 0; i <= 10; i++)
            {
                t = i / 10.0;
                tt = t * t;
                ttt = t * tt;
                pts[nPts].x = (int)System.Math.Round((1 - 3 * t + 3 * tt - ttt) * ptsB[0].x + (3 * t - 6 * tt + 3 * ttt)
                                          * ptsB[1].x + (3 * tt - 3 * ttt) * ptsB[2].x + ttt * ptsB[3].x,
                                                     System.MidpointRounding.ToEven);

                // Truncate? It doesn't work, IT MUST BE ROUND TO ACT LIKE THE PASCAL VERSION !!!

                pts[nPts].y = (int)System.Math.Round((1 - 3 * t + 3 * tt - ttt) * ptsB[0].y + (3 * t - 6 * tt + 3 * ttt)
                                          * ptsB[1].y + (3 * tt - 3 * ttt) * ptsB[2].y + ttt * ptsB[3].y,
                                                     System.MidpointRounding.ToEven);

                pts[nPts].z = (int)System.Math.Round((1 - 3 * t + 3 * tt - ttt) * ptsB[0].z + (3 * t - 6 * tt + 3 * ttt)
                                          * ptsB[1].z + (3 * tt - 3 * ttt) * ptsB[2].z + ttt * ptsB[3].z,
                                                     System.MidpointRounding.ToEven);

                nPts++;
            }
        }

        /// <summary>
        /// This procedure adds a few points to the string to form an arc, spaced 10 degrees apart
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="nPts"></param>
        /// <param name="ptCent"></param>
        /// <param name="ptSt"></param>
        /// <param name="ptEnd"></param>
        /// <param name="bCW"></param>
        /// <param name="maxAngle"></param>
        public static void AddArcPoints(ref PointInfo[] pts, ref int nPts, PointInfo ptCent, PointInfo ptSt,
                                        PointInfo ptEnd, bool bCW, int maxAngle)
        {
            double arcDeg;
            // Atan2(x, y) gives a bearing from +y, positive toward +x, as in LineAngle.
            double stRadAngle = System.Math.Atan2(ptSt.x - ptCent.x, ptSt.y - ptCent.y);
            double endRadAngle = System.Math.Atan2(ptEnd.x - ptCent.x, ptEnd.y - ptCent.y);
            // The radius comes from the start point only; ptEnd is added as given even if it lies
            // at another distance.
            double stRadDist = System.Math.Sqrt((double)(ptSt.x - ptCent.x) * (ptSt.x - ptCent.x) + (double)(ptSt.y - ptCent.y)
                                                                                           * (ptSt.y - ptCent.y));
            // The sweep runs from start to end with decreasing bearing, folded into 0-360 degrees.
            arcDeg = stRadAngle - endRadAngle;
            if (arcDeg < 0)
            {
                arcDeg += 2 * System.Math.PI;
            }

            arcDeg = arcDeg * 180 / System.Math.PI;
            // An arc wider than maxAngle adds no points at all. maxAngle 0 or less means no limit.
            if (maxAngle > 0 && arcDeg > maxAngle)
            {
                return;
            }

            int loopEnd;
            // Both branches produce the same points; bCW only reverses their order so the list
            // starts at ptEnd. Inner points take the centre's z, and up to loopEnd + 2 points are
            // written without a bounds check.
            if (bCW)
            {
                pts[nPts] = ptEnd;
                nPts++;
                // Inner points fall every 10 degrees, stopping at least about 3 degrees short of
                // the end: 90 degrees gives 8 (10-80) and 93 gives 9 (10-90).
                loopEnd = (int)(System.Math.Round(arcDeg - 3, System.MidpointRounding.ToEven) / 10);
                for (int loop = loopEnd; loop >= 1; loop -= 1)
                {
                    endRadAngle = stRadAngle - loop * System.Math.PI / 18;
                    pts[nPts].x = (int)(System.Math.Round(System.Math.Sin(endRadAngle) * stRadDist,
                                                          System.MidpointRounding.ToEven) + ptCent.x);
                    pts[nPts].y = (int)(System.Math.Round(System.Math.Cos(endRadAngle) * stRadDist,
                                                          System.MidpointRounding.ToEven) + ptCent.y);
                    pts[nPts].z = ptCent.z;
                    nPts++;
                }

                pts[nPts] = ptSt;
                nPts++;
            }
            else
            {
                pts[nPts] = ptSt;
                nPts++;
                loopEnd = (int)(System.Math.Round(arcDeg - 3, System.MidpointRounding.ToEven) / 10);
                for (int loop = 1; loop <= loopEnd; loop++)
                {
                    endRadAngle = stRadAngle - loop * System.Math.PI / 18;
                    pts[nPts].x = (int)(System.Math.Round(System.Math.Sin(endRadAngle) * stRadDist,
                                                          System.MidpointRounding.ToEven) + ptCent.x);
                    pts[nPts].y = (int)(System.Math.Round(System.Math.Cos(endRadAngle) * stRadDist,
                                                          System.MidpointRounding.ToEven) + ptCent.y);
                    pts[nPts].z = ptCent.z;
                    nPts++;
                }

                pts[nPts] = ptEnd;
                nPts++;
            }
        }

        /// <summary>
        /// This procedure calculates a Bezier between two specified lines
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="liL"></param>
        /// <param name="liR"></param>
        /// <param name="minTan"></param>
        public static void CalcBezPoints(ref PointInfo[] pts, LineInfo liL, LineInfo liR, int minTan)
        {
            // pts[0] and pts[3] are inputs. This places pts[1] on liL and pts[2] on liR, each at
            // offset 0 and at least minTan along its line.
            var piCross = default(PointInfo);
            int bodseg;
            var si = default(StationInfo);
            var si2 = default(StationInfo);
            int deltaAngle = LineAngle(liL) - LineAngle(liR);
            // Folds the turn into -180 to 179 so its absolute value picks the case.
            while (deltaAngle < -180)
            {
                deltaAngle += 360;
            }

            while (deltaAngle >= 180)
            {
                deltaAngle -= 360;
            }

            switch (System.Math.Abs(deltaAngle))
            {
                // Nearly parallel: the tangent length is half the sideways distance between the
                // ends, e.g. ends 60 apart across liL give 30.
                case < 25:
                    PointToStationOffset(liL, pts[0], ref si);
                    PointToStationOffset(liL, pts[3], ref si2);
                    bodseg = System.Math.Abs(si2.offset / 2);
                    if (bodseg < minTan)
                    {
                        bodseg = minTan;
                    }

                    si.station += bodseg;
                    si.offset = 0;
                    _ = StationOffsetToPoint(liL, si, ref pts[1]);
                    PointToStationOffset(liR, pts[3], ref si);
                    PointToStationOffset(liR, pts[0], ref si2);
                    bodseg = System.Math.Abs(si2.offset / 2);
                    if (bodseg < minTan)
                    {
                        bodseg = minTan;
                    }

                    si.station += bodseg;
                    si.offset = 0;
                    _ = StationOffsetToPoint(liR, si, ref pts[2]);
                    break;

                // Between 25 and 149 degrees the lines cannot be parallel, so CrossLines finds a
                // point. The tangent is 40% of the way to it, e.g. a crossing 200 ahead gives 80.
                case < 150:
                    CrossLines(liL, liR, ref piCross);
                    PointToStationOffset(liL, pts[0], ref si);
                    PointToStationOffset(liL, piCross, ref si2);
                    bodseg = (int)System.Math.Round(System.Convert.ToDouble((si2.station - si.station) * 0.4),
                                            System.MidpointRounding.ToEven);
                    if (bodseg < minTan)
                    {
                        bodseg = minTan;
                    }

                    si.station += bodseg;
                    si.offset = 0;
                    _ = StationOffsetToPoint(liL, si, ref pts[1]);
                    PointToStationOffset(liR, pts[3], ref si);
                    PointToStationOffset(liR, piCross, ref si2);
                    bodseg = (int)System.Math.Round(System.Convert.ToDouble((si2.station - si.station) * 0.4),
                                            System.MidpointRounding.ToEven);
                    if (bodseg < minTan)
                    {
                        bodseg = minTan;
                    }

                    si.station += bodseg;
                    si.offset = 0;
                    _ = StationOffsetToPoint(liR, si, ref pts[2]);
                    break;

                // Nearly reversing: the tangent is a share of the distance between the ends along
                // each line. The share is 0.1 at 180 degrees, rising to about 0.23 at 150 (0.1 +
                // 0.4 × 30/90).
                default:
                    PointToStationOffset(liL, pts[0], ref si);
                    PointToStationOffset(liL, pts[3], ref si2);
                    bodseg = (int)System.Math.Round((si2.station - si.station) * (0.1 + 0.4 * (180
                                                                - System.Math.Abs(deltaAngle)) / 90.0),
                                            System.MidpointRounding.ToEven);
                    if (bodseg < minTan)
                    {
                        bodseg = minTan;
                    }

                    si.station += bodseg;
                    si.offset = 0;
                    _ = StationOffsetToPoint(liL, si, ref pts[1]);
                    PointToStationOffset(liR, pts[3], ref si);
                    PointToStationOffset(liR, pts[0], ref si2);
                    bodseg = (int)System.Math.Round((si2.station - si.station) * (0.1 + 0.4 * (180
                                                                - System.Math.Abs(deltaAngle)) / 90.0),
                                            System.MidpointRounding.ToEven);
                    if (bodseg < minTan)
                    {
                        bodseg = minTan;
                    }

                    si.station += bodseg;
                    si.offset = 0;
                    _ = StationOffsetToPoint(liR, si, ref pts[2]);
                    break;
            }
        }

        /// <summary>
        /// Rotate a point about a specified point by a specified angle.
        /// </summary>
        /// <param name="point">The point to rotate</param>
        /// <param name="origin">The point to rotate about</param>
        /// <param name="angle">Degrees counter-clockwise</param>
        /// <returns>Resulting point</returns>
        public static PointInfo RotatePoint2D(PointInfo point, PointInfo origin, int angle)
        {
            // Whole degrees via the 10000-scaled tables. E.g. (100,0) about (0,0) by 90 gives cs 0
            // and sn 10000, and so (0,100).
            int sn = Sin10000(angle);
            int cs = Cos10000(angle);
            return new PointInfo()
            {
                x = origin.x + DelphiFunctions.MulDiv(cs, point.x - origin.x, 10000)
                    - DelphiFunctions.MulDiv(sn, point.y - origin.y, 10000),
                y = origin.y + DelphiFunctions.MulDiv(cs, point.y - origin.y, 10000)
                    + DelphiFunctions.MulDiv(sn, point.x - origin.x, 10000),
                z = point.z
            };
        }

        /// <summary>
        /// This function adds information about a line
        /// </summary>
        /// <param name="li">The line object in which to store line information.</param>
        public static bool CalcLineInfo(ref LineInfo li)
        {
            // Must be re-run after moving an end; StationOffsetToPoint and the others read delX,
            // delY, delZ and length.
            li.delX = li.x2 - li.x1;
            li.delY = li.y2 - li.y1;
            try
            {
                li.delZ = li.z2 - li.z1;
            }
            catch (System.OverflowException)
            {
                li.delZ = 0;
            }
            catch
            {
                throw;
            }

            // Up to 20000 per axis the sum of squares stays below 1.2 billion, inside int, so the
            // table root applies; beyond that, doubles are used.
            if (System.Math.Abs(li.delX) > 20000 || System.Math.Abs(li.delY) > 20000
                                                 || System.Math.Abs(li.delZ) > 20000)
            {
                // This branch truncates the root; the table branch rounds it.
                li.length = (int)System.Math.Sqrt((double)li.delX * li.delX + (double)li.delY * li.delY);
                li.length3d = (int)System.Math.Sqrt((double)li.delX * li.delX + (double)li.delY * li.delY
                                                                              + (double)li.delZ * li.delZ);
            }
            else
            {
                li.length = SquareRoot(li.delX * li.delX + li.delY * li.delY);
                li.length3d = SquareRoot(li.delX * li.delX + li.delY * li.delY + li.delZ * li.delZ);
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Calculates the square root of an integer very quickly using a table lookup
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        /// <remarks>
        /// Uses table lookp: We cache the square table, and do a binary search.
        /// (It's quick because we don't have to "recreate the square root algorithm").
        /// </remarks>
        public static int SquareRoot(int n)
        {
            int maxSq;
            int minSq;
            int a;
            int SR;
            SR = 0;
            // Zero and negatives give 0.
            if (n <= 0)
            {
                SR = 0;
                return SR;
            }

            if (n <= 90000)
            {
                SR = sqrtTable[n];
                return SR;
            }

            if (n <= 640000)
            {
                // Index n / 8 lies in 11250-80000 here, the filled part of sqrtTable2. The dropped
                // remainder (at most 7) moves the root by under 0.02.
                SR = sqrtTable2[n / 8];
                return SR;
            }
            else if (n < 25000000)
            {
                // maxSq holds the lower bound and minSq the upper one: 799² < n ≤ 5000² here,
                // since n > 640000.
                maxSq = 799;
                minSq = 5000;
            }
            else
            {
                // For n above 32000² (1,024,000,000) the search ends at the table's edge and
                // returns 32000.
                maxSq = 4999;
                minSq = 32000;
            }

            // Keeps square[maxSq] < n < square[minSq]; an exact square returns at once.
            while (maxSq + 1 < minSq)
            {
                a = (maxSq + minSq) / 2;
                if (n > square[a])
                {
                    maxSq = a;
                }
                else if (n < square[a])
                {
                    minSq = a;
                }
                else
                {
                    SR = a;
                    return SR;
                }
            }

            // Rounds to nearest: the root exceeds m + 0.5 about when n > m² + m. E.g. 1,001,000
            // gives 1000 and 1,001,001 gives 1001.
            a = square[maxSq] + maxSq;
            if (n > a)
            {
                SR = maxSq + 1;
            }
            else
            {
                SR = maxSq;
            }

            return SR;
        }

        /// <summary>
        /// Convert a station/offset to x/y coordinates
        /// </summary>
        /// <param name="li">The line defining the station, offset path from the mainline.</param>
        /// <param name="si">The station and offset to calculate as x and y coordinates.</param>
        /// <param name="pi">The resulting point.</param>
        /// <returns></returns>
        /// <remarks>Takes the offset from the centerline first and then rounds the x and y,
        /// so that the station and offset of the result should match exactly.</remarks>
        public static bool StationOffsetToPoint(LineInfo li, StationInfo si, ref PointInfo pi)
        {
            // Station runs along p1→p2, and a positive offset lies to its right: on (0,0)-(0,100),
            // station 50 with offset 10 gives (10,50). z follows the station only.
            pi.x = li.x1 + DelphiFunctions.MulDiv(si.station, li.delX, li.length) +
                                             DelphiFunctions.MulDiv(si.offset, li.delY, li.length);
            pi.y = li.y1 + DelphiFunctions.MulDiv(si.station, li.delY, li.length) -
                                             DelphiFunctions.MulDiv(si.offset, li.delX, li.length);
            pi.z = li.z1 + DelphiFunctions.MulDiv(si.station, li.delZ, li.length);
            return true;
        }

        /// <summary>
        /// Convert x/y coordinates to a station/offset
        /// </summary>
        /// <param name="li">The line defining the station, offset path from the mainline.</param>
        /// <param name="pi">The point to calculate as a station and offset.</param>
        /// <param name="si">The station and offset resulting from the point.</param>
        /// <returns></returns>
        public static bool PointToStationOffset(LineInfo li, PointInfo pi, ref StationInfo si)
        {
            // The inverse of StationOffsetToPoint in x and y: (10,50) on the line above gives
            // station 50, offset 10. z is not used.
            int dX = pi.x - li.p1.x;
            int dY = pi.y - li.p1.y;
            si.station = DelphiFunctions.MulDiv(dX, li.delX, li.length) +
                                            DelphiFunctions.MulDiv(dY, li.delY, li.length);
            si.offset = DelphiFunctions.MulDiv(dX, li.delY, li.length) -
                                             DelphiFunctions.MulDiv(dY, li.delX, li.length);
            return true;
        }

        /// <summary>
        /// Shift a line sideways by the specified offset
        /// </summary>
        /// <param name="li"></param>
        /// <param name="nOffset"></param>
        /// <returns></returns>
        public static bool OffsetLine(ref LineInfo li, int nOffset)
        {
            // A positive nOffset moves the line to the right of p1→p2. A shift leaves delX, delY
            // and length unchanged, so they stay valid without CalcLineInfo; z is untouched.
            int dX = DelphiFunctions.MulDiv(nOffset, li.delY, li.length);
            int dY = -DelphiFunctions.MulDiv(nOffset, li.delX, li.length);
            li.x1 += dX;
            li.x2 += dX;
            li.y1 += dY;
            li.y2 += dY;
            return true;
        }

        /// <summary>
        /// Calculate the point at which two lines intersect
        /// </summary>
        /// <param name="li"></param>
        /// <param name="li2"></param>
        /// <param name="pi"></param>
        /// <remarks>
        /// The z coordinate of the resulting point is a calculated value, rather than interpolated, so lines
        /// are assumed to lie in a constant-slope elevation plane.
        /// </remarks>
        public static bool IntersectLines(ref LineInfo li, ref LineInfo li2, ref PointInfo pi)
        {
            // Bounding-box rejection comes first. Only the segments themselves, endpoints
            // included, can intersect, unlike CrossLines.
            if (System.Math.Max(li.x1, li.x2) < System.Math.Min(li2.x1, li2.x2))
            {
                return false;
            }

            if (System.Math.Max(li2.x1, li2.x2) < System.Math.Min(li.x1, li.x2))
            {
                return false;
            }

            if (System.Math.Max(li.y1, li.y2) < System.Math.Min(li2.y1, li2.y2))
            {
                return false;
            }

            if (System.Math.Max(li2.y1, li2.y2) < System.Math.Min(li.y1, li.y2))
            {
                return false;
            }

            // With both under 20000 long and the boxes overlapping, the products below stay within
            // int.
            if (li.length < 20000 && li2.length < 20000)
            {
                // these are just temporary values to get the ratio between the lines
                int d = -li.delX * li2.delY + li2.delX * li.delY;
                if (d == 0)
                {
                    return false;
                }

                // aa / d and bb / d are the fractions along li and li2 where the lines meet. Both
                // must lie in 0-1, checked per sign of d.
                int aa = -(li2.x1 - li.x1) * li2.delY + (li2.y1 - li.y1) * li2.delX;
                int bb = -(li2.x1 - li.x1) * li.delY + (li2.y1 - li.y1) * li.delX;
                if (d < 0)
                {
                    if (aa > 0 || aa < d)
                    {
                        return false;
                    }

                    if (bb > 0 || bb < d)
                    {
                        return false;
                    }
                }
                else
                {
                    if (aa < 0 || aa > d)
                    {
                        return false;
                    }

                    if (bb < 0 || bb > d)
                    {
                        return false;
                    }
                }

                // li.delX × aa fits in int while |aa| ≤ 100000 (20000 × 100000 = 2 billion);
                // larger values go through double. The int path truncates and the double path
                // rounds.
                if (System.Math.Abs(aa) <= 100000)
                {
                    // When one line is vertical, x is taken straight from it, so no rounding
                    // enters.
                    if (li.delX != 0 && li2.delX != 0)
                    {
                        pi.x = li.x1 + li.delX * aa / d;
                    }
                    else if (li.delX == 0)
                    {
                        pi.x = li.x1;
                    }
                    else
                    {
                        pi.x = li2.x1;
                    }

                    if (li.delY != 0 && li2.delY != 0)
                    {
                        pi.y = li.y1 + li.delY * aa / d;
                    }
                    else if (li.delY == 0)
                    {
                        pi.y = li.y1;
                    }
                    else
                    {
                        pi.y = li2.y1;
                    }
                }
                else
                {
                    if (li.delX != 0 && li2.delX != 0)
                    {
                        pi.x = (int)(li.x1 + System.Math.Round(linecalc6Unit.CDbl(li.delX) * aa / d,
                                                               System.MidpointRounding.ToEven));
                    }
                    else if (li.delX == 0)
                    {
                        pi.x = li.x1;
                    }
                    else
                    {
                        pi.x = li2.x1;
                    }

                    if (li.delY != 0 && li2.delY != 0)
                    {
                        pi.y = (int)(li.y1 + System.Math.Round((double)li.delY * aa / d,
                                                               System.MidpointRounding.ToEven));
                    }
                    else if (li.delY == 0)
                    {
                        pi.y = li.y1;
                    }
                    else
                    {
                        pi.y = li2.y1;
                    }
                }
            }
            else
            {
                // these are just temporary values to get the ratio between the lines
                double d = -linecalc6Unit.CDbl(li.delX) * li2.delY
                           + linecalc6Unit.CDbl(li2.delX) * li.delY;
                if (d == 0.0)
                {
                    return false;
                }

                double aa = -linecalc6Unit.CDbl(li2.x1 - li.x1) * li2.delY
                            + linecalc6Unit.CDbl(li2.y1 - li.y1) * li2.delX;
                double bb = -linecalc6Unit.CDbl(li2.x1 - li.x1) * li.delY
                            + linecalc6Unit.CDbl(li2.y1 - li.y1) * li.delX;
                if (d < 0.0)
                {
                    if (aa > 0.0 || aa < d)
                    {
                        return false;
                    }

                    if (bb > 0.0 || bb < d)
                    {
                        return false;
                    }
                }
                else
                {
                    if (aa < 0.0 || aa > d)
                    {
                        return false;
                    }

                    if (bb < 0.0 || bb > d)
                    {
                        return false;
                    }
                }

                if (li.delX != 0 && li2.delX != 0)
                {
                    pi.x = (int)(li.x1 + System.Math.Round(li.delX * aa / d, System.MidpointRounding.ToEven));
                }
                else if (li.delX == 0)
                {
                    pi.x = li.x1;
                }
                else
                {
                    pi.x = li2.x1;
                }

                if (li.delY != 0 && li2.delY != 0)
                {
                    pi.y = (int)(li.y1 + System.Math.Round(li.delY * aa / d, System.MidpointRounding.ToEven));
                }
                else if (li.delY == 0)
                {
                    pi.y = li.y1;
                }
                else
                {
                    pi.y = li2.y1;
                }
            }

            // d is non-zero here, so li has length, and the divisor (its larger axis delta) is
            // never 0.
            if (System.Math.Abs(li.delY) > System.Math.Abs(li.delX))
            {
                pi.z = li.z1 + DelphiFunctions.MulDiv((pi.y - li.y1), li.delZ, li.delY);
            }
            else
            {
                pi.z = li.z1 + DelphiFunctions.MulDiv((pi.x - li.x1), li.delZ, li.delX);
            }

            return true;
        }

        /// <summary>
        /// Convert a X and Y to an angle
        /// </summary>
        /// <param name="li"></param>
        /// <returns></returns>
        public static int LineAngle(LineInfo li)
        {
            // Bearing in whole degrees, clockwise from +y: delX 1, delY 0 gives 90, and delX -1
            // gives 270. Rounding can yield 360 just below a full turn.
            double rad = System.Math.Atan2(li.delX, li.delY);
            if (rad < 0)
            {
                rad += 2 * System.Math.PI;
            }

            return (int)System.Math.Round(rad * 180 / System.Math.PI, System.MidpointRounding.ToEven);
        }

        /// <summary>
        /// Convert a X and Y to an angle, in radians.
        /// </summary>
        /// <param name="li"></param>
        /// <returns></returns>
        public static double LineAngleRad(LineInfo li)
        {
            // Not normalised: the result runs from -π to π, unlike LineAngle's 0-360.
            return System.Math.Atan2(li.delX, li.delY);
        }

        /// <summary>
        /// Calculate an integer representing an arc tangent
        /// </summary>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <returns></returns>
        /// <remarks>See TanTable - Stored as 32000 times the actual tangent</remarks>
        public static int ArcTangent(int dX, int dY)
        {
            int a;
            int minA;
            int maxA;
            int mA;
            bool isNegative;
            int tan;
            minA = 0;
            maxA = 46;
            isNegative = false;
            // Tangent scaled by 32000. Meant for |dX| ≤ |dY|; steeper ratios cap at 45. The result
            // is the nearest whole degree, with the sign kept.
            tan = DelphiFunctions.MulDiv(dX, 32000, dY);
            if (tan < 0)
            {
                isNegative = true;
                tan = -tan;
            }

            // Keeps TanTable[minA] ≤ tan < TanTable[maxA]. mA never reaches 46, so the index past
            // the table is never read.
            while (maxA > minA + 1)
            {
                mA = (minA + maxA) / 2;
                if (tan >= TanTable[mA])
                {
                    minA = mA;
                }
                else
                {
                    maxA = mA;
                }
            }

            if (isNegative)
            {
                a = -minA;
            }
            else
            {
                a = minA;
            }

            return a;
        }

        /// <summary>
        /// Get the cosine of an angle in degrees, scaled by 10000
        /// </summary>
        /// <param name="ang"></param>
        /// <returns></returns>
        public static int Cos10000(int ang)
        {
            // C# % keeps the sign, so negatives go through the second loop a turn at a time: -450
            // becomes 270.
            while (ang >= 360)
            {
                ang %= 360;
            }

            while (ang < 0)
            {
                ang += 360;
            }

            return CosTable[ang];
        }

        /// <summary>
        /// Get the sine of an angle in degrees, scaled by 10000
        /// </summary>
        /// <param name="ang"></param>
        /// <returns></returns>
        public static int Sin10000(int ang)
        {
            // Same folding as Cos10000.
            while (ang >= 360)
            {
                ang %= 360;
            }

            while (ang < 0)
            {
                ang += 360;
            }

            return SinTable[ang];
        }

        public static void SetupTangentTable()
        {
            for (int i = 1; i <= 45; i++)
            {
                // Entries sit at half degrees, so ArcTangent's search rounds to the nearest
                // degree. Angles here use 3.1416 for π.
                TanTable[i] = (int)System.Math.Round(32000 * System.Math.Tan((i - 0.5) * 3.1416 / 180),
                                             System.MidpointRounding.ToEven);
            }

            for (int i = 0; i <= 360; i++)
            {
                CosTable[i] = (int)System.Math.Round(10000 * System.Math.Cos(i * 3.1416 / 180),
                                             System.MidpointRounding.ToEven);
                SinTable[i] = (int)System.Math.Round(10000 * System.Math.Sin(i * 3.1416 / 180),
                                             System.MidpointRounding.ToEven);
            }

            for (int i = 0; i <= 32000; i++)
            {
                square[i] = i * i;
            }

            for (int i = 0; i <= 90000; i++)
            {
                sqrtTable[i] = (System.Int16)System.Math.Round(System.Convert.ToDouble(System.Math.Sqrt(i)),
                                                  System.MidpointRounding.ToEven);
            }

            // Starts at 11250 because SquareRoot only reads indices from 90001 / 8 upward.
            for (int i = 11250; i <= 80000; i++)
            {
                sqrtTable2[i] = (System.Int16)System.Math.Round(System.Convert.ToDouble(System.Math.Sqrt(i * 8)),
                                                   System.MidpointRounding.ToEven);
            }
        }

        /// <summary>
        /// The tables are filled once, before any member of the class is first used.
        /// </summary>
        static linecalc6Unit()
        { SetupTangentTable(); }

        /// <summary>
        /// Converts an integer to a double
        /// </summary>
        public static double CDbl(int L)
        {
            return (double)L;
        }

        public static string dStr(int valu)
        {
            // Plain digits, with a leading minus for negatives.
            return string.Format("{0:d}", valu);
        }

        /// <summary>
        /// Parses an integer from a string, skipping any character that is not a digit;
        /// a minus sign anywhere makes the result negative.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int dVal(string str)
        {
            int a = 0;
            bool isNeg = false;
            // "1,2 a-3" gives -123, and an empty string gives 0. Several minus signs still negate
            // only once.
            for (int loop = 1; loop <= str.Length; loop++)
            {
                switch (str[loop - 1])
                {
                    case ' ':
                    case ',':
                        continue;

                    case '-':
                        isNeg = true;
                        continue;

                    default:
                        if (str[loop - 1] >= '0' && str[loop - 1] <= '9')
                        {
                            a *= 10;
                            a = a + System.Convert.ToInt32(str[loop - 1]) - 48;
                        }

                        break;
                }
            }

            if (isNeg)
            {
                a = -a;
            }

            return a;
        }

        /// <summary>
        /// Build an arc from two points and a center, with a given radius.
        /// </summary>
        /// <param name="ptCent"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="rad"></param>
        /// <param name="pts"></param>
        /// <param name="nPts"></param>
        public static void MakeArc(PointInfo ptCent, PointInfo pt1, PointInfo pt2, int rad, ref PointInfo[] pts,
                                   ref int nPts)
        {
            // Adds points every 2 degrees of bearing strictly between pt1 and pt2; neither end is
            // added. The radius is |rad|, not the distance to pt1, and rad 0 adds nothing. The new
            // points' z is left as it was, and there is no bounds check.
            int a, endAngle, curAngle, startAngle;
            var li = default(LineInfo);
            var li2 = default(LineInfo);
            li.p1 = ptCent;
            li.p2 = pt1;
            _ = CalcLineInfo(ref li);
            startAngle = LineAngle(li);
            li2.p1 = ptCent;
            li2.p2 = pt2;
            _ = CalcLineInfo(ref li2);
            endAngle = LineAngle(li2);
            a = 2;
            // Positive rad walks to decreasing bearings, negative to increasing. The end angle is
            // moved by a turn so the walk covers at most 360 degrees. E.g. start 90, end 0 and rad
            // > 0 give 44 points, 88 down to 2.
            if (rad > 0)
            {
                if (endAngle > startAngle)
                {
                    endAngle -= 360;
                }

                curAngle = startAngle - a;
                while (curAngle > endAngle)
                {
                    // cos(90 − θ) = sin θ, so x and y follow the same bearing convention as
                    // LineAngle.
                    pts[nPts].x = ptCent.x + DelphiFunctions.MulDiv(Cos10000(90
                                            - curAngle), rad, 10000);
                    pts[nPts].y = ptCent.y + DelphiFunctions.MulDiv(Sin10000(90
                                            - curAngle), rad, 10000);
                    nPts++;
                    curAngle -= a;
                }
            }
            else if (rad < 0)
            {
                if (endAngle < startAngle)
                {
                    endAngle += 360;
                }

                curAngle = startAngle + a;
                while (curAngle < endAngle)
                {
                    pts[nPts].x = ptCent.x + DelphiFunctions.MulDiv(Cos10000(90
                                            - curAngle), -rad, 10000);
                    pts[nPts].y = ptCent.y + DelphiFunctions.MulDiv(Sin10000(90
                                            - curAngle), -rad, 10000);
                    nPts++;
                    curAngle += a;
                }
            }
        }

        /// <summary>
        /// Calculate the point at which the extensions of two lines cross
        /// </summary>
        /// <param name="li"></param>
        /// <param name="li2"></param>
        /// <param name="pi"></param>
        /// <returns></returns>
        public static bool CrossLines(LineInfo li, LineInfo li2, ref PointInfo pi)
        {
            // The lines are treated as infinite and worked in double. Parallel lines return false
            // and leave pi unchanged.
            double d = -1.0 * li.delX * li2.delY + 1.0 * li2.delX * li.delY;
            if (d == 0)
            {
                return false;
            }

            double aa = -1.0 * (li2.x1 - li.x1) * li2.delY + 1.0 * (li2.y1 - li.y1) * li2.delX;
            if (li.delX != 0 && li2.delX != 0)
            {
                pi.x = (int)(li.x1 + System.Math.Round(li.delX * aa / d, System.MidpointRounding.ToEven));
            }
            else if (li.delX == 0)
            {
                pi.x = li.x1;
            }
            else
            {
                pi.x = li2.x1;
            }

            if (li.delY != 0 && li2.delY != 0)
            {
                pi.y = (int)(li.y1 + System.Math.Round(li.delY * aa / d, System.MidpointRounding.ToEven));
            }
            else if (li.delY == 0)
            {
                pi.y = li.y1;
            }
            else
            {
                pi.y = li2.y1;
            }

            // d ≠ 0 guarantees li has length, so the divisor is never 0.
            if (System.Math.Abs(li.delY) > System.Math.Abs(li.delX))
            {
                pi.z = li.z1 + DelphiFunctions.MulDiv((pi.y - li.y1), li.delZ, li.delY);
            }
            else
            {
                pi.z = li.z1 + DelphiFunctions.MulDiv((pi.x - li.x1), li.delZ, li.delX);
            }

            return true;
        }

        /// <summary>
        /// Returns the derivative length of the Bezier curve at the sample index divided by 10
        /// </summary>
        private delegate double BezierPoint_GetDelta(int GetDelta_t);

        /// <summary>
        /// Calculates the derivative of the Bezier curve at the current parameter value
        /// </summary>
        private delegate void BezierVector_GetDelta(int GetDelta_dst,
                                                    System.Collections.Generic.IReadOnlyList<PointInfo> GetDelta_pts, ref PointInfo GetDelta_pi);

        /// <summary>
        /// Holds the parameter and derivative values shared by BezierVector and its delta calculation
        /// </summary>
        private sealed class dz
        {
            public double t_sq;
            public double t_;
            public double dX;
            public double dY;
            public double dist;

            /// <summary>
            /// Reads t_ and writes t_sq, dX, dY and dist, which BezierVector then reads.
            /// </summary>
            internal void abl(int GetDelta_dst, System.Collections.Generic.IReadOnlyList<PointInfo> GetDelta_pts, ref PointInfo GetDelta_pi)
            {
                this.t_sq = this.t_ * this.t_;
                this.dX = (-3 + 6 * this.t_ - 3 * this.t_sq) * GetDelta_pts[0].x + (3 - 12 * this.t_
                    + 9 * this.t_sq) * GetDelta_pts[1].x + (6 * this.t_ - 9 * this.t_sq) * GetDelta_pts[2].x + 3 * this.t_sq * GetDelta_pts[3].x;
                this.dY = (-3 + 6 * this.t_ - 3 * this.t_sq) * GetDelta_pts[0].y + (3 - 12 * this.t_
                    + 9 * this.t_sq) * GetDelta_pts[1].y + (6 * this.t_ - 9 * this.t_sq) * GetDelta_pts[2].y + 3 * this.t_sq * GetDelta_pts[3].y;
                this.dist = System.Math.Sqrt(this.dX * this.dX + this.dY * this.dY);
            }
        }
    }
}
