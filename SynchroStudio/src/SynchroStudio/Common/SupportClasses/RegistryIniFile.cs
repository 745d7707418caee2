/*
 * Implements IIniFile on a registry key: each section is a subkey and each key is a value name.
 * Reads open the subkey read-only and return the default when the subkey is absent or the stored
 * text does not parse. Writes create the subkey when it is missing.
 */
using SynchroStudioCore.Common.Interfaces;
using Microsoft.Win32;

namespace SynchroStudio.Common.SupportClasses
{
    public class RegistryIniFile : IIniFile
    {
        private readonly RegistryKey _registryKey;

        public RegistryIniFile(RegistryKey registryKey)
        {
            _registryKey = registryKey;
        }

        public bool ReadBool(string section, string key, bool defaultValue)
        {
            using(var subKey = _registryKey.OpenSubKey(section, writable: false))
            {
                if(subKey is null) return defaultValue;
                // A missing value yields the default itself. A stored value is parsed from its
                // string form, so bool.TryParse accepts "True" or "False" in any case, while text
                // such as "1" falls back to the default.
                if(bool.TryParse(subKey.GetValue(key, defaultValue).ToString(), out var result))
                {
                    return result;
                }
            }
            return defaultValue;
        }

        public int ReadInteger(string section, string key, int defaultValue)
        {
            using(var subKey = _registryKey.OpenSubKey(section, writable: false))
            {
                if(subKey is null) return defaultValue;
                // A DWORD or a numeric string parses. Anything else returns defaultValue.
                if(int.TryParse(subKey.GetValue(key, defaultValue).ToString(), out var result))
                {
                    return result;
                }
            }
            return defaultValue;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            using(var subKey = _registryKey.OpenSubKey(section, writable: false))
            {
                if(subKey is null) return defaultValue;
                return subKey.GetValue(key, defaultValue).ToString();
            }
        }

        public void WriteBool(string section, string key, bool value)
        {
            using(var subKey = _registryKey.CreateSubKey(section))
            {
                // SetValue stores a bool as the string "True" or "False", which ReadBool parses
                // back.
                subKey.SetValue(key, value);
            }
        }

        public void WriteInteger(string section, string key, int value)
        {
            using(var subKey = _registryKey.CreateSubKey(section))
            {
                // An int is stored as a DWORD value.
                subKey.SetValue(key, value);
            }
        }

        public void WriteString(string section, string key, string value)
        {
            using(var subKey = _registryKey.CreateSubKey(section))
            {
                subKey.SetValue(key, value);
            }
        }
    }
}
