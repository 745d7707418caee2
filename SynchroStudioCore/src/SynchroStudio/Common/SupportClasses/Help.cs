namespace SynchroStudio.Common.SupportClasses
{
    // The help topic of the dialog being shown: the message dialogs set the help context and file that their
    // Help button opens.
    public static class Help
    {
        /// <summary>
        /// Static, so there is one topic for the whole program: the last dialog that sets it wins.
        /// </summary>
        public static int Context { get; set; }
        public static string File { get; set; } = string.Empty;
    }
}
