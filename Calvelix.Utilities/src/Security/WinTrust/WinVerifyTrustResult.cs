namespace Calvelix.Utilities.Security.WinTrust;

// https://docs.microsoft.com/en-gb/windows/desktop/seccrypto/wintrust-error-codes
// https://docs.microsoft.com/en-gb/windows/desktop/seccrypto/guide/about_wintrust_error_codes.htm
public enum WinVerifyTrustResult : uint
{
    // Signature is valid.
    Success = 0x00000000,

    // The trust provider is not recognized on this system.
    ProviderUnknown = 0x800B0001,

    // The trust provider does not support the specified action.
    ActionUnknown = 0x800B0002,

    // The trust provider does not support the form specified for the subject.
    SubjectFormUnknown = 0x800B0003,

    // The subject failed the specified verification action.
    SubjectNotTrusted = 0x800B0004,

    // The subject was not signed.
    FileNotSigned = 0x800B0100,

    // The certificate was explicitly marked as untrusted.
    SubjectExplicitlyDistrusted = 0x800B0111,

    // The signature is present, but invalid.
    SignatureOrFileCorrupt = 0x80096010,

    // A required certificate is not within its validity period when verifying against the current system clock or the timestamp in the signed file.
    SubjectCertExpired = 0x800B0101,

    // One of the certificates in the chain has been revoked.
    SubjectCertificateRevoked = 0x800B010C,

    // A certificate chain processed, but terminated in a root certificate which is not trusted by the trust provider.
    UntrustedRoot = 0x800B0109,
}
