/*
 * Exposes an INI-backed in-memory settings file through ISimSettings, with AutoSave turned on.
 * IniSimSettingsManager works out which settings file belongs to a project, network or file name,
 * then opens, converts or deletes it. Every manager entry point except the defaults file resolves
 * its path through GetNetSimFilePath, so they all follow one naming rule.
 */
using System;
using System.IO;

using log4net;
using Synchro;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using System.Windows;
using System.CodeDom;
using SynchroStudioCore.Models.V11.Core;
using System.Net.Sockets;
using SynchroStudioCore.Models.Interfaces;

namespace SynchroStudio.Models
{
    public class IniSimSettings : MemIniFile, ISimSettings
    {
        /// <summary>
        /// The logger is keyed to App rather than this class, so its entries appear under App's
        /// logger name.
        /// </summary>
        readonly ILog log = LogManager.GetLogger(typeof(App));

        public IniSimSettings(string INIPath)
            : base(INIPath)
        {
            AutoSave = true;
        }

        public void CopyTo(ISimSettings other)
        {
            // Copying only works between INI files. Any other ISimSettings implementation is left
            // untouched, and an error is logged instead.
            if (other is IniFile otherFile)
            {
                base.CopyTo(otherFile);
            }
            else
            {
                log.Error(String.Format("{0}.{1}(): Not implemented for type {2}", nameof(IniSimSettings), nameof(CopyTo), other.GetType()));
            }
        }

        /// <summary>
        /// These explicit interface members forward to the inherited INI methods, which lets the
        /// base class satisfy ISimSettings.
        /// </summary>
        double ISimSettings.ReadFloat(string section, string key, double defaultValue) { return ReadFloat(section, key, defaultValue); }
        string[] ISimSettings.ReadSection(string section) { return ReadSection(section); }
        void ISimSettings.EraseSection(string section) { EraseSection(section); }
        bool ISimSettings.SectionExists(string section) { return SectionExists(section); }
    }

    class IniSimSettingsManager : ISimSettingsManager
    {
        public void ClearSettings(CoreProject project)
        {
            string filePath = GetNetSimFilePath(project.FileName);
            // The existence check makes clearing a project with no settings file a no-op.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public void ConvertVersion(SynchroProjectModel synchroProjectModel, CoreProject project, string targetProjectName, bool isMultipleNetworksInSource, bool isMultipleNetworksInTarget)
        {
            // The source path follows the .sy6/.sy7 mapping, but the target always takes the .SIM
            // extension of the target project name.
            SimFileHelper.ConvertMapSettingsIniFile(synchroProjectModel, GetNetSimFilePath(project.FileName), Path.ChangeExtension(targetProjectName, ".SIM"), isMultipleNetworksInSource, isMultipleNetworksInTarget);
        }

        public ISimSettings GetSettingsForDefaults()
        {
            // A single defaults file in the common documents folder, shared by all projects.
            return new IniSimSettings(CommonFolders.SynchroCommonDocumentsFolder() + "defaults.sim");
        }

        public ISimSettings GetSettingsForFileName(string fileName)
        {
            return new IniSimSettings(GetNetSimFilePath(fileName));
        }

        public ISimSettings GetSettingsForProject(CoreProject project)
        {
            return GetSettingsForFileName(project.FileName);
        }

        public ISimSettings GetSettingsForV11Network(TCNetwork network)
        {
            return GetSettingsForFileName(network.NetworkFileName);
        }

        private string GetNetSimFilePath(string fileName)
        {
            string result;

            // The extension check ignores case, so "net.SY7" becomes "net.st7", "net.sy6" becomes
            // "net.st6", and any other extension, such as "net.syn", becomes "net.sim".
            if (fileName != string.Empty)
            {
                if (System.IO.Path.GetExtension(fileName).ToLower() == ".sy6")
                {
                    result = System.IO.Path.ChangeExtension(fileName, ".st6");
                }
                else if (System.IO.Path.GetExtension(fileName).ToLower() == ".sy7")
                {
                    result = System.IO.Path.ChangeExtension(fileName, ".st7");
                }
                else
                {
                    result = System.IO.Path.ChangeExtension(fileName, ".sim");
                }
            }
            else
                result = CommonFolders.SynchroLocalAppDataFolder() + "nofile.sim";

            return result;
        }

    }


}
