using System.IO;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    // Extensions the history and scene files call on their streams and file names: a record written or read as
    // its marshalled bytes, and Delphi's ChangeFileExt on a string.
    public static class StreamMarshalExtensions
    {
        /// <summary>
        /// Writes the record's marshalled bytes at the stream's current position.
        /// </summary>
        public static void WriteMarshalableObject<T>(this Stream stream, T obj) where T : struct
        {
            byte[] bytes = MarshalHelper.StructToBytes(obj);
            stream.Write(bytes, 0, bytes.Length);
        }

        public static T ReadMarshalableObject<T>(this Stream stream) where T : struct
        {
            // The buffer is sized by T's unmanaged layout, so one call consumes exactly one
            // record.
            byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
            int read = 0;
            // Read may return fewer bytes than asked, so this loops until the record is full. A
            // return of 0 means the stream ended mid-record, and that throws rather than decoding
            // a part-filled buffer.
            while (read < bytes.Length)
            {
                int n = stream.Read(bytes, read, bytes.Length - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return MarshalHelper.BytesToStruct<T>(bytes);
        }

        public static string ChangeFileExt(this string fileName, string extension)
        {
            return DelphiFunctions.ChangeFileExt(fileName, extension);
        }
    }
}
