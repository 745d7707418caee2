/*
 * Members take the values 0 to 3 by position; soEven is zero.
 */
using System;

namespace SynNetworkSUnit
{
    [Flags]
    public enum sSetAllOptsEnum
    {
        soEven,
        soOdd,
        soLeft,
        soRight
    }
}
