/*
 * Four check options with explicit values 0 to 3; chErrors is 0.
 */
using System;

namespace SynErrorCheckUnit
{
    [Flags]
    public enum sChkOptionsEnum
    {
        chErrors = 0,
        chVolumes = 1,
        chCaps = 2,
        chBlocking = 3
    };
}
