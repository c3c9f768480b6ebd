/*
 * Generates a new Curve25519 key pair and returns both 32-byte keys as 44-character Base64
 * strings, private key first.
 */
using System;
using NaCl;

namespace Calvelix.Utilities.Security;

public static class KeyPairGenerator
{
    public static (string privateKey, string publicKey) GenerateWireguardKeys()
    {
        (byte[] privateKeyRaw, byte[] publicKeyRaw) = Curve25519XSalsa20Poly1305.KeyPair();
        return (Convert.ToBase64String(privateKeyRaw), Convert.ToBase64String(publicKeyRaw));
    }
}
