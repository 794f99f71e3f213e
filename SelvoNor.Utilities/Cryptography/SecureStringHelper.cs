using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SelvoNor.Utilities.Cryptography
{
    /// <summary>
    /// Converts between plain strings and <see cref="SecureString"/>.
    /// </summary>
    public static class SecureStringHelper
    {
        /// <summary>
        /// Makes a read-only SecureString holding the characters of <paramref name="s"/>
        /// (empty when s is null).
        /// </summary>
        public static SecureString FromString(string s)
        {
            SecureString result = new SecureString();
            if (s != null)
            {
                foreach (char c in s)
                {
                    result.AppendChar(c);
                }
            }
            result.MakeReadOnly();
            return result;
        }

        /// <summary>
        /// Returns the plain text of <paramref name="s"/> (empty when s is null).
        /// </summary>
        public static string ToString(SecureString s)
        {
            if (s == null)
            {
                return string.Empty;
            }

            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(s);
            try
            {
                return Marshal.PtrToStringUni(ptr, s.Length);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
