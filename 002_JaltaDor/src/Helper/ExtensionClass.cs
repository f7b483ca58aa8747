using System;
using System.Net;
using System.Security;

namespace JaltaDor.Helper
{
    public static class ExtensionClass
    {
        public static SecureString ConvertToSecureString(this string text)
        {
            return new NetworkCredential(string.Empty, text).SecurePassword;
        }

        /// <summary>
        /// A null SecureString gives an empty string, as for a user without a password.
        /// </summary>
        public static string ConvertToUnsecureString(this SecureString secureString)
        {
            return secureString == null ? string.Empty : new NetworkCredential(string.Empty, secureString).Password;
        }

        /// <summary>
        /// Numbers of any integer type, and their text, such as "30" out of "30 sec"; 0 otherwise.
        /// </summary>
        public static int ToInt(this object value)
        {
            int result;
            int.TryParse(Convert.ToString(value), out result);
            return result;
        }
    }
}
