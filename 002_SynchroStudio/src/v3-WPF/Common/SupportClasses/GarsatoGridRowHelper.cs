using CalvoVio.Common.UI.Controls.GarsatoGridRows;

namespace CalvoVio.Common.SupportClasses
{
    public static class GarsatoGridRowHelper
    {
        /// <summary>
        ///  Gets the tooltip string based on row IsReadOnly status
        /// </summary>
        public static string GetRowToolTip(string rowToolTipString, GarsatoGridRow row)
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
