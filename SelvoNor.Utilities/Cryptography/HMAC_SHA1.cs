using System.Security.Cryptography;
using System.Text;

namespace SelvoNor.Utilities.Cryptography
{
    /// <summary>
    /// Keyed SHA-1 hash of a text.
    /// </summary>
    public static class HMAC_SHA1
    {
        /// <summary>
        /// Returns the HMAC-SHA1 of the UTF-8 bytes of <paramref name="content"/> under
        /// <paramref name="key"/> as 40 upper-case hexadecimal digits.
        /// </summary>
        public static string GetValue(string content, string key)
        {
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(content));
                StringBuilder result = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    result.Append(b.ToString("X2"));
                }
                return result.ToString();
            }
        }
    }
}
