/*
 * Turns file timestamps into integer fingerprints so callers can notice changes. FileCheckSum uses
 * one file's last write time, and MultiFileCheckSum adds up folded last access times of all files
 * matching a path pattern. Both return the fixed sentinels below when a file is missing or an
 * operation throws.
 */
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Helpers
{
    public static class CheckSumHelper
    {
        public static readonly int NoFileCheckSum = -1;
        public static readonly int ErrorCheckSum = 3;
        public static readonly int MultipleFilesCheckSum = 8;

        public static int FileCheckSum(string fn)
        {
            if (!System.IO.File.Exists(fn))
            {
                return NoFileCheckSum;
            }
            else
            {
                try
                {
                    string path = fn;
                    // Opening for read with ReadWrite sharing checks that the file can be read
                    // even while another process writes it; if the open fails, one of the catch
                    // blocks decides the result.
                    System.IO.FileStream stream = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    // In the default unchecked context this cast keeps only the low 32 bits of the
                    // 64-bit tick count.
                    int ft = (int)System.IO.File.GetLastWriteTime(path).Ticks;
                    stream.Close();
                    return ft;
                }
                catch (System.IO.FileNotFoundException)
                {
                    return NoFileCheckSum;
                }
                catch (System.Exception)
                {
                    return ErrorCheckSum;
                }
            }
        }

        public static int MultiFileCheckSum(string path)
        {
            int ret = MultipleFilesCheckSum;
            try
            {
                (var dirOnly, var fileNameOnly) = FileOperationsUnit.SplitPath(path);
                foreach (var file in System.IO.Directory.EnumerateFiles(dirOnly, fileNameOnly))
                {
                    var fileInfo = new System.IO.FileInfo(file);
                    long lastAccessTime = fileInfo.LastAccessTime.ToFileTime();
                    // Adds the high and low 32-bit halves of the FILETIME value before narrowing,
                    // so both halves affect the sum; with no matching files the method returns 8.
                    int lastAccessLower = (int)((lastAccessTime >> 32) + (lastAccessTime & 0xFFFFFFFFL));
                    ret += lastAccessLower;
                }
            }
            catch (System.Exception)
            {
                ret = ErrorCheckSum;
            }

            return ret;
        }
    }
}
