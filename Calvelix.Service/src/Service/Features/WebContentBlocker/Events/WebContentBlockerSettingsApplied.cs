/*
 * Event holding two settings objects, Settings and PreviousSettings; both are required at
 * construction, so each event carries both values.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Events;

public record WebContentBlockerSettingsApplied : IEvent
{
    public required WebContentBlockerSettings Settings { get; init; }
    public required WebContentBlockerSettings PreviousSettings { get; init; }
}
