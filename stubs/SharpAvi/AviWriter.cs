// Stand-in for SharpAvi (not served here), with the members SimTraffic's video recorder (TSimRecorder) calls: an AVI
// 1.0 writer (RIFF 'AVI ', hdrl with one video stream, movi, idx1) with uncompressed 32-bit frames or Motion JPEG
// frames (WPF's JpegBitmapEncoder). Video Compression Manager codecs are Windows drivers: none are listed here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpAvi.Output;

namespace SharpAvi
{
    /// <summary>A four-character code of a RIFF chunk or codec.</summary>
    public readonly struct FourCC
    {
        private readonly uint value;

        public FourCC(string code)
        {
            code = (code ?? string.Empty).PadRight(4).Substring(0, 4);
            value = (uint)(code[0] | code[1] << 8 | code[2] << 16 | code[3] << 24);
        }

        public static implicit operator uint(FourCC fourCC) => fourCC.value;
        public static implicit operator FourCC(string code) => new FourCC(code);

        public override string ToString() =>
            new string(new[] { (char)(value & 0xFF), (char)(value >> 8 & 0xFF), (char)(value >> 16 & 0xFF), (char)(value >> 24) });
    }
}

namespace SharpAvi.Codecs
{
    /// <summary>An installed video codec: its four-character code and name.</summary>
    public class CodecInfo
    {
        public CodecInfo(FourCC codec, string name)
        {
            Codec = codec;
            Name = name;
        }

        public FourCC Codec { get; }
        public string Name { get; }
    }

    /// <summary>MPEG-4 through the Video Compression Manager (Windows codec drivers).</summary>
    public static class Mpeg4VcmVideoEncoder
    {
        /// <summary>The installed VCM codecs: this machine has no Video Compression Manager, so none.</summary>
        public static CodecInfo[] GetAvailableCodecs() => Array.Empty<CodecInfo>();
    }

    /// <summary>The video streams the recorder adds to its writer.</summary>
    public static class EncodingStreamFactory
    {
        public static IAviVideoStream AddUncompressedVideoStream(this AviWriter writer, int width, int height) =>
            writer.AddStream(new AviVideoStream(width, height, 32, "DIB ", "00db", 0, pixels => FlipRows(pixels, width, height)));

        public static IAviVideoStream AddMJpegWpfVideoStream(this AviWriter writer, int width, int height, int quality = 70) =>
            writer.AddStream(new AviVideoStream(width, height, 24, "MJPG", "00dc", new FourCC("MJPG"), pixels => EncodeJpeg(pixels, width, height, quality)));

        /// <summary>
        /// Always throws here, whatever the arguments. SharpAvi's own method creates an MPEG-4
        /// stream through an installed Video Compression Manager codec on Windows.
        /// </summary>
        public static IAviVideoStream AddMpeg4VcmVideoStream(this AviWriter writer, int width, int height, double fps,
            int frameCount = 0, int quality = 70, FourCC? codec = null, bool forceSingleThreadedAccess = false) =>
            throw new InvalidOperationException("No Video Compression Manager codec " + codec + " is installed on this machine.");

        /// <summary>An uncompressed AVI frame is stored bottom-up: the rows of the top-down buffer in reverse.</summary>
        private static byte[] FlipRows(byte[] pixels, int width, int height)
        {
            int stride = width * 4;
            var frame = new byte[stride * height];
            for (int row = 0; row < height; row++)
                Buffer.BlockCopy(pixels, row * stride, frame, (height - 1 - row) * stride, stride);
            return frame;
        }

        private static byte[] EncodeJpeg(byte[] pixels, int width, int height, int quality)
        {
            var bitmap = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgr32, null, pixels, width * 4);
            var encoder = new JpegBitmapEncoder { QualityLevel = Math.Clamp(quality, 1, 100) };
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var stream = new MemoryStream();
            encoder.Save(stream);
            return stream.ToArray();
        }
    }
}

