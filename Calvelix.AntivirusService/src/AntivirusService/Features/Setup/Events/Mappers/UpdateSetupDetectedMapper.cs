/*
 * Maps the internal UpdateSetupDetected event to the contract event in the Update contracts
 * namespace. The license type and the root-certificate approval flag are assigned straight across,
 * with no conversion.
 */
using Calvelix.AntivirusService.Contracts.Update.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.Setup.Events.Mappers;

public class UpdateSetupDetectedMapper : EventMapper<UpdateSetupDetected, Contracts.Update.Events.UpdateSetupDetected>
{
    protected override Contracts.Update.Events.UpdateSetupDetected MapInternal(UpdateSetupDetected @event)
    {
        return new Contracts.Update.Events.UpdateSetupDetected
        {
            LicenseType = @event.LicenseType,
            IsRootCertificateApproved = @event.IsRootCertificateApproved,
        };
    }
}
