/*
 * Messaging event reporting an update, with the resulting license type required at creation.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events;

public record LicenseUpdated : IEvent
{
    public required LicenseType LicenseType { get; init; }
}
