/*
 * Scales a line's endpoints by a factor, rounding ties to even, then passes the updated line to
 * CalcLineInfo.
 */
using System;

namespace NodeSTUnit
{
    public class NodeSTUnitUnit
    {
        public static void scaleLine(ref linecalc6.LineInfo li, double scale)
        {
            // For example, an x1 of 5 at scale 0.5 gives 2.5, which rounds to 2.
            li.x1 = (int)Math.Round(Convert.ToDouble(li.x1 * scale), MidpointRounding.ToEven);
            li.y1 = (int)Math.Round(Convert.ToDouble(li.y1 * scale), MidpointRounding.ToEven);
            li.x2 = (int)Math.Round(Convert.ToDouble(li.x2 * scale), MidpointRounding.ToEven);
            li.y2 = (int)Math.Round(Convert.ToDouble(li.y2 * scale), MidpointRounding.ToEven);
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);
        }
    }
}
