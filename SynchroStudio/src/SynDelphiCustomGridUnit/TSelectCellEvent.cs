/*
 * Callback for the cell at Col and Row that can change CanSelect through ref.
 */
using System;

namespace SynDelphiCustomGridUnit
{
    public delegate void TSelectCellEvent(Object Sender, int Col, int Row, ref bool CanSelect);
}
