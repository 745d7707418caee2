/*
 * TSerializeInfo uses Pack = 1, so its byte-based eObjType and two shorts occupy 1 + 2 + 2 = 5
 * bytes with no padding.
 */
using SynchroStudioCore.Models.V10;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10 {
    // d'Alloc("Block8")
    internal delegate void Create2Func(DBufferedFile bf, int size);

    //##ModelId=38CE08FC035F
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TSerializeInfo {
        public eObjType mObjectType;
        public short length;
        public short strLength;
    }
}
