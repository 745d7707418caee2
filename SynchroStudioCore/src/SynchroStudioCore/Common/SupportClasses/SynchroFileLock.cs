/*
 * Decides whether a file may be opened for writing, and can hold it open so other processes can
 * read it but not write it. GetMode only probes and closes its stream, while Lock keeps its stream
 * in hFileLock with Locked set until Unlock, or the next Lock or GetMode call, releases it.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class SynchroFileLock
    {
        public bool Locked { get; private set; }
        private FileStream hFileLock;

        public FileAccessMode GetMode(string fname)
        {
            if (this.Locked)
                this.Unlock();

            if (fname == string.Empty)
                return FileAccessMode.famWrite;

            if (!File.Exists(fname))
                return FileAccessMode.famWrite;

            try
            {
                // An exclusive read-write open succeeds only if no other handle holds the file; if
                // it fails, the caller gets read-only mode.
                hFileLock = new FileStream(fname, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException e)
            {
                var log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
                log.Error($"IOException: {fname} {e.Message}");
                return FileAccessMode.famRead;
            }
            catch (UnauthorizedAccessException)
            {
                return FileAccessMode.famRead;
            }

            this.hFileLock.Close();
            return FileAccessMode.famWrite;
        }

        public void Unlock()
        {
            if (!this.Locked)
                return;

            this.hFileLock.Close();
            this.Locked = false;
        }

        public void Lock(string fname)
        {
            if (this.Locked)
                this.Unlock();

            if (fname == string.Empty)
                return;

            try
            {
                // If opening fails with an IOException, the method returns with Locked still
                // false.
                this.hFileLock = new FileStream(fname, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                return;
            }

            this.Locked = true;
        }

    }
}
