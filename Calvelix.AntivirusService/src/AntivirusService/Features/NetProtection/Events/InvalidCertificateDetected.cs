using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record InvalidCertificateDetected : IEvent
{
    public required string CertificateDomain { get; init; }
    /// <summary>
    /// Carries the domain and thumbprint, not the certificate itself.
    /// </summary>
    public required string CertificateThumbprint { get; init; }
    public required int ProcessId { get; init; }
    public required string ProcessPath { get; init; }
}
