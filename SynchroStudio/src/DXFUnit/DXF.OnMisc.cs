/*
 * Shared DXF constants: colour markers for by-layer and transparent, and powers of ten for
 * coordinate precisions 0 to 4.
 */
using AdditionalClasses;
using System;

namespace DXFUnit
{
    public class DXFUnitUnit
    {
        public const int crByLayer = (-2);
        public const int crTransparent = (-1);

        public static readonly int[] s_Power10 = new int[]{
            1, 10, 100, 1000, 10000
        };

        /// <summary>
        /// Returns the index of the first CR or LF byte found from nCurPt within nBytes bytes, or
        /// null if there is none.
        /// </summary>
        public static int? FindEndLine(Byte[] pBuffer, int nCurPt, int nBytes)
        {
            int Pt = nCurPt;
            do
            {
                if (pBuffer[Pt] == '\n' || //0x0A
                    pBuffer[Pt] == '\r')  //0x0D
                {
                    return Pt;
                }

                Pt++;
                nBytes--;
            } while (nBytes > 0);
            return null;
        }
    }
}
