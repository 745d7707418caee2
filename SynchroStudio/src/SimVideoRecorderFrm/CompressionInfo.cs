/*
 * Pairs a compression type with an optional codec to form one recorder choice, and builds its
 * display name: the codec's name for Mpeg4 entries, otherwise the enum name of the compression
 * type.
 */
using SharpAvi.Codecs;

namespace SimVideoRecorderFrm
{
    public class CompressionInfo
    {
        public CompressionType CompressionType { get; }
        public CodecInfo CodecInfo { get; }
        public string DisplayName { get; }

        public CompressionInfo(CompressionType compressionType, CodecInfo codecInfo)
        {
            CodecInfo = codecInfo;
            CompressionType = compressionType;
            if (CompressionType == CompressionType.Mpeg4)
            {
                DisplayName = codecInfo.Name;
                return;
            }
            DisplayName = compressionType.ToString();
        }
    }
}
