/*
 * Immutable record of one event's start moment and how long it lasted.
 */
using System;

namespace Calvelix.Persistence.Contracts.VpnSessionAnalytics;

public record NonetEvent
{
    public required DateTimeOffset StartedAt { get; init; }
    public required TimeSpan Duration { get; init; }
}
