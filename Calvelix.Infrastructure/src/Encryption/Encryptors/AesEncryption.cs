using System;
using System.Security.Cryptography;
using System.Text;

namespace Calvelix.Infrastructure.Encryption.Encryptors;

/// <summary>
/// AES-256-CBC with the SHA-256 hash of the configured key; the output is Base64 of a random
/// 16-byte IV followed by the cipher text, the form that Aes256Cbc reads.
/// </summary>
public class AesEncryption : IEncryption
{
    private readonly byte[] _key;

    public AesEncryption(string key)
    {
        _key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }

    public string Encrypt(string input)
    {
        using var aes = Aes.Create();
        aes.Key = _key;
        aes.GenerateIV();
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(input ?? string.Empty), aes.IV, PaddingMode.PKCS7);

        var result = new byte[aes.IV.Length + cipher.Length];
        aes.IV.CopyTo(result, 0);
        cipher.CopyTo(result, aes.IV.Length);
        return Convert.ToBase64String(result);
    }
}
