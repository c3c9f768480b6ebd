/*
 * Immutable record of a certificate's domain and thumbprint, with a process ID and path.
 */
namespace TelleRen.Core.Contracts.NetProtection.Events;

public record InvalidCertificateDetected(
    string CertificateDomain,
    string CertificateThumbprint,
    int ProcessId,
    string ProcessPath);
