/*
 * Event with no payload; being a class, not a record, two instances compare by reference.
 */
using Calvelix.Messaging;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public class WebContentBlockerDnsErrorOccured : IEvent
{
}
