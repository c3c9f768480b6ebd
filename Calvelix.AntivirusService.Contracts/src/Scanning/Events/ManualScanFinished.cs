/*
 * Plain settable record of one scan's outcome: file and threat counts, timing, outcome flags, a
 * scan id and the scanned paths.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

public class ManualScanFinished
{
    public DateTime CompletedAt { get; set; }
    public long TotalFilesScanned { get; set; }
    public TimeSpan TimePassed { get; set; }
    public long TotalThreatsFound { get; set; }
    public bool WasCancelled { get; set; }
    public bool FailedToStart { get; set; }
    public bool WasScheduled { get; set; }
    /// <summary>
    /// Computed on each read rather than stored, so it always matches TotalThreatsFound: for
    /// example, 0 gives false and 3 gives true.
    /// </summary>
    public bool AnyThreatsFound => TotalThreatsFound > 0;
    public bool FailedToCancel { get; set; }
    public bool IsSystemAction { get; set; }
    public int ScanId { get; set; }
    public string[] ScanPaths { get; set; }
}
