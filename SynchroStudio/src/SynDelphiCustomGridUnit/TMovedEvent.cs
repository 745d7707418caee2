/*
 * Callback reporting that an item moved from FromIndex to ToIndex.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public delegate void TMovedEvent(Object Sender, int FromIndex, int ToIndex);
}
