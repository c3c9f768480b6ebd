/*
 * Event with no payload, so only its type signals a failed update.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events;

public record LicenseUpdateFailed : IEvent
{
}
