/*
 * AES encryption of strings to base64 and back. Encrypt and Decrypt both build their cipher
 * through CreateAes, so both use the same key and IV derived from the fixed phrase and salt. Text
 * goes in and comes out as UTF-8.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BLL.Base
{
    /// <summary>
    /// Reversible encryption of stored secrets such as user passwords: AES with a key derived from
    /// the application's pass phrase, written as base64. Null and empty text pass through.
    /// </summary>
    public static class EncryptionManager
    {
        /// <summary>
        /// Changing the phrase, the salt or the iteration count changes the key and IV, and values
        /// already stored can no longer be decrypted.
        /// </summary>
        private const string PassPhrase = "HRWorkflow.EncryptionManager";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("HRWorkflow.Salt");

        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
                return plainText;
            using (var aes = CreateAes())
            using (var output = new MemoryStream())
            {
                // The CryptoStream is closed before ToArray so that the final padded block is
                // written to output.
                using (var stream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText);
                    stream.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;
            // Text that is not base64 throws FormatException. Base64 made with another key usually
            // fails on padding with a CryptographicException.
            using (var aes = CreateAes())
            using (var input = new MemoryStream(Convert.FromBase64String(cipherText)))
            using (var stream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            using (var keyBytes = new Rfc2898DeriveBytes(PassPhrase, Salt, 1000))
            {
                aes.Key = keyBytes.GetBytes(32);
                // Key and IV are consecutive bytes of one derivation, so the IV is the same on
                // every call and equal text always gives equal output.
                aes.IV = keyBytes.GetBytes(16);
            }
            return aes;
        }
    }
}
