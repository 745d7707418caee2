/*
 * Builds, once in the static constructor, the factorials 0! to 19! and the standard normal
 * cumulative probability for z from 0 to 3.51 in steps of 0.01, so Fact and both tables are plain
 * lookups. Fact throws IndexOutOfRangeException for x outside 0 to 19.
 */
using System;

namespace SynchroStudio.SimTraffic.Models
{
    /// <summary>
    /// SimProbModel
    /// </summary>
    public class SimProbModel
    {
        public static double Fact(int x)
        {
            return factTable[x];
        }

        public static double[] phiTable { get; set; } = new double[352]; // normal distribution table
        public static double[] factTable { get; set; } = new double[20];	// factorial table

        public static int i { get; set; } = 0;						// loop variables
        public static int nX { get; set; } = 0;

        public static double dX { get; set; } = 0;
        public static double z { get; set; } = 0;
        public static double cur { get; set; } = 0;

        //
        // calculate factorial and normal tables
        //
        static SimProbModel()
        {
            factTable[0] = 1;			// calc factorial table for the first time
            factTable[1] = 1;
            for (i = 2; i <= 19; ++i)
            {
                factTable[i] = factTable[i - 1] * i;
            }

            for (nX = 0; nX <= 351; ++nX)			// calc normal dist table from -3.51 to 3.51
            {
                dX = (double)nX / 100;
                z = dX;
                i = 2;
                do
                {
                    cur = Math.Pow(dX, 2 * i - 1) / (Math.Pow(2, i - 1) * Fact(i - 1) * (2 * i - 1));
                    if ((i & 1) > 0)
                        z = z + cur;
                    else
                        z = z - cur;

                    ++i;
                }
                while (Math.Abs(cur) > 0.001 && i < 19);

                phiTable[nX] = 0.5 + 0.39894 * z;
            }
        }
    }
}
