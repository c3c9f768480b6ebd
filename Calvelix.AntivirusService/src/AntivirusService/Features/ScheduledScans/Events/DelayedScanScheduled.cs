/*
 * Event announcing that the scan with this Id is delayed until DelayedUntil.
 */
using System;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public record DelayedScanScheduled : IEvent
{
    public required int Id { get; init; }

    public required DateTimeOffset DelayedUntil { get; init; }
}
