/*
 * ComputeSha256Hash hashes the UTF-8 bytes of a string with SHA-256 and returns the digest as
 * lowercase hex text.
 */
using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Utilities
{
    public static class EncryptionExtension
    {
        public static string ComputeSha256Hash(this string rawData)
        {
            // Null or empty input is returned as is rather than hashed, so "" does not become the
            // hash of an empty string.
            if (string.IsNullOrEmpty(rawData))
            {
                return rawData;
            }

            using (var sha256Hash = SHA256.Create())
            {
                var bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));
                var builder = new StringBuilder();

                foreach (var t in bytes)
                {
                    // "x2" gives two lowercase hex digits per byte, so the 32-byte digest becomes
                    // 64 characters.
                    builder.Append(t.ToString("x2"));
                }

                return builder.ToString();
            }
        }
    }
}
