/*
 * Converts structs to and from raw bytes through unmanaged memory. Marshal.SizeOf gives each
 * struct's marshaled size, which fixes the byte count. Each value is written to or read from a
 * temporary HGlobal block, which is freed before the method returns.
 */
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    public static class MarshalHelper
    {
        public static byte[] StructToBytes<T>(T obj) where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));

            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, ptr, false);

            var bytes = new byte[size];
            Marshal.Copy(ptr, bytes, 0, size);

            Marshal.FreeHGlobal(ptr);
            return bytes;
        }

        /// <summary>
        /// Packs the elements back to back, element i at offset i * size; an empty array gives an
        /// empty byte array.
        /// </summary>
        public static byte[] StructArrayToBytes<T>(T[] objects) where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));

            var bytes = new byte[objects.Length * size];

            for (var i = 0; i < objects.Length; i++)
            {
                var ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(objects[i], ptr, false);

                Marshal.Copy(ptr, bytes, i * size, size);

                Marshal.FreeHGlobal(ptr);
            }

            return bytes;
        }

        /// <summary>
        /// Reads size bytes of rawData starting at offset pointer, so rawData must hold at least
        /// pointer plus the struct's marshaled size.
        /// </summary>
        public static T BytesToStruct<T>(byte[] rawData, int pointer = 0) where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));

            var ptr = Marshal.AllocHGlobal(size);

            Marshal.Copy(rawData, pointer, ptr, size);

            var obj = (T)Marshal.PtrToStructure(ptr, typeof(T));

            Marshal.FreeHGlobal(ptr);
            return obj;
        }
    }
}
