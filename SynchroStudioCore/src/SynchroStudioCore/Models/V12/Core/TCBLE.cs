/*
 * A block header with the same packed layout, field for field, as the V11 TSerializedBlockInfo,
 * yet a distinct type, so converting one to the other means copying fields.
 */
using SynchroStudioCore.Common.SupportClasses;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Models.V12.Core {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSerializedBlockInfo {
        public int size;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 51)]
        public string name;
        public eEncryptionType encryptionType;
        public eCompressionType compressionType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public short[] futureUse;
        public eBlockType dataType;

    }
}
