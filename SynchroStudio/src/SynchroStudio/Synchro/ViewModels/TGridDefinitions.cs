namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// The settings of one field of a grid (used by the ATMS import view and VerticalControl, which give a vertical
    /// grid's rows these settings): its label and whether it can be edited.
    /// </summary>
    public class TGridColumn
    {
        public string fLabel { get; set; } = string.Empty;
        public bool fIsReadOnly { get; set; }
    }

    /// <summary>The settings of one record of a grid (a column of a vertical grid): whether it is shown.</summary>
    public class TGridRow
    {
        /// <summary>
        /// Rows start shown; the grid filter hides only rows whose flag has been set to false.
        /// </summary>
        public bool fVisible { get; set; } = true;
    }
}
