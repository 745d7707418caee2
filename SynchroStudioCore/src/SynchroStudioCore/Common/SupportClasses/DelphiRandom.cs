/*
 * Linear congruential generator: each draw advances the 32-bit seed as seed*134775813+1, wrapping
 * mod 2^32. Random(int) takes the high 32 bits of seed*ARange, e.g. seed 2^31 and range 10 give 5;
 * Random() scales by 2^-32 into [0,1).
 */
using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class DelphiRandom
    {
        private uint _randSeed;

        public uint RandSeed
        {
            get { return this._randSeed; }
            set { this._randSeed = value; }
        }

        public void Randomize()
        {
            var random = DateTime.Now.ToBinary();
            this._randSeed = (uint)(random >> 32) ^ (uint)random;
        }

        public int Random(int ARange)
        {
            return (int)((long)GetNewSeed() * ARange >> 32);
        }

        public double Random()
        {
            return GetNewSeed() * 2.32830643653870E-10;
        }

        private uint GetNewSeed()
        {
            RandSeed = RandSeed * 134775813 + 1;
            return RandSeed;
        }
    }
}
