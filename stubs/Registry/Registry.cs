// STAND-IN: the Windows registry (HKEY_CURRENT_USER) for builds on other systems, where Microsoft.Win32.Registry
// throws PlatformNotSupportedException. Compiled only when the build does not run on Windows; the source's own
// types take the place of the framework's (warning CS0436 is off in the projects that include this file).
// Keys and values are kept in one JSON file: $SYNCHRO_REGISTRY_FILE, else <LocalApplicationData>/SynchroStudio/registry.json.
// Only the members the code calls: Registry.CurrentUser, RegistryKey.OpenSubKey/CreateSubKey/GetValue/SetValue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Microsoft.Win32
{
    internal static class Registry
    {
        public static readonly RegistryKey CurrentUser = new RegistryKey("HKEY_CURRENT_USER");
    }

    internal sealed class RegistryKey : IDisposable
    {
        private static readonly object padlock = new object();
        private readonly string path;

        internal RegistryKey(string keyPath)
        {
            path = keyPath;
        }

        private static string StoreFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("SYNCHRO_REGISTRY_FILE");
                if (string.IsNullOrEmpty(file))
                {
                    file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SynchroStudio", "registry.json");
                }
                return file;
            }
        }

        private static Dictionary<string, Dictionary<string, string>> Load()
        {
            string file = StoreFile;
            if (!File.Exists(file))
            {
                return new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            }
            Dictionary<string, Dictionary<string, string>> keys = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file));
            return new Dictionary<string, Dictionary<string, string>>(keys, StringComparer.OrdinalIgnoreCase);
        }

        private static void Save(Dictionary<string, Dictionary<string, string>> keys)
        {
            string file = StoreFile;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonSerializer.Serialize(keys, new JsonSerializerOptions() { WriteIndented = true }));
        }

        private string SubPath(string name)
        {
            return path + "\\" + name.Trim('\\');
        }

        /// <summary>The sub key, or null when it does not exist.</summary>
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            lock (padlock)
            {
                string subPath = SubPath(name);
                return Load().ContainsKey(subPath) ? new RegistryKey(subPath) : null;
            }
        }

        /// <summary>Opens the sub key, creating it (and the keys above it) when it does not exist.</summary>
        public RegistryKey CreateSubKey(string name)
        {
            lock (padlock)
            {
                Dictionary<string, Dictionary<string, string>> keys = Load();
                string subPath = path;
                foreach (string part in name.Split('\\', StringSplitOptions.RemoveEmptyEntries))
                {
                    subPath += "\\" + part;
                    if (!keys.ContainsKey(subPath))
                    {
                        keys.Add(subPath, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                    }
                }
                Save(keys);
                return new RegistryKey(subPath);
            }
        }

        /// <summary>The value as a string (values are kept as REG_SZ), or <paramref name="defaultValue"/> when absent.</summary>
        public object GetValue(string name, object defaultValue)
        {
            lock (padlock)
            {
                if (Load().TryGetValue(path, out Dictionary<string, string> values) && values.TryGetValue(name ?? "", out string value))
                {
                    return value;
                }
                return defaultValue;
            }
        }

        public void SetValue(string name, object value)
        {
            lock (padlock)
            {
                Dictionary<string, Dictionary<string, string>> keys = Load();
                if (!keys.TryGetValue(path, out Dictionary<string, string> values))
                {
                    values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    keys.Add(path, values);
                }
                values[name ?? ""] = Convert.ToString(value, CultureInfo.InvariantCulture);
                Save(keys);
            }
        }

        public void Dispose()
        {
        }
    }
}
