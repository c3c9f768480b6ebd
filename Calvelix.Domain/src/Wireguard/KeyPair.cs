/*
 * Holds a public and a private key as strings; IsValid is true only when both are non-null and
 * non-empty.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Wireguard;

public class KeyPair
{
    public KeyPair(string publicKey, string privateKey)
    {
        PublicKey = publicKey;
        PrivateKey = privateKey;
    }

    public string PublicKey { get; }
    public string PrivateKey { get; }

    public bool IsValid => !string.IsNullOrEmpty(PublicKey) && !string.IsNullOrEmpty(PrivateKey);

    /// <summary>
    /// Shared instance with both keys empty, so its IsValid is always false.
    /// </summary>
    public static readonly KeyPair Empty = new(string.Empty, string.Empty);
}
