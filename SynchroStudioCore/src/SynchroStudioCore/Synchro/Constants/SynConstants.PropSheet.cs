// The property sheets' column widths (96-dpi pixels): the label column (column 0) and a data column; the side panel
// of a property window is 20 + ZeroColWidth + three data columns wide (SynChildFormModel.SideWidth).
namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        /// <summary>
        /// For example, the side panel is 20 + 170 + 3 × 64 = 382 pixels at 96 dpi.
        /// </summary>
        public const int ZeroColWidth = 170;
        public const int DEFAULT_COL_PIX_WIDTH = 64;
    }
}
