using System.IO;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// The optimization database's file dialogs and names (used by the cycle length, append and MOE summary dialogs): a
    /// name is the prefix and the rest of the file's name, in the file's folder or the project's.
    /// </summary>
    public static class SynOptDialogs
    {
        public static string GetMOEFile(string current) => Browse(current, "Select MOE file");

        public static string GetTimingFile(string current) => Browse(current, "Select timing file");

        /// <summary>
        /// Splits a name into a folder and a file name. The folder ends in a separator, or is
        /// empty. The file name always starts with the prefix, matched case-insensitively. Example:
        /// "C:\Runs\cyc.csv" with prefix "opt_" gives "C:\Runs\" and "opt_cyc.csv". A name with no
        /// folder takes the current project's folder.
        /// </summary>
        public static void GetFilename(string name, string prefix, ref string dir, ref string fname)
        {
            dir = Path.GetDirectoryName(name ?? string.Empty);
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetDirectoryName(SynchroDesktopSession.ProjectModel?.CurrentProject?.FileName ?? string.Empty);
            }
            dir = string.IsNullOrEmpty(dir) ? string.Empty : dir + Path.DirectorySeparatorChar;
            string file = Path.GetFileName(name ?? string.Empty);
            // A name with no file part becomes the prefix plus ".csv".
            if (file == string.Empty)
            {
                file = ".csv";
            }
            fname = file.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase) ? file : prefix + file;
        }

        /// <summary>
        /// Cancelling returns the current name unchanged. OverwritePrompt is off, so choosing an
        /// existing file raises no prompt here.
        /// </summary>
        private static string Browse(string current, string title)
        {
            var dlg = new SaveFileDialog
            {
                Title = title,
                FileName = Path.GetFileName(current ?? string.Empty),
                InitialDirectory = Path.GetDirectoryName(current ?? string.Empty) ?? string.Empty,
                Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                DefaultExt = ".csv",
                OverwritePrompt = false
            };
            return dlg.ShowDialog() == true ? dlg.FileName : current;
        }
    }
}
