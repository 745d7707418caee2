/*
 * Declares the fixed header record for one serialized block, with byte-sized enums for its
 * encryption, compression and payload kind.
 */
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using AdditionalClasses.Legacy; // Needs to reference the x64 version in SyrolioInterfaces
using SynchroStudio.Models.V12.Core;


namespace SynchroStudio.Models.V12.Core
{
    public enum eEncryptionType : byte { etNone, etAES256 };

    public enum eCompressionType : byte { ctNone, ctZlib };

    public enum eBlockType : byte { btUnicodeString, btBytes };

    /// <summary>
    /// Pack = 1 leaves no padding; with the default ANSI character set the record is 4 + 51 + 1 + 1
    /// + 100 + 1 = 158 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSerializedBlockInfo
    {
        public int size;
        /// <summary>
        /// Marshaled into 51 characters, so at most 50 plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
        public string name;
        public eEncryptionType encryptionType;
        public eCompressionType compressionType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public short[] futureUse;
        public eBlockType dataType;
    }
}
