/*
 * Three cell draw states with values 0, 1 and 2; gdSelected is 0.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    [Flags]
    public enum TGridDrawStateEnum
    {
        gdSelected,
        gdFocused,
        gdFixed //Fixed
    }
}
