/*
 * Lists outcomes of verifying a file's signature, from success to error.
 */
namespace Calvelix.Utilities.Security.WinTrust.Enums;

public enum SignatureVerificationResult
{
    Success,
    NotSigned,
    Disallowed,
    NotTrusted,
    Error
}
