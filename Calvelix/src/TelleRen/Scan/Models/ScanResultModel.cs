/*
 * Record of a scan outcome holding counts, elapsed time and status flags, each required at
 * creation, with FoundThreats computed from the threat count.
 */
using System;

namespace TelleRen.Scan.Models;

public record ScanResultModel
{
    public required long TotalFilesScanned { get; init; }
    public required long TotalThreatsFound { get; init; }
    public required TimeSpan TimePassed { get; init; }
    public required bool WasCancelled { get; init; }
    public required bool IsSystemAction { get; init; }
    public required bool FailedToCancel { get; init; }
    public required bool FailedToStart { get; init; }
    public required bool WasScheduled { get; init; }

    /// <summary>
    /// True only for a positive count: 1 gives true, while 0 or a negative value gives false.
    /// </summary>
    public bool FoundThreats => TotalThreatsFound > 0;
}
