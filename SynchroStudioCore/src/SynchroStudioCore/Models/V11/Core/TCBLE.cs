/*
 * TSerializedBlockInfo lays out a block header with no padding. It holds an int size, a name
 * marshaled into a fixed 51-character buffer (ANSI by default, so 50 characters plus a
 * terminator), two enum fields, 50 reserved shorts (100 bytes) and a block-type enum.
 */
using SynchroStudioCore.Common.SupportClasses;
using System.Runtime.InteropServices;
using SynchroStudioCore.Models.V11.Visitors;

namespace SynchroStudioCore.Models.V11.Core {
    // d'Alloc("Block8")
    internal delegate void Create2Func(DBufferedFile bf, int size);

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
