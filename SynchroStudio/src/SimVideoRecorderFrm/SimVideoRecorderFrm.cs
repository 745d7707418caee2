/*
 * Lists three video compression choices numbered 0 to 2.
 */
namespace SimVideoRecorderFrm
{
    public enum CompressionType { MJpeg, Mpeg4, Uncompressed };
}
