/*
 * Declares three checks on a file: its signature verification status, its base certificates, and
 * whether a certificate is an extended-validation code-signing certificate for an issuer OID.
 */
using System.Security.Cryptography.X509Certificates;
using Calvelix.Utilities.Security.WinTrust.Enums;

namespace Calvelix.Utilities.Security;

public interface IExtendedValidationCertificateValidator
{
    SignatureVerificationResult GetSignatureVerificationStatus(string fileName);
    X509Certificate2[] GetBaseCertificates(string fileName);
    bool IsCodeSigningCertificateWithExtendedValidation(X509Certificate2 certificate, string issuerOid);
}
