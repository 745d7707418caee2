using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    // Reading a fixed-layout record (a PointInfo, ...) from a scene file (used by the scene items' ReadBinary,
    // which reads their points as the records they were written as).
    public static class DBufferedFileStructs
    {
        /// <summary>
        /// Fills a blittable struct from the next Marshal.SizeOf&lt;T&gt;() bytes of the file, read
        /// exactly as laid out in memory.
        /// </summary>
        public static void ReadStruct<T>(this DBufferedFile pFile, out T value) where T : struct
        {
            byte[] buffer = new byte[Marshal.SizeOf<T>()];
            byte[] read = buffer;
            // Read may hand back a different array through the ref, so only the bytes it reports
            // are copied into the pinned buffer.
            int n = pFile.Read(ref read, buffer.Length);
            Array.Copy(read, buffer, Math.Min(n, buffer.Length));
            // Pinned so the address stays fixed while the marshaller reads; freed in finally even
            // if conversion throws.
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                value = Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
