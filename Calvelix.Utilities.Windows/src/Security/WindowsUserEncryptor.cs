/*
 * Protects text with Windows DPAPI in current-user scope and returns it as Base64. Decrypt undoes
 * each step in reverse order: Base64 decode, unprotect, then UTF-8 decode. Only output of Encrypt
 * made under the same Windows user can be decrypted.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Utilities.Windows.Security
{
    public static class WindowsUserEncryptor
    {
        public static string Encrypt(string text)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        public static string Decrypt(string secret)
        {
            if (secret == null) throw new ArgumentNullException(nameof(secret));
            byte[] protectedData = ProtectedData.Unprotect(Convert.FromBase64String(secret), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(protectedData);
        }
    }
}
