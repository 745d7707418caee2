using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.SupportClasses
{
    public static class SynchroGridRowHelper
    {
        /// <summary>
        ///  Gets the tooltip string based on row IsReadOnly status
        /// </summary>
        public static string GetRowToolTip(string rowToolTipString, SynchroGridRow row)
        {
            if (row.IsReadOnly)
            {
                return "Read-only: " + rowToolTipString;
            }
            else
            {
                return "Editable: " + rowToolTipString;
            }
        }
    }
}
