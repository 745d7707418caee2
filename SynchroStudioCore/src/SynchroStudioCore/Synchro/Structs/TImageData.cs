/*
 * Two 16-bit values: an object type code and a size.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct TImageData
    {
        public short objectType;
        public short size;
    }
}
