/*
 * Creates a new NaCl Curve25519 key pair and returns both 32-byte keys as Base64 strings of 44
 * characters each.
 */
using System;
using System.Security.Cryptography;

namespace Calvelix.Utilities.Security
{
    public static class KeyPairGenerator
    {
        public static (string privateKey, string publicKey) GenerateWireguardKeys()
        {
#pragma warning disable SCS0005
            using var generator = RandomNumberGenerator.Create();
#pragma warning restore SCS0005
            (byte[] privateKey, byte[] publicKey) = NaCl.Curve25519XSalsa20Poly1305.KeyPair();
            return (Convert.ToBase64String(privateKey), Convert.ToBase64String(publicKey));
        }
    }
}
