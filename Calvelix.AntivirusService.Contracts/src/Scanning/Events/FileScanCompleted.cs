/*
 * Describes a finished file scan through timing, counts and independent outcome flags, all
 * settable separately.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Events;

public class FileScanCompleted
{
    public DateTime CompletedAt { get; set; }

    public long TotalFilesScanned { get; set; }

    public TimeSpan TimePassed { get; set; }

    public long TotalThreatsFound { get; set; }

    public bool WasCancelled { get; set; }
    
    public bool FailedToStart { get; set; }
    
    public bool WasScheduled { get; set; }
    
    /// <summary>
    /// Computed from TotalThreatsFound rather than stored, so 0 gives false and 3 gives true.
    /// </summary>
    public bool AnyThreatsFound => TotalThreatsFound > 0;

    public bool FailedToCancel { get; set; }
    
    public bool IsSystemAction { get; set; }

    public int ScanId { get; set; }
}
