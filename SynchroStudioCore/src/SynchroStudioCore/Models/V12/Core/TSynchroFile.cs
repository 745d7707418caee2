/*
 * Reads and writes V12 project files, which are a length-prefixed version tag followed by a run of
 * blocks. A reader calls OpenRead, then ReadHeader once, then GetNextBlock until EOF is true. A
 * writer calls OpenWrite, then WriteHeader, then WriteBlock for each block. The open stream and
 * its one reader or writer are shared state: each Open call first closes whatever was open, and
 * Dispose closes it for good. Reading refuses a bad tag, an oversized block or an encrypted block,
 * and inflates zlib blocks; writing stores every block raw.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The V12 project file (.syn, .sav, .sa2, .tf): the version tag as the legacy files write their strings
    // (a 16-bit length, then the ASCII text, so that DBufferedFile.ReadString reads it), then the blocks, each
    // a TSerializedBlockInfo record followed by its data (zlib-compressed when the record says so).
    public class TSynchroFile : IDisposable
    {
        // "%%Synchro12.0%%": the tags that GrapHelpUnitUnit's SIM_FILE_VERSION_*_TAG hold and the writers write.
        private static readonly Regex VersionTag = new Regex(@"^%%Synchro\d+\.\d+%%$");
        /// <summary>
        /// This is the message of every InvalidDataException that ReadHeader throws, so a short
        /// file, a bad length and a wrong tag all look the same to the caller.
        /// </summary>
        private const string UnrecognizedFormat = "Unrecognized file format.";

        /// <summary>
        /// Set by OpenRead or OpenWrite. Because each of them calls Close first, only one of
        /// FReader and FWriter wraps this stream at any time.
        /// </summary>
        private FileStream FStream;
        private BinaryReader FReader;
        private BinaryWriter FWriter;
        private bool FDisposed;

        public string Version { get; private set; } = string.Empty;

        public bool OpenRead(string aFileName)
        {
            Close();
            // Unlike OpenWrite, a failure to open here (a missing file, no access) is thrown, not
            // turned into false. FileShare.Read lets other readers open the file meanwhile.
            FStream = new FileStream(aFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            FReader = new BinaryReader(FStream, Encoding.ASCII);
            return true;
        }

        public bool OpenWrite(string aFileName)
        {
            Close();
            try
            {
                // FileMode.Create truncates an existing file. On an IO or access failure FStream
                // stays null (Close cleared it), and the method returns false.
                FStream = new FileStream(aFileName, FileMode.Create, FileAccess.Write);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
            FWriter = new BinaryWriter(FStream, Encoding.ASCII);
            return true;
        }

        // Reads the version tag; a file that does not start with one is refused.
        public string ReadHeader()
        {
            // The length prefix is a little-endian Int16, so fewer than two bytes left means there
            // is no tag at all.
            if (FStream.Length - FStream.Position < 2)
            {
                throw new InvalidDataException(UnrecognizedFormat);
            }
            int len = FReader.ReadInt16();
            // Example: for "%%Synchro12.0%%" the prefix is 15, so at least 15 bytes must follow.
            // Zero, a negative value (high bit set) or a length past the end is refused before any
            // bytes are read.
            if (len <= 0 || len > FStream.Length - FStream.Position)
            {
                throw new InvalidDataException(UnrecognizedFormat);
            }
            string tag = Encoding.ASCII.GetString(FReader.ReadBytes(len));
            // The pattern is anchored at both ends, so the whole tag must match; trailing bytes or
            // a different prefix fail.
            if (!VersionTag.IsMatch(tag))
            {
                throw new InvalidDataException(UnrecognizedFormat);
            }
            Version = tag;
            return tag;
        }

        public void WriteHeader(string aVersionTag)
        {
            byte[] tag = Encoding.ASCII.GetBytes(aVersionTag);
            // Writes the layout ReadHeader expects: a 16-bit length, then the ASCII bytes.
            // Encoding.ASCII turns any non-ASCII character into '?'.
            FWriter.Write((short)tag.Length);
            FWriter.Write(tag);
            Version = aVersionTag;
        }

        public bool EOF()
        {
            // Returns true when nothing is open, so a loop over GetNextBlock stops instead of
            // reading a null stream.
            return FStream == null || FStream.Position >= FStream.Length;
        }

        public TSerializedBlock GetNextBlock()
        {
            // The marshalled size of the record fixes how many bytes each block header takes;
            // MarshalHelper turns those bytes into the struct.
            int infoSize = Marshal.SizeOf<TSerializedBlockInfo>();
            byte[] infoBytes = FReader.ReadBytes(infoSize);
            if (infoBytes.Length < infoSize)
            {
                throw new EndOfStreamException("File ends inside a block header.");
            }
            var info = MarshalHelper.BytesToStruct<TSerializedBlockInfo>(infoBytes);
            // The size is checked against the bytes left before any data is read, so a corrupt
            // size cannot ask for more than the file holds. The check applies to the stored size,
            // which is the compressed size for zlib blocks.
            if (info.size < 0 || info.size > FStream.Length - FStream.Position)
            {
                throw new InvalidDataException($"Block '{info.name}' is larger than the file.");
            }
            byte[] data = FReader.ReadBytes(info.size);

            if (info.encryptionType != eEncryptionType.etNone)
            {
                throw new InvalidDataException($"Block '{info.name}' is encrypted.");
            }
            // The inflated bytes replace the stored ones, so the returned Data is the uncompressed
            // content.
            if (info.compressionType == eCompressionType.ctZlib)
            {
                using (var input = new MemoryStream(data))
                using (var zlib = new ZLibStream(input, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    zlib.CopyTo(output);
                    data = output.ToArray();
                }
            }

            return new TSerializedBlock(info.name)
            {
                DataType = info.dataType,
                Data = data
            };
        }

        public void WriteBlock(TSerializedBlock aBlock)
        {
            // Every block is written raw and unencrypted, with size equal to Data.Length.
            // GetNextBlock therefore reads it back without inflating. The 50 reserved shorts are
            // written as zeros.
            var info = new TSerializedBlockInfo
            {
                size = aBlock.Data.Length,
                name = aBlock.Name,
                encryptionType = eEncryptionType.etNone,
                compressionType = eCompressionType.ctNone,
                futureUse = new short[50],
                dataType = aBlock.DataType
            };
            FWriter.Write(MarshalHelper.StructToBytes(info));
            FWriter.Write(aBlock.Data);
        }

        private void Close()
        {
            FReader?.Dispose();
            FReader = null;
            // Pending writes are flushed before the writer and the stream are released. Nulling
            // the fields lets OpenRead or OpenWrite be called again.
            FWriter?.Flush();
            FWriter?.Dispose();
            FWriter = null;
            FStream?.Dispose();
            FStream = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            // FDisposed makes a second Dispose call do nothing. There is no finalizer, so the
            // disposing == false path only marks the object as disposed.
            if (!FDisposed)
            {
                if (disposing)
                {
                    Close();
                }
                FDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
