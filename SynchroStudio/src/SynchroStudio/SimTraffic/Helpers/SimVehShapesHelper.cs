using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimVehShapesHelper
    {
        /// <summary>
        /// defX and defY are read as coordinate pairs, so both must keep the same length (28).
        /// </summary>
        public static readonly int[] defX = {0, 0, 16, 16, 0, 0, 1, 1, 15, 15, 16, 16, 0, 0, 1, 1, 15, 15, 16, 16, 15, 15, 16, 16, 15, 15, 16, 16};
        public static readonly int[] defY = {0, 6, 6, 0, 0, 1,  1,  0,  0,  1, 1,  0, 5, 6, 6, 5, 5,  6,  6, 5, 1, 2,  2,  1, 4, 5, 5, 4};

        //cut off corners to make it smaller
        public static void roundCorner(ref PointInfo[] pts, int t, int round, ref int maxPt)
        {
            // Replaces point t of the closed outline with a curve. pts must have room for maxPt +
            // 10 entries.
            int i;
            StationInfo si;                                         //item to hold station infomation
            si = new StationInfo();
            LineInfo li1;                                           //line info on line coming into point t
            li1 = new LineInfo();
            LineInfo li2;                                           //line info on line coming out of point t
            li2 = new LineInfo();
            var pb = new PointInfo[4];                         //points in the new curve (t-1..t-3 & t+1..t+3 are not actually used)

            if (t > 0)
                li1.p1 = pts[t - 1];                                      //point coming into point t
            else
                li1.p1 = pts[maxPt - 1];                                  //if t==0 then point coming into point t is the last point since it's a closed shape

            li1.p2 = pts[t];                                          //point in middle

            //calc angle
            linecalc6Unit.CalcLineInfo(ref li1);       //finished populating li1

            if (t < maxPt - 1)
                li2.p1 = pts[t + 1];                                      //point going out of point t
            else
                li2.p1 = pts[0];                                          //if t==maxPt-1 then point going out of point t is the first point since it's a closed shape

            li2.p2 = pts[t];                                          //point in middle

            //calc angle
            linecalc6Unit.CalcLineInfo(ref li2);       //finished populating li2

            //extended old points
            for (i = maxPt - 1; i >= t + 1; i--)
                pts[i + 10] = pts[i];

            // The loop above shifts the points after t up by ten, working from the top down so no
            // source entry is overwritten before it is copied.
            maxPt += +10;

            //calc control points
            si.offset = 0;

            // Stations are measured along each line toward corner t. Integer math places the inner
            // control points at 2/3 of round; round 10 gives 20/3 = 6.
            si.station = li1.length - round;
            linecalc6Unit.StationOffsetToPoint(li1, si, ref pb[0]);

            si.station = li1.length - round * 2 / 3;
            linecalc6Unit.StationOffsetToPoint(li1, si, ref pb[1]);

            si.station = li2.length - round * 2 / 3;
            linecalc6Unit.StationOffsetToPoint(li2, si, ref pb[2]);

            si.station = li2.length - round;
            linecalc6Unit.StationOffsetToPoint(li2, si, ref pb[3]);

            //replace old point with 4 points defined above, the last one being old point
            i = t;
            linecalc6Unit.AddBezPoints(ref pts, ref i, pb);
        }

    }
}
