namespace SynchroStudioCore.Common.Interfaces
{
    // Settings read and written by section and key: the INI files (IniFile, MemIniFile, the project's .sim
    // settings) and the registry (RegistryIniFile).
    public interface IIniFile
    {
        /// <summary>
        /// defaultValue is what a reader returns when the section or key is absent. The same
        /// contract holds for every Read method.
        /// </summary>
        string ReadString(string section, string key, string defaultValue);
        int ReadInteger(string section, string key, int defaultValue);
        bool ReadBool(string section, string key, bool defaultValue);
        void WriteString(string section, string key, string value);
        void WriteInteger(string section, string key, int value);
        void WriteBool(string section, string key, bool value);
    }
}
