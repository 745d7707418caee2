namespace SynchroStudio.Common.SupportClasses
{
    using System;
    using System.Collections.Generic;

    using SynchroStudioCore.Common.SupportClasses;

    using ListNode = SynchroStudioCore.Common.SupportClasses.ListNode;

    // The nodes and links draw with the map settings' sizes (the network manager's mNetTerrainItemsSizes, network
    // units as double): the width (or text height) is rounded to whole network units and the item added as with an
    // integer width.
    public partial class Scene
    {
        /// <summary>
        /// Banker's rounding: 2.5 becomes 2 and 3.5 becomes 4, so half-unit widths do not always
        /// round up.
        /// </summary>
        private static int RoundWidth(double wid)
        {
            return (int)Math.Round(wid, MidpointRounding.ToEven);
        }

        public ListNode? AddLine(ListNode lay, int clr, double wid, PointInfo pi1, PointInfo pi2)
        {
            // The double overloads only round and forward to the virtual int overloads, so an
            // override of an int overload also covers these calls.
            return AddLine(lay, clr, RoundWidth(wid), pi1, pi2);
        }

        public ListNode? AddArc(ListNode lay, int clr, double wid, int rad, PointInfo ptCent, PointInfo pt1, PointInfo pt2)
        {
            return AddArc(lay, clr, RoundWidth(wid), rad, ptCent, pt1, pt2);
        }

        public ListNode? AddCircle(ListNode pLay, PointInfo rPI, int nRad, double nWidth, int crFill)
        {
            return AddCircle(pLay, rPI, nRad, RoundWidth(nWidth), crFill);
        }

        // An open polyline unless bClosed.
        public ListNode? AddPolyline(ListNode lay, int clr, PointInfo[] pts, int nPts, double wid, bool bClosed = false)
        {
            return AddPolyline(lay, clr, pts, nPts, RoundWidth(wid), bClosed);
        }

        public ListNode AddBezier(ListNode? lay, int clr, double wid, IReadOnlyList<PointInfo> a_pts)
        {
            return AddBezier(lay, clr, RoundWidth(wid), a_pts);
        }

        public ListNode? AddText(ListNode lay, ListNode Sty, int cl, PointInfo pi, int nAng, string szNme, double htNames, int nAlign, SynchroStudioCore.Common.SynchroColor crBack)
        {
            // The text height goes through the same rounding as a line width. A height of 0.4
            // becomes 0.
            return AddText(lay, Sty, cl, pi, nAng, szNme, RoundWidth(htNames), nAlign, crBack);
        }
    }
}
