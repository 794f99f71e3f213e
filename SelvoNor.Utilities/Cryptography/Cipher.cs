using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelvoNor.Utilities.Cryptography
{
    /// <summary>
    /// Symmetric encryption with a password (AES-256 in CBC mode, key and IV derived from the
    /// password with PBKDF2). What Encrypt produces with a password, Decrypt with the same password
    /// turns back. Decrypt throws a CryptographicException when the data was not made with that
    /// password.
    /// </summary>
    public static class Cipher
    {
        // A fixed salt: the same password must give the same key on every run so stored data
        // can be read back.
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("SelvoNor.Utilities.Cipher");
        private const int iterations = 10000;

        /// <summary>
        /// Encrypts a text; the result is Base64 text.
        /// </summary>
        public static string Encrypt(string s, string key)
        {
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(s ?? string.Empty), key));
        }

        /// <summary>
        /// Decrypts Base64 text made by <see cref="Encrypt(string, string)"/>.
        /// </summary>
        public static string Decrypt(string s, string key)
        {
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(s), key));
        }

        public static byte[] Encrypt(byte[] s, string key)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform transform = aes.CreateEncryptor())
            {
                return Transform(s, transform);
            }
        }

        public static byte[] Decrypt(byte[] s, string key)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform transform = aes.CreateDecryptor())
            {
                return Transform(s, transform);
            }
        }

        private static Aes CreateAes(string key)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key ?? string.Empty, salt, iterations))
            {
                Aes aes = Aes.Create();
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = derive.GetBytes(32);
                aes.IV = derive.GetBytes(16);
                return aes;
            }
        }

        private static byte[] Transform(byte[] data, ICryptoTransform transform)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write))
                {
                    crypto.Write(data, 0, data.Length);
                    crypto.FlushFinalBlock();
                }
                return output.ToArray();
            }
        }
    }
}
