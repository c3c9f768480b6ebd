/*
 * Maps the internal RootCertificateApproveDetected event to the client contract event of the same
 * name; the client event is built empty, so nothing is copied.
 */
using Calvelix.AntivirusService.Messaging;
using ClientEvent = Calvelix.AntivirusService.Contracts.Settings.Events;

namespace Calvelix.AntivirusService.Features.Settings.Events.Mappers;

public class RootCertificateApproveDetectedMapper : EventMapper<RootCertificateApproveDetected, ClientEvent.RootCertificateApproveDetected>
{
    protected override ClientEvent.RootCertificateApproveDetected MapInternal(RootCertificateApproveDetected @event)
    {
        return new ClientEvent.RootCertificateApproveDetected();
    }
}
