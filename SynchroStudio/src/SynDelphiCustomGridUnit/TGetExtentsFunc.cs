/*
 * Returns an integer extent for an Index; TGridAxisDrawInfo stores one as GetExtent.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public delegate int TGetExtentsFunc(int Index);
}
