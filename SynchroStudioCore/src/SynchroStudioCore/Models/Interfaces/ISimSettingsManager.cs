/*
 * Declares a section-and-key settings store with typed reads and writes, where each read takes a
 * default value. It also declares a manager that hands out such stores for a TCProject, a V11
 * TCNetwork or the defaults, clears a project's settings and converts them between project models.
 * ISimSettings extends IDisposable, so a store returned by the manager can be used in a using
 * block.
 */
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.Interfaces {
    // Used where possible to manage access to simulation settings
    public interface ISimSettings : System.IDisposable {
        void WriteString(string section, string key, string value);
        void WriteInteger(string section, string key, int value);
        void WriteBool(string section, string key, bool value);
        string ReadString(string section, string key, string defaultValue);

        int ReadInteger(string section, string key, int defaultValue);

        double ReadFloat(string section, string key, double defaultValue);
        bool ReadBool(string section, string key, bool defaultValue);

        string[] ReadSection(string section);
        void EraseSection(string section);
        bool SectionExists(string section);
    }

    public interface ISimSettingsManager {
        ISimSettings GetSettingsForProject(TCProject project);
        ISimSettings GetSettingsForV11Network(TCNetwork network);
        ISimSettings GetSettingsForDefaults();
        void ClearSettings(TCProject project);
        void ConvertVersion(SynchroProjectModel synchroProjectModel, TCProject project, string targetProjectName, bool isMultipleNetworksInSource, bool isMultipleNetworksInTarget);
    }
}
