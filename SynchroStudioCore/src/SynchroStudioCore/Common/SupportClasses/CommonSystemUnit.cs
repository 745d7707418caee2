using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace SynchroStudioCore.Common.SupportClasses
{
    // System helpers of the studio: tick counts, the number of running copies of a program, and binary registry
    // values (the licence unit keeps its date in one).
    public static class CommonSystemUnit
    {
        /// <summary>Milliseconds since the system started, as the Win32 GetTickCount (wraps after 49.7 days).</summary>
        public static uint GetTickCount()
        {
            // Keeps the low 32 bits of TickCount64. Differences taken as uint stay correct across
            // one wrap.
            return unchecked((uint)Environment.TickCount64);
        }

        /// <summary>Milliseconds since the system started.</summary>
        public static ulong GetTickCount64()
        {
            return (ulong)Environment.TickCount64;
        }

        /// <summary>The number of running processes of the program named appName (without .exe).</summary>
        public static int ProcessCount(string appName)
        {
            // Only the count is needed, so each Process handle is released at once.
            Process[] processes = Process.GetProcessesByName(appName);
            foreach (Process process in processes)
                process.Dispose();
            return processes.Length;
        }

        /// <summary>Writes data as the binary value valueName of key subKey under the root key (HKEY_* handle value).</summary>
        public static bool WriteBytesToReg(ref byte[] data, ulong rootKey, string subKey, string valueName)
        {
            // RegistryView.Default follows the process's bitness. A 32-bit process on 64-bit
            // Windows therefore sees the redirected view. CreateSubKey creates any missing keys on
            // the path.
            using (RegistryKey root = RegistryKey.OpenBaseKey(HiveOf(rootKey), RegistryView.Default))
            using (RegistryKey key = root.CreateSubKey(subKey, true))
            {
                if (key == null)
                    return false;
                key.SetValue(valueName, data, RegistryValueKind.Binary);
                return true;
            }
        }

        /// <summary>Reads the binary value valueName of key subKey under the root key into data; false when there is none.</summary>
        public static bool ReadBytesFromReg(ref byte[] data, ulong rootKey, string subKey, string valueName)
        {
            using (RegistryKey root = RegistryKey.OpenBaseKey(HiveOf(rootKey), RegistryView.Default))
            using (RegistryKey key = root.OpenSubKey(subKey, false))
            {
                // A value of another kind, such as a string or DWORD, counts as missing. On false,
                // data is left as it was.
                if (key?.GetValue(valueName) is byte[] value)
                {
                    data = value;
                    return true;
                }
                return false;
            }
        }

        private static RegistryHive HiveOf(ulong rootKey)
        {
            // RegistryHive values equal the HKEY handle values. HKEY_CURRENT_USER, 0x80000001,
            // maps through uint and int to RegistryHive.CurrentUser, and a sign-extended 64-bit
            // handle truncates to the same value.
            return (RegistryHive)unchecked((int)(uint)rootKey);
        }
    }
}
