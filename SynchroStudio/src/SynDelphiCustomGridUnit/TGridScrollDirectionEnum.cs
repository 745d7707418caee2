/*
 * Four scroll directions with sequential values 0 to 3; sdLeft is 0.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    [Flags]
    public enum TGridScrollDirectionEnum
    {
        sdLeft, sdRight, sdUp, sdDown
    }
}
