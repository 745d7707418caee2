/*
 * Checks that DDXFFile reads DXF drawings correctly from both text and binary files. The first
 * test writes a LINE entity's groups with WriteGroup, then reopens the file and reads each group
 * back in order. The second builds a binary file byte by byte and reads it with the same calls.
 * ReadVariantGroup returns each group's code and puts its value into the DVariant passed in, so
 * the tests check code and value in pairs.
 */
using System;
using System.IO;
using System.Text;
using SynchroStudio.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Maps
{
    public class DxfFileTests
    {
        // A LINE written as a text DXF is read back group by group, as the background import reads a drawing.
        [Fact]
        public void ATextDxfLineReadsBackGroupByGroup()
        {
            // A unique temporary file, which the finally block deletes even when an assertion
            // fails.
            string file = Path.Combine(Path.GetTempPath(), "synchro-dxf-" + Guid.NewGuid().ToString("N") + ".dxf");
            try
            {
                using (var dxf = new DDXFFile())
                {
                    // OpenWrite returns 0 on success, as OpenRead does below.
                    Assert.Equal(0, dxf.OpenWrite(file));
                    dxf.WriteGroup(0, Text("LINE"));
                    dxf.WriteGroup(8, Text("ROADS"));
                    var x = new DVariant();
                    x.SetDouble(12.5);
                    dxf.WriteGroup(10, x);
                    var color = new DVariant();
                    color.SetInt(3);
                    dxf.WriteGroup(62, color);
                }

                // The writer's using block has already disposed it, so the file is closed before
                // it is reopened for reading.
                using (var dxf = new DDXFFile())
                {
                    var varn = new DVariant();
                    Assert.Equal(0, dxf.OpenRead(file));
                    Assert.False(dxf.IsBinary());
                    Assert.Equal(0, dxf.ReadVariantGroup(varn));
                    Assert.Equal("LINE", varn.szBuffer);
                    Assert.Equal(8, dxf.ReadVariantGroup(varn));
                    Assert.Equal("ROADS", varn.szBuffer);
                    Assert.Equal(10, dxf.ReadVariantGroup(varn));
                    // The double 12.5 read with a precision of 1 is returned as 125, its value
                    // times ten.
                    Assert.Equal(125, varn.GetIntWithPrecision(1));
                    Assert.Equal(62, dxf.ReadVariantGroup(varn));
                    Assert.Equal(3, varn.GetInt());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A binary DXF (its sentinel line first) is read with two-byte group codes and binary values.
        [Fact]
        public void ABinaryDxfIsReadWithBinaryValues()
        {
            string file = Path.Combine(Path.GetTempPath(), "synchro-dxfb-" + Guid.NewGuid().ToString("N") + ".dxf");
            var bytes = new MemoryStream();
            // The binary sentinel text is followed by CR LF, 0x1A and a NUL, which is what makes
            // IsBinary true.
            bytes.Write(Encoding.ASCII.GetBytes("AutoCAD Binary DXF\r\n\x1a\0"));
            // Group codes are two-byte shorts in the machine's byte order, as BitConverter writes
            // them.
            bytes.Write(BitConverter.GetBytes((short)0));
            // String values are NUL-terminated.
            bytes.Write(Encoding.ASCII.GetBytes("CIRCLE\0"));
            bytes.Write(BitConverter.GetBytes((short)40));
            // Group 40 carries an 8-byte double, while group 70 below carries a two-byte short; -2
            // checks that the sign survives.
            bytes.Write(BitConverter.GetBytes(7.5));
            bytes.Write(BitConverter.GetBytes((short)70));
            bytes.Write(BitConverter.GetBytes((short)-2));
            File.WriteAllBytes(file, bytes.ToArray());
            try
            {
                // This using declaration disposes the reader when the try block ends, so the file
                // is closed before the finally block deletes it.
                using var dxf = new DDXFFile();
                var varn = new DVariant();
                Assert.Equal(0, dxf.OpenRead(file));
                Assert.True(dxf.IsBinary());
                Assert.Equal(0, dxf.ReadVariantGroup(varn));
                Assert.Equal("CIRCLE", varn.szBuffer);
                Assert.Equal(40, dxf.ReadVariantGroup(varn));
                Assert.Equal(7.5, varn.GetDouble());
                Assert.Equal(70, dxf.ReadVariantGroup(varn));
                Assert.Equal(-2, varn.GetInt());
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static DVariant Text(string value)
        {
            // The text goes into szBuffer first, and SetString then marks the variant as holding a
            // string.
            var varn = new DVariant { szBuffer = value };
            varn.SetString();
            return varn;
        }
    }
}
