/*
 * Hashes text as UTF-8 with SHA-512 and returns Base64; the 64-byte digest always encodes to 88
 * characters, and null input throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Utilities.Security
{
    public class HashProvider
    {
        public static string GetHash(string textValue)
        {
            var textValueBytes = Encoding.UTF8.GetBytes(textValue);
            var hash = SHA512.HashData(textValueBytes);
            return Convert.ToBase64String(hash);
        }
    }
}
