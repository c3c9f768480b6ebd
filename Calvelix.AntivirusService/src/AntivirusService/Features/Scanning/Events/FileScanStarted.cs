/*
 * Immutable record for the start of a scan, implementing IEvent; all four properties are required,
 * and ScheduleId may be null.
 */
using System;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Scanning.Events;

public record FileScanStarted : IEvent
{
    public required ScanType ScanType { get; init; }
    public required int? ScheduleId { get; init; }
    public required DateTime StartedAt { get; init; }
    public required int ScanId { get; init; }
}
