/*
 * SIM_USE_THIS_NODE is 0 and SIM_USE_NEXT_NODE is 1, by position.
 */
using System;

namespace SynNetworkSUnit
{
    [Flags]
    public enum sHereOrThereEnum
    {
        SIM_USE_THIS_NODE,
        SIM_USE_NEXT_NODE
    }
}
