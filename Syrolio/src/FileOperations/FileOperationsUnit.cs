/*
 * Wraps shell and file-system lookups as static helpers: resolving a special folder from a CSIDL
 * number, finding an open WPF window by its title, counting files in a folder, listing the full
 * paths that match a filter, and reading a whole text file. The folder helpers run a
 * find-first/find-next loop through the External wrappers and close the search handle only when
 * the first call returned a valid one. CountFilesInFolder and GetFilesInFolder differ in how they
 * handle paths: only GetFilesInFolder appends a missing trailing backslash.
 */
using Syrolio.Properties;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using AdditionalClasses;
using System.IO;

namespace FileOperations
{
//============================================================
public class FileOperationsUnit {

    /// <summary>
    /// Shell folder identifiers passed as aCSIDL to DoGetSpecialFolder; the numbering skips values
    /// such as 15 and 50 to 52, so the list cannot be walked as a contiguous range.
    /// </summary>
    public static readonly int CSIDL_DESKTOP = 0;
    public static readonly int CSIDL_INTERNET = 1;
    public static readonly int CSIDL_PROGRAMS = 2;
    public static readonly int CSIDL_CONTROLS = 3;
    public static readonly int CSIDL_PRINTERS = 4;
    public static readonly int CSIDL_PERSONAL = 5;
    public static readonly int CSIDL_FAVORITES = 6;
    public static readonly int CSIDL_STARTUP = 7;
    public static readonly int CSIDL_RECENT = 8;
    public static readonly int CSIDL_SENDTO = 9;
    public static readonly int CSIDL_BITBUCKET = 10;
    public static readonly int CSIDL_STARTMENU = 11;
    public static readonly int CSIDL_MYDOCUMENTS = 12;
    public static readonly int CSIDL_MYMUSIC = 13;
    public static readonly int CSIDL_MYVIDEO = 14;
    public static readonly int CSIDL_DESKTOPDIRECTORY = 16;
    public static readonly int CSIDL_DRIVES = 17;
    public static readonly int CSIDL_NETWORK = 18;
    public static readonly int CSIDL_NETHOOD = 19;
    public static readonly int CSIDL_FONTS = 20;
    public static readonly int CSIDL_TEMPLATES = 21;
    public static readonly int CSIDL_COMMON_STARTMENU = 22;
    public static readonly int CSIDL_COMMON_PROGRAMS = 23;
    public static readonly int CSIDL_COMMON_STARTUP = 24;
    public static readonly int CSIDL_COMMON_DESKTOPDIRECTORY = 25;
    public static readonly int CSIDL_APPDATA = 26;
    public static readonly int CSIDL_PRINTHOOD = 27;
    public static readonly int CSIDL_LOCAL_APPDATA = 28;
    public static readonly int CSIDL_ALTSTARTUP = 29;
    public static readonly int CSIDL_COMMON_ALTSTARTUP = 30;
    public static readonly int CSIDL_COMMON_FAVORITES = 31;
    public static readonly int CSIDL_INTERNET_CACHE = 32;
    public static readonly int CSIDL_COOKIES = 33;
    public static readonly int CSIDL_HISTORY = 34;
    public static readonly int CSIDL_COMMON_APPDATA = 35;
    public static readonly int CSIDL_WINDOWS = 36;
    public static readonly int CSIDL_SYSTEM = 37;
    public static readonly int CSIDL_PROGRAM_FILES = 38;
    public static readonly int CSIDL_MYPICTURES = 39;
    public static readonly int CSIDL_PROFILE = 40;
    public static readonly int CSIDL_SYSTEMX86 = 41;
    public static readonly int CSIDL_PROGRAM_FILESX86 = 42;
    public static readonly int CSIDL_PROGRAM_FILES_COMMON = 43;
    public static readonly int CSIDL_PROGRAM_FILES_COMMONX86 = 44;
    public static readonly int CSIDL_COMMON_TEMPLATES = 45;
    public static readonly int CSIDL_COMMON_DOCUMENTS = 46;
    public static readonly int CSIDL_COMMON_ADMINTOOLS = 47;
    public static readonly int CSIDL_ADMINTOOLS = 48;
    public static readonly int CSIDL_CONNECTIONS = 49;
    public static readonly int CSIDL_COMMON_MUSIC = 53;
    public static readonly int CSIDL_COMMON_PICTURES = 54;
    public static readonly int CSIDL_COMMON_VIDEO = 55;
    public static readonly int CSIDL_RESOURCES = 56;
    public static readonly int CSIDL_RESOURCES_LOCALIZED = 57;
    public static readonly int CSIDL_COMMON_OEM_LINKS = 58;
    public static readonly int CSIDL_CDBURN_AREA = 59;
    public static readonly int CSIDL_COMPUTERSNEARME = 61;
    public static readonly int CSIDL_PROFILES = 62;

