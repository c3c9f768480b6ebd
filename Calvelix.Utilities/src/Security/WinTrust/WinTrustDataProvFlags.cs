using System;

namespace Calvelix.Utilities.Security.WinTrust;

/// <summary>
/// Values are single bits, so options combine with bitwise OR, for example RevocationCheckChain |
/// SaferFlag gives 0x140.
/// </summary>
[Flags]
// https://docs.microsoft.com/en-gb/windows/desktop/api/wintrust/ns-wintrust-_wintrust_data#members
enum WinTrustDataProvFlags : uint
{
    // Use IE4 trust settings.
    UseIe4TrustFlag = 0x00000001,

    // Do not use IE4 chain.
    NoIe4ChainFlag = 0x00000002,

    // Do not use policy usage checks.
    NoPolicyUsageFlag = 0x00000004,

    // Do not perform any revocation checking.
    RevocationCheckNone = 0x00000010,

    // Revocation checked for the end certificate only.
    RevocationCheckEndCert = 0x00000020,

    // Revocation check the complete chain.
    RevocationCheckChain = 0x00000040,

    // Revocation check the complete chain except the root.
    RevocationCheckChainExcludeRoot = 0x00000080,

    // Use safer settings.
    SaferFlag = 0x00000100,

    // Hash not actual file contents.
    HashOnlyFlag = 0x00000200,

    // Use flags to determine weak cryptography algorithms.
    UseDefaultOsverCheck = 0x00000400,

    /// <summary>
    /// Lifetime signing: the signature stops being valid once the signing certificate expires, even
    /// with a timestamp.
    /// </summary>
    LifetimeSigningFlag = 0x00000800,

    // Only retrieve URL from URL cache or from extension in the certificate.
    CacheOnlyUrlRetrieval = 0x00001000,

    // Disable MD2 and MD4
    DisableMD2andMD4 = 0x00002000,
}
