using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Graphics
{
    // Cuts a surface of a link (its outline, a stop bar, a right-turn island, a curved link's pavement) into triangles
    // added to the scene, so that a surface whose corners lie at different elevations is drawn as flat pieces. The
    // node, approach, type and name tag the surface for the 3D file; the 2D scene keeps only the triangles.
    public static class TrianglesHelper
    {
        // Ear clipping of a simple polygon of n points (either winding), in plan.
        public static void SlicePolygon(PointInfo[] pts, int n, Scene scene, ListNode lay, int nodeId, int approachId,
            int type, string name, int clr)
        {
            // Consecutive duplicate points are dropped. Equality is exact and includes z, so
            // points that coincide in plan but differ in height are kept.
            var idx = new List<int>();
            for (int i = 0; i < n && i < pts.Length; i++)
            {
                if (idx.Count == 0 || !Same(pts[idx[^1]], pts[i]))
                    idx.Add(i);
            }
            // A closing point equal to the first is dropped as well.
            if (idx.Count > 1 && Same(pts[idx[0]], pts[idx[^1]]))
                idx.RemoveAt(idx.Count - 1);
            if (idx.Count < 3)
                return;
            double area = 0;
            for (int i = 0; i < idx.Count; i++)
            {
                PointInfo p = pts[idx[i]], q = pts[idx[(i + 1) % idx.Count]];
                // The products are taken in double so that large coordinates cannot overflow.
                area += (double)p.x * q.y - (double)q.x * p.y;
            }
            // area is twice the signed area (shoelace). Its sign gives the winding, so ears are
            // tested the same way for either winding. The square (0,0),(10,0),(10,10),(0,10) sums
            // to 200, giving sign +1. A zero area also counts as +1.
            double sign = area >= 0 ? 1 : -1;
            var tri = new PointInfo[3];
            while (idx.Count > 3)
            {
                bool clipped = false;
                for (int i = 0; i < idx.Count && !clipped; i++)
                {
                    int a = idx[(i + idx.Count - 1) % idx.Count], b = idx[i], c = idx[(i + 1) % idx.Count];
                    // A vertex that turns against the winding, or that is collinear with its
                    // neighbours, is not an ear.
                    if (Cross(pts[a], pts[b], pts[c]) * sign <= 0)
                        continue;
                    bool inside = false;
                    foreach (int k in idx)
                    {
                        // Points on an edge count as inside, so a vertex touching the candidate
                        // triangle blocks it.
                        if (k != a && k != b && k != c && InTriangle(pts[k], pts[a], pts[b], pts[c], sign))
                        {
                            inside = true;
                            break;
                        }
                    }
                    if (inside)
                        continue;
                    tri[0] = pts[a];
                    tri[1] = pts[b];
                    tri[2] = pts[c];
                    DoTriangle(ref tri, 1, scene, lay, clr);
                    idx.RemoveAt(i);
                    clipped = true;
                }
                // When no ear is found, as with a self-crossing or degenerate outline, clipping
                // stops and the rest is fanned.
                if (!clipped)
                    break;
            }
            // what is left (a triangle, or a degenerate rest) as a fan
            for (int i = 1; i + 1 < idx.Count; i++)
            {
                tri[0] = pts[idx[0]];
                tri[1] = pts[idx[i]];
                tri[2] = pts[idx[i + 1]];
                DoTriangle(ref tri, 1, scene, lay, clr);
            }
        }

        // Adds n triangles, three points each from pts, to the scene.
        public static void DoTriangle(ref PointInfo[] pts, int n, Scene image, ListNode lay, int clr = -2)
        {
            for (int t = 0; t < n && t * 3 + 2 < pts.Length; t++)
                image.AddPolygon(lay, clr, new[] { pts[t * 3], pts[t * 3 + 1], pts[t * 3 + 2] }, 3);
        }

        private static bool Same(PointInfo p, PointInfo q) => p.x == q.x && p.y == q.y && p.z == q.z;

        private static double Cross(PointInfo a, PointInfo b, PointInfo c) =>
            ((double)b.x - a.x) * ((double)c.y - b.y) - ((double)b.y - a.y) * ((double)c.x - b.x);

        private static bool InTriangle(PointInfo p, PointInfo a, PointInfo b, PointInfo c, double sign) =>
            Cross(a, b, p) * sign >= 0 && Cross(b, c, p) * sign >= 0 && Cross(c, a, p) * sign >= 0;
    }
}
