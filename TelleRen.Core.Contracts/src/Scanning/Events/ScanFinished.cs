/*
 * Reports one scan's outcome: end time, duration, file and threat counts, cancellation, scheduling
 * and error flags, type, id and paths. Every property is required in the initializer.
 */
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Contracts.Scanning.Events;

public record ScanFinished
{
    public required DateTime FinishedAt { get; init; }
    public required TimeSpan TimePassed { get; init; }
    public required long FilesScannedCount { get; init; }
    public required long ThreatsCount { get; init; }
    public required bool WasCancelled { get; init; }
    public required bool WasScheduled { get; init; }
    public required bool WasError { get; init; }
    public required ScanType ScanType { get; init; }
    public required int ScanId { get; init; }
    /// <summary>
    /// Record equality compares this array by reference, not element by element.
    /// </summary>
    public required string[] ScanPaths { get; init; }
}
