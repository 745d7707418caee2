/*
 * Tests TSynchroFile, whose files hold a length-prefixed version tag followed by blocks, each a
 * TSerializedBlockInfo record and its data. One test writes a "project" block of a network's
 * mapped fields and reads it into a second network. The others check the header's bytes, its
 * refusal, and the inflating of a zlib block written by hand.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Files
{
    public class SynchroFileTests : IDisposable
    {
        private const string V12Tag = "%%Synchro12.0%%";
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "synfile-" + Guid.NewGuid().ToString("N"));

        public SynchroFileTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // The project block of a V12 file carries the network's mapped fields as JSON (as TJSONConverter writes
        // them); written and read back through TSynchroFile, they fill a fresh network with the same data.
        [Fact]
        public void ProjectBlockRoundTripsANetworkThroughTheFile()
        {
            var net = new CoreNetwork(null);
            net.mIsMetric = true;
            net.mVehLength = 7;
            net.mNetworkCurZone = "Downtown";
            string fname = Path.Combine(FDir, "net.syn");

            var file = new TSynchroFile();
            Assert.True(file.OpenWrite(fname));
            file.WriteHeader(V12Tag);
            var block = new TSerializedBlock("project");
            // The block's text is the field map as compact JSON.
            block.AsString = MapPersist.MapToJSON(net.FieldMap).ToString(Newtonsoft.Json.Formatting.None);
            file.WriteBlock(block);
            file.Dispose();

            var copy = new CoreNetwork(null);
            file = new TSynchroFile();
            file.OpenRead(fname);
            Assert.Equal(V12Tag, file.ReadHeader());
            TSerializedBlock read = file.GetNextBlock();
            // One block was written, so the reader is at end of file after the first.
            Assert.True(file.EOF());
            file.Dispose();

            Assert.Equal("project", read.Name);
            MapPersist.JSONToMap(copy.FieldMap, JObject.Parse(read.AsString));
            // NetworkID travels in the field map too, so the copy ends up with the original's id.
            Assert.Equal(net.NetworkID, copy.NetworkID);
            Assert.True(copy.mIsMetric);
            Assert.Equal(7, copy.mVehLength);
            Assert.Equal("Downtown", copy.mNetworkCurZone);
        }

        // The tag is stored as the legacy files store strings: a 16-bit length, then the text.
        [Fact]
        public void HeaderIsTheLengthPrefixedVersionTag()
        {
            string fname = Path.Combine(FDir, "tag.syn");
            var file = new TSynchroFile();
            file.OpenWrite(fname);
            file.WriteHeader(V12Tag);
            file.Dispose();

            byte[] bytes = File.ReadAllBytes(fname);
            // Bytes 0 and 1 hold the length, read as an Int16; the rest of the file is the tag and
            // nothing more.
            Assert.Equal(V12Tag.Length, BitConverter.ToInt16(bytes, 0));
            Assert.Equal(V12Tag, Encoding.ASCII.GetString(bytes, 2, bytes.Length - 2));
        }

        [Theory]
        [InlineData("%Synchro12.0%")]
        [InlineData("PK\u0003\u0004 not a network")]
        [InlineData("")]
        public void FileWithAWrongHeaderIsRefused(string header)
        {
            string fname = Path.Combine(FDir, "wrong.syn");
            using (var w = new BinaryWriter(File.Create(fname)))
            {
                // Same layout as a real header, a short length then ASCII text; for "" only the
                // zero length is written.
                w.Write((short)header.Length);
                w.Write(Encoding.ASCII.GetBytes(header));
            }

            using var file = new TSynchroFile();
            file.OpenRead(fname);
            // ReadHeader throws rather than returning a result, with the same message
            // CoreProject.LoadFile reports.
            var ex = Assert.Throws<InvalidDataException>(() => file.ReadHeader());
            Assert.Equal("Unrecognized file format.", ex.Message);
        }

        // A block whose record says ctZlib is inflated when read.
        [Fact]
        public void CompressedBlockIsInflated()
        {
            // Encoding.Unicode is UTF-16 little-endian, matching the block's btUnicodeString type.
            byte[] text = Encoding.Unicode.GetBytes("{\"mIsMetric\":true}");
            byte[] packed;
            using (var ms = new MemoryStream())
            {
                // The zlib stream is closed before ToArray so its final bytes are flushed into the
                // MemoryStream.
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal))
                {
                    z.Write(text, 0, text.Length);
                }
                packed = ms.ToArray();
            }
            // The record's size is the packed length, not the length of the text.
            var info = new TSerializedBlockInfo
            {
                size = packed.Length,
                name = "project",
                compressionType = eCompressionType.ctZlib,
                futureUse = new short[50],
                dataType = eBlockType.btUnicodeString
            };
            string fname = Path.Combine(FDir, "zip.syn");
            using (var w = new BinaryWriter(File.Create(fname)))
            {
                w.Write((short)V12Tag.Length);
                w.Write(Encoding.ASCII.GetBytes(V12Tag));
                // The record is marshalled to raw bytes, and the packed data follows it directly.
                w.Write(MarshalHelper.StructToBytes(info));
                w.Write(packed);
            }

            using var file = new TSynchroFile();
            file.OpenRead(fname);
            file.ReadHeader();
            Assert.Equal("{\"mIsMetric\":true}", file.GetNextBlock().AsString);
            // The marshalled record is pinned at 158 bytes, so any change to its fields changes
            // the file layout and fails here.
            Assert.Equal(158, Marshal.SizeOf<TSerializedBlockInfo>());
        }
    }
}
