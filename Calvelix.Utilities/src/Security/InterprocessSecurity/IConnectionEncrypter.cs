/*
 * Declares encryption and decryption of byte spans and strings, with the public key exposed as
 * bytes and as a string. String methods differ in whether the text is Base64 or UTF-8. TryDecrypt
 * reports failure through its bool result instead.
 */
using System;

namespace Calvelix.Utilities.Security.InterprocessSecurity;

public interface IConnectionEncrypter
{
    public byte[] PublicKey { get; }
    public string PublicKeyString { get; }

    public string EncryptBase64String(string value);
    public string EncryptUtf8String(string value);
    public byte[] Encrypt(Span<byte> valueBytes);
    public string DecryptToBase64(string cipher);
    public string DecryptToBase64(Span<byte> cipher);
    public string DecryptToUtf8(string cipher);
    public byte[] Decrypt(Span<byte> cipher);
    public bool TryDecrypt(Span<byte> cipher, out byte[] decrypted);
}
