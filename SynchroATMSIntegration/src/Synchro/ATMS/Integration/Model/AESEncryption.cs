/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, producing and accepting Base64 text.
 * Both methods derive the key from password, salt, hash name and iteration count through
 * PasswordDeriveBytes and take the IV as ASCII bytes, so Decrypt must get the same optional
 * arguments Encrypt used. Null or empty input returns an empty string with no crypto work.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Synchro.ATMS.Integration.Model
{
    public static class AESEncryption
    {
        public static string Encrypt(
            string PlainText,
            string Password,
            string Salt = "SALT_PLACEHOLDER",
            string HashAlgorithm = "SHA1",
            int PasswordIterations = 2,
            string InitialVector = "IV_PLACEHOLDER__",
            int KeySize = 256)
        {
            if (string.IsNullOrEmpty(PlainText))
                return "";
            // The IV's ASCII byte count must match the 16-byte default block size, or
            // CreateEncryptor throws; the default argument has 16 characters.
            byte[] bytes1 = Encoding.ASCII.GetBytes(InitialVector);
            byte[] bytes2 = Encoding.ASCII.GetBytes(Salt);
            byte[] bytes3 = Encoding.UTF8.GetBytes(PlainText);
            // KeySize is in bits, so 256 becomes 32 key bytes; the result must be a length
            // Rijndael accepts (16, 24 or 32).
            byte[] bytes4 = new PasswordDeriveBytes(Password, bytes2, HashAlgorithm, PasswordIterations).GetBytes(KeySize / 8);
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Mode = CipherMode.CBC;
            byte[] inArray;
            using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(bytes4, bytes1))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(bytes3, 0, bytes3.Length);
                        // FlushFinalBlock writes the padded last block, so the array taken next
                        // holds the complete ciphertext.
                        cryptoStream.FlushFinalBlock();
                        inArray = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }
            rijndaelManaged.Clear();
            // Base64 lets the binary ciphertext travel as text.
            return Convert.ToBase64String(inArray);
        }

        public static string Decrypt(
            string CipherText,
            string Password,
            string Salt = "SALT_PLACEHOLDER",
            string HashAlgorithm = "SHA1",
            int PasswordIterations = 2,
            string InitialVector = "IV_PLACEHOLDER__",
            int KeySize = 256)
        {
            if (string.IsNullOrEmpty(CipherText))
                return "";
            byte[] bytes1 = Encoding.ASCII.GetBytes(InitialVector);
            byte[] bytes2 = Encoding.ASCII.GetBytes(Salt);
            // Non-Base64 input throws FormatException here, before decryption starts.
            byte[] buffer = Convert.FromBase64String(CipherText);
            byte[] bytes3 = new PasswordDeriveBytes(Password, bytes2, HashAlgorithm, PasswordIterations).GetBytes(KeySize / 8);
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Mode = CipherMode.CBC;
            // Padding only adds bytes, so plaintext never exceeds the ciphertext length; five
            // characters give one 16-byte block, and count trims the result to 5.
            byte[] buffer2 = new byte[buffer.Length];
            int count = 0;
            using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(bytes3, bytes1))
            {
                using (MemoryStream memoryStream = new MemoryStream(buffer))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // With throwOnEndOfStream false this reads until the buffer fills or the
                        // stream ends, so count is the total plaintext length.
                        count = cryptoStream.ReadAtLeast(buffer2, buffer2.Length, false);
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }
            rijndaelManaged.Clear();
            return Encoding.UTF8.GetString(buffer2, 0, count);
        }
    }
}
