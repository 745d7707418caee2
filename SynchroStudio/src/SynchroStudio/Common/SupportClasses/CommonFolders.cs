/*
 * Builds the application's folder paths beneath three Windows special folders: the user's
 * documents, the shared documents and local application data. Each root method appends
 * SYROLIO_FOLDER, and the Synchro methods add SYNCHRO_STUDIO_NAME on top. SampleFilesFolder,
 * BingCacheFolder and LogFolder then add one more segment, so every non-empty result ends in a
 * backslash. When a parent returns null or empty, a method returns String.Empty, except that the
 * app-data root throws instead. initialization creates the two Synchro folders on disk.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace SynchroStudio.Common.SupportClasses
{
    public class CommonFolders
    {
        /// <summary>
        /// Folder-name segments; none ends in a backslash, so each builder below always appends one
        /// after adding them.
        /// </summary>
        public static readonly string SYROLIO_FOLDER = "Syrolio";
        public static readonly string SYNCHRO_STUDIO_NAME = "Synchro Studio 12";
        public static readonly string SAMPLEFILES_FOLDER = "Sample Files";

        public static readonly string BING_CACHE_FOLDER = "BingCache";
        public static readonly string EXCEPTION_LOG_FOLDER = "Logs";
        public static readonly string EXCEPTION_LOG_FILENAME = "ErrorLog.txt";
        public static readonly int EXCEPTION_LOG_MAX_SIZE = 500000;
        public static readonly char EXCEPTION_LOG_DELIMITER = '\t';
        public static readonly string EXCEPTION_LOG_SERVICE = "/ExceptionLogging/DoLogException.asp?";

        public static String TWLocalDocumentsFolder()
        {
            // When the special folder is unavailable, the documents roots log and return the raw
            // value, so callers may get null or empty rather than an exception.
            string appFolder = FileOperationsUnit.DoGetSpecialFolder(System.Environment.SpecialFolder.Personal);
            if (String.IsNullOrEmpty(appFolder))
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
                log.Info("Missing the Local Documents Folder");
            }
            else
            {
                // Index Length - 1 is safe because the empty case was handled above. The check
                // avoids a doubled separator when the special folder already ends in one, e.g.
                // X\Docs becomes X\Docs\Syrolio\ .
                appFolder = (appFolder[appFolder.Length - 1] == '\\') ? appFolder : appFolder + @"\";
                appFolder = appFolder + SYROLIO_FOLDER;
                // This always appends, since SYROLIO_FOLDER has no trailing backslash; it keeps
                // the result ending in exactly one separator.
                appFolder = (appFolder[appFolder.Length - 1] == '\\') ? appFolder : appFolder + @"\";
            }
            return appFolder;
        }

        public static String TWCommonDocumentsFolder()
        {
            String appFolder = FileOperationsUnit.DoGetSpecialFolder(System.Environment.SpecialFolder.CommonDocuments);
            if (String.IsNullOrEmpty(appFolder))
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
                log.Info("Missing the Common Documents Folder");
            }
            else
            {
                appFolder = (appFolder[appFolder.Length - 1] == '\\') ? appFolder : appFolder + @"\";
                appFolder = appFolder + SYROLIO_FOLDER;
                appFolder = (appFolder[appFolder.Length - 1] == '\\') ? appFolder : appFolder + @"\";
            }

            return appFolder;
        }

        public static String SynchroCommonDocumentsFolder()
        {
            // Null or empty from the documents root gives String.Empty here, so dependent paths
            // stay empty instead of becoming a bare relative name such as Synchro Studio 12\ .
            String appFolder = CommonFolders.TWCommonDocumentsFolder();
            if (String.IsNullOrEmpty(appFolder))
            {
                return String.Empty;
            }
            else
            {
                // Concatenates the name, then adds a backslash only if the joined text does not
                // already end in one; e.g. X\Docs\Syrolio\ becomes X\Docs\Syrolio\Synchro Studio
                // 12\ .
                return (appFolder + SYNCHRO_STUDIO_NAME)[(appFolder + SYNCHRO_STUDIO_NAME).Length - 1] != '\\' ?
                    appFolder + SYNCHRO_STUDIO_NAME + '\\' : appFolder + SYNCHRO_STUDIO_NAME;
            }
        }

        public static String SynchroLocalDocumentsFolder()
        {
            String appFolder = CommonFolders.TWLocalDocumentsFolder();
            if (String.IsNullOrEmpty(appFolder))
            {
                return String.Empty;
            }
            else
            {
                return (appFolder + SYNCHRO_STUDIO_NAME)[(appFolder + SYNCHRO_STUDIO_NAME).Length - 1] != '\\' ?
                    appFolder + SYNCHRO_STUDIO_NAME + '\\' : appFolder + SYNCHRO_STUDIO_NAME;
            }
        }

        public static String TWLocalAppDataFolder()
        {
            String appFolder = FileOperationsUnit.DoGetSpecialFolder(System.Environment.SpecialFolder.LocalApplicationData);
            // Unlike the documents roots, a missing app-data folder is an error. The exception
            // propagates through SynchroLocalAppDataFolder, BingCacheFolder, LogFolder and
            // initialization instead of producing an empty result.
            if (String.IsNullOrEmpty(appFolder))
            {
                throw new Exception("Unable to find local application folder!");
            }

            appFolder = (appFolder[appFolder.Length - 1] == '\\') ? appFolder : appFolder + @"\";
            appFolder = appFolder + SYROLIO_FOLDER;
            appFolder = (appFolder[appFolder.Length - 1] == '\\') ? appFolder : appFolder + @"\";

            return appFolder;
        }

        public static String SynchroLocalAppDataFolder()
        {
            String appFolder = CommonFolders.TWLocalAppDataFolder();
            if (String.IsNullOrEmpty(appFolder))
            {
                return String.Empty;
            }
            else
            {
                return (appFolder + SYNCHRO_STUDIO_NAME)[(appFolder + SYNCHRO_STUDIO_NAME).Length - 1] != '\\' ?
                    appFolder + SYNCHRO_STUDIO_NAME + '\\' : appFolder + SYNCHRO_STUDIO_NAME;
            }
        }
        
        public static String SampleFilesFolder()
        {
            // Sample files sit under the shared documents tree rather than the per-user one, so
            // one copy serves every user of the machine.
            String appFolder = SynchroCommonDocumentsFolder();
            if (String.IsNullOrEmpty(appFolder))
            {
                return String.Empty;
            }
            else
            {
                return (appFolder + SAMPLEFILES_FOLDER)[(appFolder + SAMPLEFILES_FOLDER).Length - 1] != '\\' ?
                    appFolder + SAMPLEFILES_FOLDER + '\\' : appFolder + SAMPLEFILES_FOLDER;
            }
        }

        public static String BingCacheFolder()
        {
            // The cache and the logs (LogFolder) both sit under local app data, e.g.
            // ...\Syrolio\Synchro Studio 12\BingCache\ .
            String appFolder = CommonFolders.SynchroLocalAppDataFolder();
            if (String.IsNullOrEmpty(appFolder))
            {
                return String.Empty;
            }
            else
            {
                return (appFolder + BING_CACHE_FOLDER)[(appFolder + BING_CACHE_FOLDER).Length - 1] != '\\' ?
                    appFolder + BING_CACHE_FOLDER + '\\' : appFolder + BING_CACHE_FOLDER;
            }
        }

        public static String DefaultFilePath()
        {
            // Same as SynchroLocalDocumentsFolder, including String.Empty when the documents
            // folder is missing.
            String appFolder = CommonFolders.SynchroLocalDocumentsFolder();
            return appFolder;
        }

        public static String LogFolder()
        {
            String appFolder = CommonFolders.SynchroLocalAppDataFolder();
            if (String.IsNullOrEmpty(appFolder))
            {
                return String.Empty;
            }
            else
            {
                return (appFolder + EXCEPTION_LOG_FOLDER)[(appFolder + EXCEPTION_LOG_FOLDER).Length - 1] != '\\' ?
                    appFolder + EXCEPTION_LOG_FOLDER + '\\' : appFolder + EXCEPTION_LOG_FOLDER;
            }
        }

        public static void initialization()
        {

            // CreateDirectory also creates missing parents and does nothing if the folder exists.
            // An empty documents path makes it throw ArgumentException before the app-data folder
            // is created.
            Directory.CreateDirectory(CommonFolders.SynchroLocalDocumentsFolder());
            Directory.CreateDirectory(CommonFolders.SynchroLocalAppDataFolder());
        }
    }
}
