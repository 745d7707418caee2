using System;
using System.IO;
using SynchroStudioCore.Models;

namespace SynchroStudio.Common.SupportClasses
{
    public static class SynchroDesktopSession
    {
        private static SynchroProjectModel _synchroProjectModel;

        /// <summary>
        /// The model is created on first read, with a new session Guid, and initialised once. Every
        /// later read returns that same instance.
        /// </summary>
        public static SynchroProjectModel ProjectModel
        {
            get
            {
                if(_synchroProjectModel == null)
                {
                    _synchroProjectModel = new SynchroProjectModel(Guid.NewGuid());
                    _synchroProjectModel.InitSession();
                }
                return _synchroProjectModel;
            }
        }

        /// <summary>
        /// Reading this creates and initialises the model if it does not exist yet.
        /// </summary>
        public static Guid SessionId => ProjectModel.ProjectSessionId;

        /// <summary>
        /// Removes this process's working folder of the TIA data (%APPDATA%\Syrolio\Synchro Studio 12\TIAData\&lt;process id&gt;)
        /// as the program closes; the closing goes on as the caller had it (cancelClose is returned unchanged).
        /// </summary>
        public static bool DeleteAppDataDirectoryWithProcessID(bool cancelClose)
        {
            string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Syrolio", "Synchro Studio 12", "TIAData", Environment.ProcessId.ToString());
            // The delete is recursive, so everything inside goes with the folder. A file still
            // open in it makes Directory.Delete throw.
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
            return cancelClose;
        }
    }
}
