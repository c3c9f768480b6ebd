using System;
using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Infrastructure.Encryption.Decryptors;

/// <summary>
/// Decrypts values that the API sends encrypted (such as location connection IPs) with AES-256 in
/// CBC mode. The key is the SHA-256 hash of the key text; the value is Base64 of the 16-byte IV
/// followed by the cipher text.
/// </summary>
public class Aes256Cbc
{
    /// <summary>
    /// With throwOnFailure a wrong key or a malformed value throws CryptographicException, so a
    /// caller can try several keys; without it such a value decrypts to an empty string.
    /// </summary>
    public static string Decrypt(string? encryptedValue, string key, bool throwOnFailure)
    {
        try
        {
            var data = Convert.FromBase64String(encryptedValue ?? string.Empty);
            if (data.Length <= 16)
            {
                throw new CryptographicException("Encrypted value is too short.");
            }

            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return Encoding.UTF8.GetString(
                aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16), PaddingMode.PKCS7));
        }
        catch (Exception e) when (e is CryptographicException or FormatException)
        {
            if (throwOnFailure)
            {
                throw e as CryptographicException ?? new CryptographicException(e.Message, e);
            }

            return string.Empty;
        }
    }
}