    public static String DoGetSpecialFolder(int aCSIDL)
    {
        String b = "";
        // A capacity of 260 is MAX_PATH, the buffer size that the shell folder call expects to
        // fill.
        StringBuilder aPath = new StringBuilder(260);
        // A failed lookup returns an empty string rather than throwing, so callers must test for
        // an empty result.
        if (External.SHGetSpecialFolderPath(IntPtr.Zero, aPath, aCSIDL, false)) {
            b = aPath.ToString();
        } else {
            b = "";
        }
        return b;
    }

    /// <summary>
    /// Compares Title using ordinal, case-sensitive string equality and returns the first open
    /// window that matches, or null if none does; reading Application.Current.Windows requires the
    /// UI thread.
    /// </summary>
    public static Window DoFindWindowByTitle(String WindowTitle)
    {
        return Application.Current.Windows.Cast<Window>().FirstOrDefault(x => x.Title == WindowTitle);
    }

    /// <summary>
    /// The path is joined to "*.*" and to each file name without adding a separator, so it must
    /// already end in a backslash; for example, "C:\Data\" gives "C:\Data\*.*".
    /// </summary>
    public static int CountFilesInFolder(string path)
    {
        int b = 0;
        External.WIN32_FIND_DATA findFileData = new External.WIN32_FIND_DATA();
        IntPtr hFind = External.FindFirstFile(path + "*.*", out findFileData);
        if (hFind != External.INVALID_HANDLE_VALUE) {
            do { 
                // Directories, including the "." and ".." entries, fail File.Exists and are not
                // counted.
                if (File.Exists(path + findFileData.cFileName)) { b++; }
            } while (External.FindNextFile(hFind, out findFileData)); 
            External.FindClose(hFind);
        }
        return b;
    }

    public static TStringList GetFilesInFolder(string aPath, string aFilter)
    {
        TStringList b = null;
        External.WIN32_FIND_DATA findFileData = new External.WIN32_FIND_DATA();
        // aPath must be non-empty, because for an empty string the index is -1 and this line
        // throws before any search starts.
        if (aPath[aPath.Length - 1] != '\\') { aPath += @"\"; }
        b = new TStringList();
        b.Sorted = true;
        IntPtr hFind = External.FindFirstFile(aPath + aFilter, out findFileData);
        if (hFind != External.INVALID_HANDLE_VALUE) {
            // Every match is added as a full path without checking whether it is a file or a
            // directory; when nothing matches, the list is returned empty rather than null.
            do { b.Add(aPath + findFileData.cFileName); } while (External.FindNextFile(hFind, out findFileData)); External.FindClose(hFind);
        }
        return b;
    }

    /// <summary>
    /// With no encoding given, the reader uses its default UTF-8 decoding with byte-order-mark
    /// detection; a missing or unreadable file throws, because nothing here catches the exception.
    /// </summary>
    public static String LoadStringFromFile(String filename, Encoding encoding = null)
    {
        String b = "";
        if (encoding == null) {
            using (StreamReader sr = new StreamReader(filename)) {
                b = sr.ReadToEnd();
            }
        } else {
            using (StreamReader sr = new StreamReader(filename, encoding)) {
                b = sr.ReadToEnd();
            }
        }
        return b;
    }


}

}
