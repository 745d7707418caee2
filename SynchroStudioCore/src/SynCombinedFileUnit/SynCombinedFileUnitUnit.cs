using SynchroStudioCore.Common.SupportClasses;

namespace SynCombinedFileUnit
{
    // The data kept by intersection while a combined UTDF file is read (the unit's global of TCombinedFile.ReadFile
    // and the layout dialog).
    public static class SynCombinedFileUnitUnit
    {
        /// <summary>
        /// Indexed by node ID, so the array has MAX_NODE_ID + 1 slots and node MAX_NODE_ID itself
        /// fits.
        /// </summary>
        public static TTempDat[] gTempDat = new TTempDat[GrapHelpUnitUnit.MAX_NODE_ID + 1];
    }
}
