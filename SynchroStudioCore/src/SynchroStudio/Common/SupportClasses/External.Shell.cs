using System;
using System.Runtime.InteropServices;
using System.Text;

// The Windows shell's special folder path (shell32 SHGetFolderPath; 0 = found) that
// SynUtilsUnitUnit.GetSpecialFolderPath asks for a CSIDL folder number.
namespace SynchroStudio.Common.SupportClasses
{
    public static partial class External
    {
        /// <summary>
        /// pszPath needs a capacity of at least MAX_PATH (260) characters, because the shell writes
        /// the path into it.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath);
    }
}
