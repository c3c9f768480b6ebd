/*
 * Mutable result bag; unset members keep type defaults: zero counts, false flags,
 * DateTime.MinValue.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public class ScanResult
{
    public DateTime CompletedAt { get; set; }

    public int FilesScanned { get; set; }

    public TimeSpan TimePassed { get; set; }

    public int TotalThreatsFound { get; set; }

    public bool WasAborted { get; set; }
    
    public bool FailedToStart { get; set; }

    public bool WasScheduled { get; set; }
}
