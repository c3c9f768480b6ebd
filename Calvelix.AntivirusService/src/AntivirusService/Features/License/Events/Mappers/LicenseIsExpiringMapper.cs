/*
 * Converts the service's internal licence-expiring event into the contract event type, carrying
 * only the licence type across.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events.Mappers;

public class LicenseIsExpiringMapper : EventMapper<LicenseIsExpiring, Contracts.License.Events.LicenseIsExpiring>
{
    /// <summary>
    /// The base EventMapper calls this with the internal event; it copies the already-external
    /// licence type unchanged.
    /// </summary>
    protected override Contracts.License.Events.LicenseIsExpiring MapInternal(LicenseIsExpiring @event)
    {
        return new Contracts.License.Events.LicenseIsExpiring { LicenseType = @event.LicenseType };
    }
}
