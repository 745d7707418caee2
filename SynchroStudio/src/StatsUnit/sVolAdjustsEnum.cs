/*
 * Nine volume adjustment members with sequential values 0 to 8; TInterval holds a SetOf them.
 */
using System;

namespace StatsUnit
{
    [Flags]
    public enum sVolAdjustsEnum
    {
        vaPHF,
        vaGrowth,
        vaAntiPHF,
        vaPercentile,
        va5,
        va6,
        va7,
        va8,
        va9
    }
}
