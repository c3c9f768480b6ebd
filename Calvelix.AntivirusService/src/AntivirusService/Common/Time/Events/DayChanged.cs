/*
 * Carries no data; it only signals that the day has changed.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Common.Time.Events;

public class DayChanged : IEvent
{
}
