// Part of the Bing Maps stand-in (stubs/BingMapsServer): writes a plain one-colour PNG of any size,
// the placeholder picture that the local server answers with.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace BingMapsServer
{
    public static class PngImage
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        public static byte[] Solid(int width, int height, byte red, byte green, byte blue)
        {
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)width);
                WriteBigEndian(header, 4, (uint)height);
                header[8] = 8;  // bits per sample
                header[9] = 2;  // truecolour RGB
                WriteChunk(png, "IHDR", header);

                byte[] row = new byte[1 + 3 * width];
                for (int x = 0; x < width; x++)
                {
                    row[1 + 3 * x] = red;
                    row[2 + 3 * x] = green;
                    row[3 + 3 * x] = blue;
                }
                using (MemoryStream pixels = new MemoryStream())
                {
                    using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                    {
                        for (int y = 0; y < height; y++)
                        {
                            zlib.Write(row, 0, row.Length);
                        }
                    }
                    WriteChunk(png, "IDAT", pixels.ToArray());
                }
                WriteChunk(png, "IEND", Array.Empty<byte>());
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            png.Write(length, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
            png.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(typeAndData));
            png.Write(crc, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
