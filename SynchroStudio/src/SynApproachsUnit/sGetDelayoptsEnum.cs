/*
 * Six delay option members with sequential values 0 to 5; gdDoStops is 0.
 */
using System;

namespace SynApproachsUnit
{
    [Flags]
    public enum sGetDelayoptsEnum
    {
        gdDoStops,
        gdUseMax,
        gdDisconnect,
        gdNotCalced,
        gdUseAvgGreen,
        gdAddOver
    };
}
