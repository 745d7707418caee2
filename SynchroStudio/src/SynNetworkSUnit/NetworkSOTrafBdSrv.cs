/*
 * A flag enum in which NoMove is zero, meaning no bits are set.
 */
using System;

namespace SynNetworkSUnit
{
    [Flags]
    public enum eDatOptsEnum
    {
        NoMove = 0,
        LeaveInPlace = 1
    }
}
