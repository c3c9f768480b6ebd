/*
 * Converts the internal full-license-detected event into its contract counterpart. The event
 * carries no data, so the mapper only creates an empty contract instance.
 */
using Calvelix.AntivirusService.Contracts.License.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events.Mappers;

public class LicenseUpdateToFullDetectedMapper : EventMapper<LicenseUpdateToFullDetected, Contracts.License.Events.LicenseUpdateToFullDetected>
{
    protected override Contracts.License.Events.LicenseUpdateToFullDetected MapInternal(LicenseUpdateToFullDetected @event)
    {
        return new Contracts.License.Events.LicenseUpdateToFullDetected();
    }
}
