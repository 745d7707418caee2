/*
 * Static helpers over System.IO that count, list and read files and split paths; they share no
 * state, and each method stands on its own. GetFilesInFolder does not throw for a folder that is
 * missing: it logs an Info entry through log4net and returns an empty TStringList.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class FileOperationsUnit
    {
		/// <summary>
		/// Get special folders (like App data etc.)
		/// </summary>
		public static string DoGetSpecialFolder(Environment.SpecialFolder aCSIDL)
		{
			var retVal = Environment.GetFolderPath(aCSIDL);
			return retVal;
		}

		/// <summary>
		/// Count the number of files that are currently in a folder.
		/// </summary>
		public static int CountFilesInFolder(string path)
        {
            // The "*.*" pattern counts only files directly in the folder, not subfolders.
            // Directory.GetFiles throws when the folder does not exist.
            return Directory.GetFiles(path, "*.*").Length;
        }



        public static TStringList GetFilesInFolder(string aPath, string aFilter)
        {
            TStringList retVal = new TStringList();
            // Sorted is set before any entry is added.
            retVal.Sorted = true;
            // A null, empty or missing folder returns the empty list and logs an Info entry
            // instead of throwing.
            if (string.IsNullOrEmpty(aPath) || !Directory.Exists(aPath))
            {
                ILog lLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
                lLog.Info("Missing the folder: " + aPath);
            }
            else
            {
                // Adds a trailing separator when one is missing, so "C:\data" becomes "C:\data\"
                // before enumeration.
                if (aPath[aPath.Length - 1] != Path.DirectorySeparatorChar)
                {
                    aPath = aPath + Path.DirectorySeparatorChar;
                }

                // Each entry is a path built from aPath, not a bare file name, and only files
                // directly in the folder are matched.
                foreach (string foundFile in Directory.EnumerateFiles(aPath, aFilter))
                {
                    retVal.Add(foundFile);
                }
            }
            return retVal;
        }


        public static string LoadStringFromFile(string filename, Encoding? encoding = null)
        {
			string text = string.Empty;
			// With no encoding given, StreamReader detects the encoding from a byte order mark and
			// otherwise reads UTF-8.
			if (encoding == null)
            {
				using (var sr = new StreamReader(filename))
				{
					text = sr.ReadToEnd();
				}
			}
			else
            {
				using (var sr = new StreamReader(filename, encoding))
				{
					text = sr.ReadToEnd();
				}
			}
			return text;
		}



		/// <summary>
		/// splits a path into path and filename
		/// </summary>
		public static (string filepath, string filename) SplitPath(string path)
		{
			// Splits after the last separator, so "C:\a\b.txt" gives ("C:\a\", "b.txt"). With no
			// separator, LastIndexOf returns -1, the +1 makes 0, and the result is ("", path).
			return (path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1), path.Substring(path.LastIndexOf(Path.DirectorySeparatorChar) + 1));
		}
	}
}
