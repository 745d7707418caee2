/*
 * Callback that can supply a cell's edit text by assigning Value through ref.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public delegate void TGetEditEvent(Object Sender, int ACol, int ARow, ref string Value);
}
