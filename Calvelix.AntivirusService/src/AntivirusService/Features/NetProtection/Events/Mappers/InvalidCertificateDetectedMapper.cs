/*
 * Converts an internal InvalidCertificateDetected event to its contract message, copying the
 * certificate's domain and thumbprint plus the process id and path; no value is checked or altered
 * on the way.
 */
using Messaging = Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events.Mappers;

internal class InvalidCertificateDetectedMapper : Messaging.EventMapper<InvalidCertificateDetected, Contracts.NetProtection.Events.InvalidCertificateDetected>
{
    protected override Contracts.NetProtection.Events.InvalidCertificateDetected MapInternal(InvalidCertificateDetected @event) =>
        new()
        {
            CertificateDomain = @event.CertificateDomain,
            CertificateThumbprint = @event.CertificateThumbprint,
            ProcessId = @event.ProcessId,
            ProcessPath = @event.ProcessPath
        };
}
