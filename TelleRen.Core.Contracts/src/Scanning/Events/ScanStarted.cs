/*
 * Announces a scan's paths, type, start time and id. ScheduleId is required, yet null is allowed.
 */
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Contracts.Scanning.Events;

public record ScanStarted
{
    public required string[] Paths { get; init; }
    public required ScanType Type { get; init; }
    public required int? ScheduleId { get; init; }
    public required DateTime StartedAt { get; init; }
    public required int ScanId { get; init; }
}
