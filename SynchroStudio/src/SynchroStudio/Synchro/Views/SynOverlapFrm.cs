/*
 * Declares two fixed integer counts, 16 and 32, as static fields.
 */
namespace SynchroStudio.Synchro.Views
{

    public class SynOverlapFrmUnit
    {
        public static readonly int OVERLAP_COLUMN_NUMBER = 16;
        public static readonly int VC_ROWS_NUMBER = 32;
    }
}
