/*
 * Encryption tied to a public key, which is exposed both as bytes and as a string. It encrypts
 * Base64 text, UTF-8 text or raw bytes, and decrypts back to Base64, UTF-8 or bytes.
 */
using System;

namespace Calvelix.Utilities.Security.InterprocessSecurity
{
    public interface IConnectionEncrypter
    {
        byte[] PublicKey { get; }

        string PublicKeyString { get; }

        string EncryptBase64String(string value);

        string EncryptUtf8String(string value);

        byte[] Encrypt(Span<byte> valueBytes);

        string DecryptToBase64(string cipher);

        string DecryptToBase64(Span<byte> cipher);

        string DecryptToUtf8(string cipher);

        byte[] Decrypt(Span<byte> cipher);

        /// <summary>
        /// Reports failure through its bool instead of returning a decrypted result.
        /// </summary>
        bool TryDecrypt(Span<byte> cipher, out byte[] decrypted);
    }
}
