namespace SynchroStudioCore.Common.SupportClasses
{
    // The file types a project is saved as. ftNETx (1) and ftSTA_V2 (2) are the current and the Synchro 11
    // format, the numbers the save dialog passes; 3..6 are the legacy (Synchro 10 and older) formats and 7 the
    // combined text file. ftNET5, ftTSIT and ftTRAN are the other types SaveFile knows, numbered after those.
    public enum FileTypeNames
    {
        ftNETx = 1,
        ftSTA_V2 = 2,
        /// <summary>
        /// Numbering jumps to 8, which keeps 3 to 7 for the formats the header comment lists.
        /// </summary>
        ftNET5 = 8,
        ftTSIT = 9,
        ftTRAN = 10
    }
}
