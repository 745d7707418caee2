/*
 * Applies a chain of integer 2D transforms to point arrays, radii and angles. Each DTranslator
 * scales by a percentage, rotates by whole degrees using sine and cosine held as fixed-point
 * values times 10000, then adds an offset. It then hands the same data to pTransNext, so the first
 * translator in the chain acts first. The cosine and sine are worked out once in the constructor,
 * and rotation is skipped entirely when the angle is zero.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class DTranslator
    {
        internal int nAngle;
        internal int nCos10000;
        internal int nScale100;
        internal int nSin10000;
        internal PointInfo ptOffset;
        internal DTranslator pTransNext;

        public DTranslator(int a_nScale100, PointInfo a_rPt, int a_nAngle, DTranslator a_pTransNext = null)
        {
            nScale100 = a_nScale100;
            ptOffset = a_rPt;
            nAngle = a_nAngle;
            // A zero angle takes the identity values directly: a cosine of 10000 stands for 1.0
            // and a sine of 0 for 0.0 at this fixed-point scale.
            if (nAngle != 0)
            {
                nCos10000 = linecalc6Unit.Cos10000(nAngle);
                nSin10000 = linecalc6Unit.Sin10000(nAngle);
            }
            else
            {
                nCos10000 = 10000;
                nSin10000 = 0;
            }
            pTransNext = a_pTransNext;
        }

        public void TranslatePoints(ref PointInfo[] pts, int nNum)
        {
            // Ytemp holds the new y so that the x rotation on the next line still reads the
            // original y.
            int Ytemp = 0;
            // Only the first nNum elements are touched. With nNum of 0 nothing changes here, but
            // the chain is still called.
            for (int I = 0; I <= nNum - 1; I++)
            {
                if (nScale100 != 100)
                {
                    // The scale is in percent, so 100 means no change. For example, x = 50 with
                    // nScale100 = 150 becomes 50*150/100 = 75.
                    pts[I].x = DelphiFunctions.MulDiv(pts[I].x, nScale100, 100);
                    pts[I].y = DelphiFunctions.MulDiv(pts[I].y, nScale100, 100);
                }
                if (nAngle != 0)
                {
                    // This is a standard rotation in fixed point. With cos 0 and sin 10000, the
                    // point (10,0) gets y = 0 + 10 = 10 and x = 0 - 0 = 0, giving (0,10).
                    Ytemp = DelphiFunctions.MulDiv(pts[I].y, nCos10000, 10000) + DelphiFunctions.MulDiv(pts[I].x, nSin10000, 10000);
                    pts[I].x = DelphiFunctions.MulDiv(pts[I].x, nCos10000, 10000) - DelphiFunctions.MulDiv(pts[I].y, nSin10000, 10000);
                    pts[I].y = Ytemp;
                }
                pts[I].x += ptOffset.x;
                pts[I].y += ptOffset.y;
            }
            if (pTransNext != null)
                pTransNext.TranslatePoints(ref pts, nNum);
        }

        public void TranslateRadius(ref int nDist)
        {
            // A distance is only scaled, because rotation and offset do not change a length.
            if (nScale100 != 100)
            {
                nDist = DelphiFunctions.MulDiv(nDist, nScale100, 100);
            }
            if (pTransNext != null)
                pTransNext.TranslateRadius(ref nDist);
        }


        public void TranslateAngle(ref int a_nAngle)
        {
            // Only sums of 360 or more are reduced: 300 + 90 = 390 becomes 30. A negative sum is
            // left as it is.
            a_nAngle += nAngle;
            if (a_nAngle >= 360)
            {
                a_nAngle = a_nAngle % 360;
            }

            if (pTransNext != null)
                pTransNext.TranslateAngle(ref a_nAngle);
        }
    }
}
