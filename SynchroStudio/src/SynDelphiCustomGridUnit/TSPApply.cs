/*
 * Internal callback taking an index and an item and returning an int.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    delegate int TSPAApply(int TheIndex, Object TheItem);
}
