/*
 * Encrypts and decrypts byte payloads between two parties with a NaCl box built from this
 * instance's own key pair and the peer's public key. Callers send PublicKey to the peer, then call
 * WithOtherPublicKey before any encryption or decryption, because every Encrypt and Decrypt path
 * goes through the crypto field that only that method sets; before it, those calls throw
 * NullReferenceException. The string methods only convert Base64 or UTF-8 text into bytes and back
 * around Encrypt and Decrypt.
 */
using System;
using System.Linq;
using NaCl;
using Calvelix.Utilities.Security.Exceptions;

namespace Calvelix.Utilities.Security.InterprocessSecurity
{
    public class ConnectionEncrypter : IConnectionEncrypter
    {
        private static readonly byte[] nonce = Enumerable.Repeat((byte)1, 24).ToArray();
        private readonly byte[] privateKey;
        private Curve25519XSalsa20Poly1305 crypto;

        public ConnectionEncrypter()
        {
            // A new key pair is made for each instance, and the private half is used only inside
            // WithOtherPublicKey.
            Curve25519XSalsa20Poly1305.KeyPair(out privateKey, out byte[] publicKey);
            PublicKey = publicKey;
        }

        public string PublicKeyString => Convert.ToBase64String(PublicKey);

        public byte[] PublicKey { get; }

        /// <summary>
        /// Calling this again replaces the box, so later operations use the new peer key.
        /// </summary>
        public void WithOtherPublicKey(byte[] otherPublicKey)
        {
            crypto = new Curve25519XSalsa20Poly1305(privateKey, otherPublicKey);
        }

        public string EncryptBase64String(string value)
        {
            var bytes = Convert.FromBase64String(value);
            return Convert.ToBase64String(Encrypt(bytes));
        }

        public string EncryptUtf8String(string value)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(Encrypt(bytes));
        }

        public byte[] EncryptBase64(string value)
        {
            var bytes = Convert.FromBase64String(value);
            return Encrypt(bytes);
        }

        public byte[] Encrypt(Span<byte> valueBytes)
        {
            // The result is 16 bytes longer than the input to hold the Poly1305 tag, so a 5-byte
            // value gives 21 bytes.
            var encrypted = new byte[valueBytes.Length + 16];
            crypto.Encrypt(encrypted, valueBytes, nonce);
            return encrypted;
        }

        public string DecryptToBase64(string cipher)
        {
            var bytes = Convert.FromBase64String(cipher);
            return Convert.ToBase64String(Decrypt(bytes));
        }

        public string DecryptToBase64(Span<byte> cipher)
        {
            return Convert.ToBase64String(Decrypt(cipher));
        }

        public string DecryptToUtf8(string cipher)
        {
            var bytes = Convert.FromBase64String(cipher);
            return System.Text.Encoding.UTF8.GetString(Decrypt(bytes));
        }

        /// <summary>
        /// A value that fails authentication becomes a DecryptionException here instead of a false
        /// flag.
        /// </summary>
        public byte[] Decrypt(Span<byte> cipher)
        {
            if (TryDecrypt(cipher, out byte[] decrypted))
            {
                return decrypted;
            }

            throw new DecryptionException("Cannot decrypt value");
        }

        public bool TryDecrypt(Span<byte> cipher, out byte[] decrypted)
        {
            // A cipher shorter than 16 bytes gives a negative array length here, which throws
            // instead of returning false.
            decrypted = new byte[cipher.Length - 16];
            return crypto.TryDecrypt(decrypted, cipher, nonce);
        }
    }
}
