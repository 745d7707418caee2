/*
 * Supplies the network ID and ini file version of the shared defaults.syn project, read lazily and
 * kept in two fields, and also loads or recognizes that project for callers. Both property getters
 * call CacheDefaultNetworkAndIniFile, which loads the file into a temporary CoreProject only while
 * either field still holds its unset value, Guid.Empty or 0. DefaultsProjectChanged puts both
 * fields back to those values so the next read loads the file again. Load errors that carry a
 * message are shown to the user in a message box.
 */
using System;
using System.IO;
using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Models
{
    class DefaultsProjectProvider : IDefaultsProjectProvider
    {
        /// <summary>
        /// Guid.Empty and 0 mean not yet cached; a failed load leaves them unchanged, so each later
        /// property read tries the load again.
        /// </summary>
        Guid _DefaultNetworkID = Guid.Empty;
        int _DefaultIniFileVersion = 0;

        public Guid DefaultNetworkID
        {
            get
            {
                CacheDefaultNetworkAndIniFile();
                return _DefaultNetworkID;
            }

            private set
            {
                _DefaultNetworkID = value;
            }
        }

        public int DefaultIniFileVersion
        {
            get
            {
                CacheDefaultNetworkAndIniFile();
                return _DefaultIniFileVersion;
            }

            private set
            {
                _DefaultIniFileVersion = value;
            }
        }

        public void DefaultsProjectChanged()
        {
            // Resetting both fields is enough to force a fresh load on the next property read.
            DefaultNetworkID = Guid.Empty;
            DefaultIniFileVersion = 0;
        }

        public bool IsProjectDefaultsProject(CoreProject project)
        {
            // Plain string equality: the joined folder path and file name must match the project's
            // FileName character for character, including case.
            return (project.FileName == CommonFolders.SynchroCommonDocumentsFolder() + @"defaults.syn");
        }

        public Result<int> LoadDefaultsProject(CoreProject project, string user = "")
        {
            Result<int> loadResult = project.LoadFile(CommonFolders.SynchroCommonDocumentsFolder() + @"defaults.syn");
            // The message box appears only when the result carries a message; the result is
            // returned either way, so the caller can still check Success.
            if (!loadResult.Success && loadResult.Error != null)
            {
                MessageBox.Show(loadResult.Error, "File Load Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return loadResult;
        }

        void CacheDefaultNetworkAndIniFile()
        {
            // Because of the OR, a defaults file whose iniFileVersion is 0 is reloaded on every
            // read of either property.
            if (_DefaultNetworkID == Guid.Empty || _DefaultIniFileVersion == 0)
            {
                // Any exception from creating, loading or freeing the temporary project is
                // swallowed, so the getters still return whatever the fields hold.
                try
                {
                    CoreProject xTmpDefaultsProject = new CoreProject(SynchroDesktopSession.ProjectModel, false);

                    try
                    {
                        Result<int> xLoadResult = xTmpDefaultsProject.LoadFile(CommonFolders.SynchroCommonDocumentsFolder() + @"defaults.syn");
                        if (xLoadResult.Success)
                        {
                            _DefaultNetworkID = xTmpDefaultsProject.ActiveNetwork.NetworkID;
                            _DefaultIniFileVersion = xTmpDefaultsProject.iniFileVersion;
                        }
                        else if (xLoadResult.Error != null)
                        {
                            MessageBox.Show(xLoadResult.Error, "File Load Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    finally
                    {
                        // Frees the temporary project whether or not the load succeeded.
                        DelphiFunctions.FreeAndNil(ref xTmpDefaultsProject);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
