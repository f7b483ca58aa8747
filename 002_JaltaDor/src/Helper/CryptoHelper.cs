using System.Security.Cryptography;
using System.Text;

namespace JaltaDor.Helper
{
    /// <summary>
    /// Encrypts for the current Windows user only, so the saved password can be read back by no one
    /// else.
    /// </summary>
    public static class CryptoHelper
    {
        public static byte[] Encrypt(string text)
        {
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
        }

        public static string Decrypt(byte[] data)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
        }
    }
}