namespace SharpAvi.Output
{
    /// <summary>A video stream of an AVI file: frames are written in order.</summary>
    public interface IAviVideoStream
    {
        int Width { get; }
        int Height { get; }
        int FramesWritten { get; }
        void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int length);
        Task WriteFrameAsync(bool isKeyFrame, byte[] frameData, int startIndex, int length);
    }

    internal class AviVideoStream : IAviVideoStream
    {
        private readonly Func<byte[], byte[]> encode;

        public AviVideoStream(int width, int height, short bitsPerPixel, string handler, string chunkId, uint compression, Func<byte[], byte[]> encode)
        {
            Width = width;
            Height = height;
            BitsPerPixel = bitsPerPixel;
            Handler = new FourCC(handler);
            ChunkId = new FourCC(chunkId);
            Compression = compression;
            this.encode = encode;
        }

        public int Width { get; }
        public int Height { get; }
        public short BitsPerPixel { get; }
        public FourCC Handler { get; }
        public FourCC ChunkId { get; }
        public uint Compression { get; }
        public int FramesWritten { get; private set; }
        public int LargestFrame { get; private set; }
        internal AviWriter Writer { get; set; }

        public void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int length)
        {
            var pixels = new byte[length];
            Buffer.BlockCopy(frameData, startIndex, pixels, 0, length);
            byte[] data = encode(pixels);
            Writer.WriteChunk(this, data, isKeyFrame);
            FramesWritten++;
            LargestFrame = Math.Max(LargestFrame, data.Length);
        }

        public Task WriteFrameAsync(bool isKeyFrame, byte[] frameData, int startIndex, int length) =>
            Task.Run(() => WriteFrame(isKeyFrame, frameData, startIndex, length));
    }

    /// <summary>Writes an AVI file: the headers when the first frame comes, the frames into 'movi', the index and the
    /// final sizes and frame counts on Close.</summary>
    public class AviWriter : IDisposable
    {
        private const uint AVIF_HASINDEX = 0x10;
        private const uint AVIIF_KEYFRAME = 0x10;

        private readonly BinaryWriter file;
        private readonly List<(uint offset, uint size, bool key)> index = new List<(uint, uint, bool)>();
        private readonly object sync = new object();
        private AviVideoStream stream;
        private long riffSizeAt, moviSizeAt, moviStart, avihFramesAt, strhLengthAt, avihBufferAt, strhBufferAt;
        private bool closed;

        public AviWriter(string fileName)
        {
            file = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write), Encoding.ASCII);
        }

        public decimal FramesPerSecond { get; set; } = 1;

        internal IAviVideoStream AddStream(AviVideoStream videoStream)
        {
            // This stub allows only one stream per writer, so a second Add...Stream call throws.
            // SharpAvi's AviWriter accepts several video and audio streams.
            if (stream != null)
                throw new InvalidOperationException("This writer holds one video stream.");
            stream = videoStream;
            stream.Writer = this;
            return stream;
        }

        internal void WriteChunk(AviVideoStream videoStream, byte[] data, bool isKeyFrame)
        {
            lock (sync)
            {
                if (closed)
                    throw new ObjectDisposedException(nameof(AviWriter));
                if (moviStart == 0)
                    WriteHeaders();
                index.Add(((uint)(file.BaseStream.Position - moviStart), (uint)data.Length, isKeyFrame));
                file.Write((uint)videoStream.ChunkId);
                file.Write((uint)data.Length);
                file.Write(data);
                if ((data.Length & 1) != 0)
                    file.Write((byte)0);
            }
        }

        private void WriteHeaders()
        {
            uint microSecPerFrame = (uint)(1000000m / (FramesPerSecond <= 0 ? 1 : FramesPerSecond));
            uint rate = (uint)Math.Round(FramesPerSecond * 1000);
            file.Write((uint)new FourCC("RIFF"));
            riffSizeAt = file.BaseStream.Position;
            file.Write(0u);
            file.Write((uint)new FourCC("AVI "));

            file.Write((uint)new FourCC("LIST"));
            file.Write(4u + 8 + 56 + 12 + 8 + 56 + 8 + 40);
            file.Write((uint)new FourCC("hdrl"));
            file.Write((uint)new FourCC("avih"));
            file.Write(56u);
            file.Write(microSecPerFrame);
            file.Write(0u);                     // max bytes per second
            file.Write(0u);                     // padding granularity
            file.Write(AVIF_HASINDEX);
            avihFramesAt = file.BaseStream.Position;
            file.Write(0u);                     // total frames
            file.Write(0u);                     // initial frames
            file.Write(1u);                     // streams
            avihBufferAt = file.BaseStream.Position;
            file.Write(0u);                     // suggested buffer size
            file.Write((uint)stream.Width);
            file.Write((uint)stream.Height);
            file.Write(new byte[16]);

            file.Write((uint)new FourCC("LIST"));
            file.Write(4u + 8 + 56 + 8 + 40);
            file.Write((uint)new FourCC("strl"));
            file.Write((uint)new FourCC("strh"));
            file.Write(56u);
            file.Write((uint)new FourCC("vids"));
            file.Write((uint)stream.Handler);
            file.Write(0u);                     // flags
            file.Write((ushort)0);              // priority
            file.Write((ushort)0);              // language
            file.Write(0u);                     // initial frames
            file.Write(1000u);                  // scale
            file.Write(rate);                   // rate: frames per second = rate / scale
            file.Write(0u);                     // start
            strhLengthAt = file.BaseStream.Position;
            file.Write(0u);                     // length in frames
            strhBufferAt = file.BaseStream.Position;
            file.Write(0u);                     // suggested buffer size
            file.Write(uint.MaxValue);          // quality: default
            file.Write(0u);                     // sample size
            file.Write((short)0);
            file.Write((short)0);
            file.Write((short)stream.Width);
            file.Write((short)stream.Height);

            file.Write((uint)new FourCC("strf"));
            file.Write(40u);                    // BITMAPINFOHEADER
            file.Write(40u);
            file.Write(stream.Width);
            file.Write(stream.Height);
            file.Write((short)1);
            file.Write(stream.BitsPerPixel);
            file.Write(stream.Compression);
            file.Write((uint)(stream.Width * stream.Height * stream.BitsPerPixel / 8));
            file.Write(0);
            file.Write(0);
            file.Write(0u);
            file.Write(0u);

            file.Write((uint)new FourCC("LIST"));
            moviSizeAt = file.BaseStream.Position;
            file.Write(0u);
            moviStart = file.BaseStream.Position;
            file.Write((uint)new FourCC("movi"));
        }

        public void Close()
        {
            lock (sync)
            {
                if (closed)
                    return;
                closed = true;
                if (stream != null && moviStart != 0)
                {
                    long moviEnd = file.BaseStream.Position;
                    file.Write((uint)new FourCC("idx1"));
                    file.Write((uint)(index.Count * 16));
                    foreach (var (offset, size, key) in index)
                    {
                        file.Write((uint)stream.ChunkId);
                        file.Write(key ? AVIIF_KEYFRAME : 0u);
                        file.Write(offset);
                        file.Write(size);
                    }
                    long end = file.BaseStream.Position;
                    Patch(riffSizeAt, (uint)(end - riffSizeAt - 4));
                    Patch(moviSizeAt, (uint)(moviEnd - moviStart));
                    Patch(avihFramesAt, (uint)index.Count);
                    Patch(strhLengthAt, (uint)index.Count);
                    Patch(avihBufferAt, (uint)stream.LargestFrame);
                    Patch(strhBufferAt, (uint)stream.LargestFrame);
                }
                file.Dispose();
            }
        }

        private void Patch(long at, uint value)
        {
            file.BaseStream.Position = at;
            file.Write(value);
        }

        public void Dispose() => Close();
    }
}
