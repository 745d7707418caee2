/*
 * Declares Windows registry functions from advapi32.dll, with the access masks, value types,
 * option flags and predefined root keys they take. Key handles are passed as ulong. The HKEY_*
 * roots are IntPtr, so callers must convert them before the first open, create or connect call.
 * Each function returns a Win32 error code directly, which equals ERROR_SUCCESS on success. A
 * handle from RegOpenKeyEx, RegCreateKeyEx or RegConnectRegistry is then used for query, set,
 * enumerate or delete calls and closed with RegCloseKey.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace AdditionalClasses
{
    public static class Registrys
    {

        /// <summary>
        /// Options for RegCreateKeyEx; NonVolatile is 0, so it applies whenever no other bit is
        /// set.
        /// </summary>
        [Flags]
        public enum RegOption
        {
            NonVolatile = 0x0000,
            Volatile = 0x0001,
            CreateLink = 0x0002,
            BackupRestore = 0x0004,
            OpenLink = 0x0008
        }

        /// <summary>
        /// Written to lpdwDisposition by RegCreateKeyEx, telling whether the key was new or already
        /// existed.
        /// </summary>
        public enum RegResult
        {
            CreatedNewKey = 0x00000001,
            OpenedExistingKey = 0x00000002
        }

        /// <summary>
        /// Access mask bits for samDesired. Read 131097 is 0x20019, which is READ_CONTROL plus
        /// QueryValue, EnumerateSubKeys and Notify. Write 131078 is 0x20006, which is READ_CONTROL
        /// plus SetValue and CreateSubKey. AllAccess 983103 is 0xF003F, which is
        /// STANDARD_RIGHTS_REQUIRED plus all six low key bits.
        /// </summary>
        [Flags]
        public enum RegSAM
        {
            QueryValue = 0x00000001,
            SetValue = 0x00000002,
            CreateSubKey = 0x00000004,
            EnumerateSubKeys = 0x00000008,
            Notify = 0x00000010,
            CreateLink = 0x00000020,
            /// <summary>
            /// The two WOW64 bits choose the 32-bit or 64-bit registry view; WOW64_Res is both
            /// bits, 0x300.
            /// </summary>
            WOW64_32Key = 0x0000200,
            WOW64_64Key = 0x0000100,
            WOW64_Res = 0x0000300,
            Read = 131097,
            Write = 131078,
            Execute = 131097,
            AllAccess = 983103
        }

        /// <summary>
        /// Integer copies of the same masks; cast to uint for samDesired parameters.
        /// </summary>
        public const int KEY_READ = 131097;
        public const int KEY_WRITE = 131078;
        public const int KEY_QUERY_VALUE = 0x0001;
        public const int KEY_SET_VALUE = 0x0002;
        public const int KEY_WOW64_64KEY = 0x0100;
        public const int KEY_WOW64_32KEY = 0x0200;
        public const int KEY_ALL_ACCESS = 0xf003f;
        public const int KEY_ENUMERATE_SUB_KEYS = 0x0008;

        /// <summary>
        /// Type codes read into lpType or passed as dwType; they say how the data bytes are laid
        /// out, for example REG_DWORD as four bytes.
        /// </summary>
        public const int REG_NONE = 0;
        public const int REG_SZ = 1;
        public const int REG_EXPAND_SZ = 2;
        public const int REG_BINARY = 3;
        public const int REG_DWORD = 4;
        public const int REG_DWORD_BIG_ENDIAN = 5;
        public const int REG_LINK = 6;
        public const int REG_MULTI_SZ = 7;
        public const int REG_RESOURCE_LIST = 8;
        public const int REG_FULL_RESOURCE_DESCRIPTOR = 9;
        public const int REG_RESOURCE_REQUIREMENTS_LIST = 10;
        public const int REG_QWORD = 11;

        public const int REG_OPTION_NON_VOLATILE = 0;
        public const int REG_OPTION_VOLATILE = 1;
        public const int REG_OPTION_CREATE_LINK = 2;
        public const int REG_OPTION_BACKUP_RESTORE = 4;

        public const int DELETE = 0x10000;
        public const int READ_CONTROL = 0x20000;
        public const int WRITE_DAC = 0x40000;
        public const int WRITE_OWNER = 0x80000;
        public const int SYNCHRONIZE = 0x100000;
        public const int STANDARD_RIGHTS_REQUIRED = 0xF0000;

        public const int STANDARD_RIGHTS_READ = 0x20000;
        public const int STANDARD_RIGHTS_WRITE = 0x20000;
        public const int STANDARD_RIGHTS_EXECUTE = 0x20000;
        public const int STANDARD_RIGHTS_ALL = 0x1F0000;
        public const int SPECIFIC_RIGHTS_ALL = 0xFFFF;

        /// <summary>
        /// Registry calls return their error code rather than setting the last error, so compare
        /// the return value with this.
        /// </summary>
        public const int ERROR_SUCCESS = 0;

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegFlushKey(ulong hKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegCloseKey(ulong hKey);

        /// <summary>
        /// lpcbData is a byte count going in and coming out; a null lpData returns the needed size,
        /// so call once to size the buffer and again to read.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegQueryValueEx(ulong hKey, string lpValueName, IntPtr lpReserved, ref int lpType, byte[] lpData, ref int lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegOpenKeyEx(ulong hKey, string lpSubKey, int ulOptions, uint samDesired, out ulong phkResult);

        /// <summary>
        /// No CharSet is given, so strings marshal as ANSI; cbData is the byte length of lpData.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegSetValueEx(ulong hKey, string lpValueName, System.Int32 Reserved, System.Int32 dwType, System.Byte[] lpData, System.Int32 cbData);

        /// <summary>
        /// Opens the key if it already exists; lpdwDisposition holds a RegResult value saying which
        /// happened.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegCreateKeyEx(ulong hKey, string lpSubKey, int Reserved, string lpClass, RegOption dwOptions, uint samDesired, IntPtr lpSecurityAttributes, out ulong phkResult, out int lpdwDisposition);

        /// <summary>
        /// Call with dwIndex 0, 1, 2 and so on until a non-success code; lpcName holds the capacity
        /// in characters going in and the name length coming out, so reset it before each call.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegEnumKeyEx(ulong hKey, int dwIndex, StringBuilder lpName, ref int lpcName, IntPtr lpReserved, StringBuilder lpClass, IntPtr lpcClass, IntPtr lpftLastWriteTime);

        /// <summary>
        /// Fails if the key still has subkeys.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegDeleteKey(ulong hKey, string lpSubKey);

        /// <summary>
        /// Removes a named value, not a key, from the open key.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegDeleteValue(ulong hKey, string lpSubKey);

        /// <summary>
        /// Returns subkey and value counts plus the longest name and data lengths, which can size
        /// buffers before enumerating.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegQueryInfoKey(ulong hkey, StringBuilder lpClass, IntPtr lpcbClass, IntPtr lpReserved,
            out int lpcSubKeys, out int lpcbMaxSubKeyLen, IntPtr lpcbMaxClassLen, out int lpcValues, out int lpcbMaxValueNameLen,
            out int lpcbMaxValueLen, IntPtr lpcbSecurityDescriptor, out System.Runtime.InteropServices.ComTypes.FILETIME lpftLastWriteTime);

        /// <summary>
        /// Enumerates values the same way as RegEnumKeyEx; both name and data length parameters
        /// must be reset before each call.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegEnumValue(ulong hKey, int dwIndex, StringBuilder lpValueName, ref int lpcchValueName, IntPtr lpReserved, ref int lpType, byte[] lpData, ref int lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegLoadKey(ulong hKey, string lpSubKey, string lpFile);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegConnectRegistry(string lpmachineName, ulong hKey, ref ulong phKResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegReplaceKey(ulong hKey, string lpSubKey, string lpNewFile, string lpOldFile);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegRestoreKey(ulong hKey, string lpFile, int dwFlags);

        /// <summary>
        /// This declaration alone uses CharSet.Unicode, so its file path marshals as UTF-16.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern ulong RegSaveKey(ulong hKey, string lpFile, IntPtr? lpSecurityAttributes);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern ulong RegUnLoadKey(ulong hKey, string lpSubKey);

        /// <summary>
        /// The unchecked int casts make these negative; IntPtr(int) sign-extends, so on 64-bit
        /// HKEY_CLASSES_ROOT is 0xFFFFFFFF80000000. Converting it with (ulong)ToInt64() keeps that
        /// same value for the ulong handle parameters.
        /// </summary>
        public static readonly IntPtr HKEY_CLASSES_ROOT
            = new IntPtr(unchecked((int)0x80000000));
        public static readonly IntPtr HKEY_CURRENT_USER
            = new IntPtr(unchecked((int)0x80000001));
        public static readonly IntPtr HKEY_LOCAL_MACHINE
            = new IntPtr(unchecked((int)0x80000002));
        public static readonly IntPtr HKEY_USERS
            = new IntPtr(unchecked((int)0x80000003));
        public static readonly IntPtr HKEY_PERFORMANCE_DATA
            = new IntPtr(unchecked((int)0x80000004));
        public static readonly IntPtr HKEY_CURRENT_CONFIG
            = new IntPtr(unchecked((int)0x80000005));
        public static readonly IntPtr HKEY_DYN_DATA
            = new IntPtr(unchecked((int)0x80000006));
    }
}
