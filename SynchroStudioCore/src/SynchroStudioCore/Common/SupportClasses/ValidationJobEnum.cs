namespace SynchroStudioCore.Common.SupportClasses
{
    // The save jobs whose file type SynMainFrm.ShowSaveValidationMessages checks (used by AutoSave, which passes
    // it as the file type): an autosave writes the current format (type 1).
    public static class ValidationJobEnum
    {
        /// <summary>
        /// Must stay 1, the current format's file type that autosave writes.
        /// </summary>
        public const int AutoSave = 1;
    }
}
