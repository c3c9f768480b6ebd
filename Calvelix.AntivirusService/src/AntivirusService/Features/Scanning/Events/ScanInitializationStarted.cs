/*
 * Immutable record for the start of scan initialization, implementing IEvent; every property must
 * be set at construction.
 */
using System;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public record ScanInitializationStarted : IEvent
{
    public required ScanType ScanType { get; init; }
    /// <summary>
    /// Nullable, so null is a valid value for this required property.
    /// </summary>
    public required int? ScheduleId { get; init; }
    public required bool IsScheduleMissed { get; init; }
    public required DateTime StartedAt { get; init; }
    public required int ScanId { get; init; }
}
