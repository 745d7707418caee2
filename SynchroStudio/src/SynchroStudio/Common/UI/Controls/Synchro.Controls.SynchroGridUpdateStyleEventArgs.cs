/*
 * Event argument types for grid cell events, each adding settable fields that handlers fill in:
 * enabled and read-only state, a value with its validity, and a default value with a handled flag.
 */
using System.Windows;

namespace SynchroStudio.Common.UI.Controls
{
    public class SynchroGridUpdateStyleEventArgs : SynchroGridCellEventArgs
    {
        public bool IsEnabled { get; set; }

        public bool IsReadOnly { get; set; }
    }

    public class SynchroGridValueValidEventArgs : SynchroGridCellEventArgs
    {
        public object Value { get; set; }

        public bool IsValueValid { get; set; }
    }

    public class SynchroGridGetDefaultEventArgs : SynchroGridCellEventArgs
    {
        public object DefaultValue { get; set; }

        public bool Handled { get; set; }
    }
}
