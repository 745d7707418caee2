/*
 * Edits a copy of an INI file kept in the temp directory under a new GUID name. The original
 * changes only when UpdateFile runs, either directly or from Dispose when AutoSave is set.
 */
using System;
using System.IO;

namespace SynchroStudioCore.Common.SupportClasses
{
	public class MemIniFile : IniFile
	{
        private string _oldPath;

        private string _newPath;

        public bool AutoSave { get; set; }

        public MemIniFile(string INIPath)
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            _oldPath = INIPath;
            _newPath = Path;
            if (File.Exists(_oldPath))
            {
                File.Copy(_oldPath, _newPath, true);
            }
            else
            {
                // With no original file, an empty working copy is created so the file exists
                // before ParseIni runs.
                File.Create(_newPath).Close();
            }
            ParseIni();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (AutoSave)
                    {
                        UpdateFile();
                    }
                    File.Delete(_newPath);
                }
                disposed = true;
            }
        }

        public void UpdateFile()
        {
            SaveIni();
            // If the working copy is empty after saving, the original is deleted instead of having
            // zero bytes copied over it.
            if (new FileInfo(_newPath).Length == 0)
            {
                if (File.Exists(_oldPath))
                {
                    File.Delete(_oldPath);
                }
            }
            else
            {
                File.Copy(_newPath, _oldPath, true);
            }
        }
    }
}
