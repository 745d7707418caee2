using System;
using SynchroStudioCore.Common;

namespace SynchroStudioCore.Common.SupportClasses
{
    // AutoCAD colour numbers of DXF entities and layers (group 62) to colours and back (used by the scene items
    // that read and write them). The AutoCAD palette: 1-9 the named colours, 10-249 24 hues in steps of 15
    // degrees, each in five shades (full colour, then half way to white), 250-255 greys.
    public static class dxfEntsUnitUnit
    {
        private static readonly byte[][] sNamed =
        {
            new byte[] { 0, 0, 0 }, new byte[] { 255, 0, 0 }, new byte[] { 255, 255, 0 }, new byte[] { 0, 255, 0 },
            new byte[] { 0, 255, 255 }, new byte[] { 0, 0, 255 }, new byte[] { 255, 0, 255 }, new byte[] { 255, 255, 255 },
            new byte[] { 128, 128, 128 }, new byte[] { 192, 192, 192 }
        };
        private static readonly int[] sShade = { 255, 165, 127, 76, 38 };
        private static readonly int[] sGrey = { 51, 91, 132, 173, 214, 255 };

        public static SynchroColor CRFromACADColor(int aci)
        {
            // A negative number gives the same colour as its positive; Math.Abs throws
            // OverflowException for int.MinValue.
            aci = Math.Abs(aci);
            if (aci <= 9)
            {
                byte[] c = sNamed[aci];
                return new SynchroColor(255, c[0], c[1], c[2]);
            }
            if (aci >= 250)
            {
                // Numbers above 255 are clamped to the last grey.
                byte g = (byte)sGrey[Math.Min(aci, 255) - 250];
                return new SynchroColor(255, g, g, g);
            }
            double hue = (aci / 10 - 1) * 15.0;
            // The last digit picks the shade: 0-1 the first entry, 2-3 the second, up to 8-9; odd
            // digits are the pale variant. E.g. 11: hue 0, shade 255, pale, giving (255, 128,
            // 128).
            int shade = sShade[(aci % 10) / 2];
            bool pale = aci % 2 == 1;
            double r = HueChannel(hue + 120), gr = HueChannel(hue), b = HueChannel(hue - 120);
            Func<double, byte> level = v => (byte)Math.Round(pale ? shade * (0.5 + v / 2) : shade * v);
            return new SynchroColor(255, level(r), level(gr), level(b));
        }

        // 1 at the channel's own hue, falling to 0 at 60 degrees beyond the neighbouring primaries (the colour wheel).
        private static double HueChannel(double h)
        {
            // Double % keeps the sign, so adding 360 folds negatives in: -120 becomes 240.
            h = ((h % 360) + 360) % 360;
            if (h >= 240) return 0;
            if (h <= 60 || h >= 180) return h <= 60 ? h / 60 : (240 - h) / 60;
            return 1;
        }

        // The palette number nearest to the colour (1-255).
        public static int ACADColorFromCR(SynchroColor color)
        {
            // The first candidate always beats int.MaxValue, so the 7 never survives. Ties keep
            // the lower number, and alpha is ignored. The result is 1-255, never 0.
            int best = 7, bestDist = int.MaxValue;
            for (int i = 1; i <= 255; i++)
            {
                SynchroColor c = CRFromACADColor(i);
                int dr = c.R - color.R, dg = c.G - color.G, db = c.B - color.B;
                int dist = dr * dr + dg * dg + db * db;
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = i;
                }
            }
            return best;
        }
    }
}
