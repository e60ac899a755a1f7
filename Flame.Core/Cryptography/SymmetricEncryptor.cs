/*
 * Encrypts text with AES into a file laid out as a 16-byte salt, then the IV, then the cipher
 * text, and reads such a file back. Both directions derive a 32-byte key with PBKDF2 from the
 * current user and machine names and the salt stored in the file. A file therefore decrypts only
 * under the same user name on the same machine name. Each encryption writes a fresh random salt
 * and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Flame.Core.Cryptography
{
    /// <summary>
    /// AES encryption with a key derived from the user and machine names and a random salt. The
    /// file holds the salt, the IV and the cipher text, in that order.
    /// </summary>
    public class SymmetricEncryptor : ISymmetricEncryptor
    {
        private const int SaltSize = 16;

        private const int Iterations = 10000;

        private static byte[] DeriveKey(byte[] salt)
        {
            var secret = Environment.UserName + "@" + Environment.MachineName;
            // Rfc2898DeriveBytes with this constructor uses HMAC-SHA1; 32 bytes gives an AES-256
            // key.
            using (var derived = new Rfc2898DeriveBytes(secret, salt, Iterations))
                return derived.GetBytes(32);
        }

        public void EncryptTextToFile(string text, Uri fileUri, bool overwrite)
        {
            var salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);

            // With overwrite false, FileMode.CreateNew throws when the file already exists.
            using (var aes = Aes.Create())
            using (var file = new FileStream(fileUri.LocalPath, overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                aes.Key = DeriveKey(salt);
                aes.GenerateIV();
                // The salt and IV go in the clear ahead of the cipher text, in the order
                // DecryptFileToText reads them.
                file.Write(salt, 0, salt.Length);
                file.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the final padded block and closes the file
                // stream under it.
                using (var crypto = new CryptoStream(file, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var content = Encoding.UTF8.GetBytes(text);
                    crypto.Write(content, 0, content.Length);
                }
            }
        }

        public string DecryptFileToText(Uri fileUri)
        {
            using (var aes = Aes.Create())
            using (var file = new FileStream(fileUri.LocalPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                var salt = new byte[SaltSize];
                // The IV length follows the block size: 128 bits gives 16 bytes.
                var iv = new byte[aes.BlockSize / 8];
                if (file.Read(salt, 0, salt.Length) != salt.Length || file.Read(iv, 0, iv.Length) != iv.Length)
                    throw new CryptographicException("The file holds no encrypted text");

                aes.Key = DeriveKey(salt);
                aes.IV = iv;
                using (var crypto = new CryptoStream(file, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }
    }
}
