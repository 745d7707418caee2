// The event data of a SynchroGrid cell: the column's data object (a column view model) and the row definition.
using System;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.UI.Controls
{
    public class SynchroGridCellEventArgs : EventArgs
    {
        public object ColumnData { get; set; }

        /// <summary>
        /// The row that raised the event; button rows set it to themselves.
        /// </summary>
        public SynchroGridRow RowData { get; set; }
    }
}
