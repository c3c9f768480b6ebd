/*
 * Empty IEvent record with no properties, so its type alone conveys the event.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Events;

public record ProxyStatusCheckIntervalPassed : IEvent;
