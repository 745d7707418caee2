using System;
using System.Text;

namespace SynchroStudioCore.Common.SupportClasses
{
    // The licence unit stores its dates in the registry encrypted (used by
    // CommonLicensingUnit.GetIsSupportValid): each ANSI byte is mixed with a running key, and back.
    public static class CommonEncryptUnit
    {
        /// <summary>
        /// Both directions start from this seed. Changing it makes every value already stored
        /// unreadable.
        /// </summary>
        private const byte Seed = 0x5A;

        public static byte[] AnsiStringToEncryptedBytes(string text)
        {
            // Latin1 maps characters above U+00FF to '?', so such text does not survive a round
            // trip.
            byte[] bytes = Encoding.Latin1.GetBytes(text ?? string.Empty);
            byte key = Seed;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte plain = bytes[i];
                bytes[i] = (byte)(plain ^ key);
                // The key advances on the plain byte and wraps modulo 256. After the first byte it
                // is (0x5A × 31 + plain) mod 256 = (230 + plain) mod 256.
                key = (byte)(key * 31 + plain);
            }
            return bytes;
        }

        public static string EncryptedBytesToAnsiString(byte[] data)
        {
            // The clone keeps the caller's array unchanged.
            byte[] bytes = (byte[])(data ?? Array.Empty<byte>()).Clone();
            byte key = Seed;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Decryption recovers the plain byte before advancing the key, because the key is
                // built from plain bytes, not encrypted ones.
                byte plain = (byte)(bytes[i] ^ key);
                bytes[i] = plain;
                key = (byte)(key * 31 + plain);
            }
            return Encoding.Latin1.GetString(bytes);
        }
    }
}
