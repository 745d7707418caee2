/*
 * Holds a lookup table of the seventeen powers of two, from 1 to 65536.
 */
namespace SynOptListUnit
{
    using System.Diagnostics.CodeAnalysis;

    public class SynOptListUnitUnit
    {
        public static readonly int[] POWER_OF_2_IN_ = new int[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536 };
    }
}
