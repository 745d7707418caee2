/*
 * Callback passing the new edit Value, by value, for the cell at ACol and ARow.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public delegate void TSetEditEvent(Object Sender, int ACol, int ARow, string Value);
}
