/*
 * Six congestion check members with sequential values 0 to 5; CongSuck is 0.
 */
using System;

namespace SynApproachsUnit
{
    [Flags]
    public enum sCheckCongEnum
    {
        CongSuck,
        CongBlock,
        CongStoreLeft,
        CongStoreRight,
        CongStoreByLeft,
        CongStoreByRight
    };
}
