/*
 * Event with no payload; its type alone reports a detected change to full.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events;

public record LicenseUpdateToFullDetected : IEvent
{
}
