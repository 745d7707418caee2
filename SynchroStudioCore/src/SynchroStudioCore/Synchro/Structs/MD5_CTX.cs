/*
 * Holds an MD5 context's state words, count words and input buffer. The arrays are unsized.
 */
namespace SynchroStudioCore.Synchro.Structs
{
    public struct MD5_CTX
    {
        public uint[] state;
        public uint[] count;
        public byte[] buffer;
    };
}
