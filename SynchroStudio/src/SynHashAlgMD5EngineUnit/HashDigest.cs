using System;

namespace SynHashAlgMD5EngineUnit
{
    public struct MD5_CTX
    {
        /// <summary>
        /// A default instance leaves all three arrays null, so callers must allocate them before
        /// use.
        /// </summary>
        public UInt32[] state;//       /* state (ABCD) */
        public UInt32[] count;//       /* number of bits, modulo 2^64 (low-order word first) */
        public byte[] buffer;//      /* input buffer */
    }
}
