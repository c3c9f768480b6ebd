/*
 * Messaging event that carries the license type it concerns, required at creation.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events;

public record LicenseIsExpiring : IEvent
{
    public required LicenseType LicenseType { get; init; }
}
