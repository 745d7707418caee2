/*
 * Provides normal and Poisson probability helpers. The static constructor fills a factorial table
 * for 0 to 19 and a standard normal cumulative table for 0.00 to 3.51 in steps of 0.01. Phi
 * interpolates in that table; Normal10000 and Poisson10000 turn it into a chance of at least
 * nCars, scaled to 0..10000. NormalAdjust shifts a volume by a percentile's ZTable value. The
 * static i, nX, dX, z and cur serve as the constructor's loop variables.
 */
using System;
using AdditionalClasses;
using CommonConstants;
using ErrorLogFrm;

namespace SynProbUnit
{
    public class SynProbUnitUnit
    {
        public static double[] phiTable { get; set; } = new double[352];

        public static double[] factTable { get; set; } = new double[20];

        public static int i { get; set; } = 0;

        public static int nX { get; set; } = 0;

        public static double dX { get; set; } = 0;

        public static double z { get; set; } = 0;

        public static double cur { get; set; } = 0;

        static SynProbUnitUnit()
        {
            factTable[0] = 1.0;
            factTable[1] = 1.0;
            i = 2;
            while (i <= 19)
            {
                factTable[i] = factTable[i - 1] * i;
                i += 1;
            }
            nX = 0;
            while (nX <= 351)
            {
                dX = nX / 100.0;
                z = dX;
                i = 2;
                // Sums x - x^3/6 + x^5/40 - ..., where term k is x^(2k+1)/(2^k k! (2k+1)) with k =
                // i - 1; odd i adds and even i subtracts. The loop stops once a term is at most
                // 0.001 or i reaches 19. For x = 0 the first term is 0, so the entry is 0.5.
                do
                {
                    cur = Math.Pow(dX, 2 * i - 1) / (Math.Pow(2.0, i - 1) * Fact(i - 1) * (2 * i - 1));
                    if ((i & 1) > 0)
                    {
                        z += cur;
                    }
                    else
                    {
                        z -= cur;
                    }
                    i += 1;
                } while (!(Math.Abs(cur) <= 0.001) && i < 19);
                // 0.39894 approximates 1/sqrt(2*pi), which turns the series into the normal
                // cumulative value.
                phiTable[nX] = 0.5 + 0.39894 * z;
                nX += 1;
            }
        }

        public static double Fact(int x)
        {
            // No bounds check: x must be 0 to 19.
            return factTable[x];
        }

        public static int Normal10000(double lambda, int nCars)
        {
            double a = 0;
            double b = 0;
            // Normal approximation with continuity correction. Lambda 9 and nCars 12 give b =
            // 2.5/3 ≈ 0.83 and Phi ≈ 0.798, so the result is about 2020.
            b = (nCars - 0.5 - lambda) / Math.Sqrt(lambda);
            a = 1.0 - Phi(b);
            if (a < 0)
            {
                a = 0.0;
            }
            return (int)Math.Truncate(a * 10000.0);
        }

        public static int NormalAdjust(int vol, int percentile, int cyc10)
        {
            int a = 0;
            double b = 0;
            if (cyc10 < 400)
            {
                cyc10 = 400;
            }
            a = vol;
            // Spread multiplied by the z value: vol 900 and cyc10 900 give sqrt(22.5) * 40 ≈
            // 189.7.
            b = Math.Sqrt(vol / 36000.0 * cyc10) * 36000.0 / cyc10;
            if (percentile >= 100)
            {
                percentile = 99;
            }
            if (percentile <= 0)
            {
                percentile = 1;
            }
            // The distance of the clamped percentile from 50 indexes ZTable: 90 adds b*ZTable[40],
            // 10 subtracts the same amount, and exactly 50 returns vol unchanged.
            if (percentile > 50)
            {
                a = (int)Math.Round((double)((double)vol + b * (double)((double)CommonConstants.CommonConstantsUnit.ZTable[percentile - 50]))
                    , MidpointRounding.ToEven);
            }
            else if (percentile < 50)
            {
                a = (int)Math.Round((double)((double)vol - b * (double)((double)CommonConstants.CommonConstantsUnit.ZTable[100 - percentile - 50]))
                    , MidpointRounding.ToEven);
            }
            if (a < 0)
            {
                a = 0;
            }
            return a;
        }

        public static double Phi(double x)
        {
            double a = 0;
            double b = 0;
            double c = 0;
            int d = 0;
            double e = 0;
            b = x;
            if (x >= 3.5)
            {
                a = 1;
                return a;
            }
            if (x <= -3.5)
            {
                a = 0;
                return a;
            }
            if (x < 0)
            {
                b = -x;
            }
            // Interpolates linearly between the two entries around |x|; since |x| < 3.5, d is at
            // most 349, so d + 1 stays inside the table.
            d = (int)Math.Truncate(b * 100.0);
            e = b * 100 - d;
            c = phiTable[d];
            if (e > 0)
            {
                c += (phiTable[d + 1] - phiTable[d]) * e;
            }
            // Negative x uses symmetry: Phi(-x) = 1 - Phi(x).
            if (x < 0)
            {
                a = 1.0 - c;
            }
            else
            {
                a = c;
            }
            return a;
        }

        public static int Poisson10000(double lambda, int nCars)
        {
            int a = 0;
            double b = 0;
            int c = 0;
            if (lambda < 0)
            {
                ErrorLogFrmUnit.AddError("Err", "Negative Expectations");
                a = 0;
                return a;
            }
            // Below 0.1 the chance is taken as lambda itself and nCars is ignored, so 0.05 gives
            // 500.
            if (lambda < 0.1)
            {

                a = (int)Math.Round(lambda * 10000, MidpointRounding.ToEven);
                return a;
            }
            if (lambda > 6 || nCars > 10)
            {
                a = Normal10000(lambda, nCars);
            }
            else
            {
                b = 1;
                c = 0;
                // Subtracts P(0) to P(nCars-1) from 1, leaving P(X >= nCars). Lambda 2 and nCars 1
                // give 1 - e^-2 ≈ 0.8647, so 8647. nCars of 0 or less skips the loop and gives
                // 10000.
                for (; c <= nCars - 1; c++)
                {
                    b = b - Math.Pow(lambda, c) * Math.Exp(-lambda) / Fact(c);
                }

                a = (int)Math.Round(b * 10000, MidpointRounding.ToEven);
            }
            return a;
        }
    }
}
