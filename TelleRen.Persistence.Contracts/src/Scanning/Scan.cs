/*
 * Record of one scan run: its type, optional schedule link, timing, file count and abort or
 * start-failure flags.
 */
namespace TelleRen.Persistence.Contracts.Scanning;

public record Scan
{
    public int Id { get; set; }

    public int? ScheduleId { get; set; }

    public ScanType Type { get; set; }

    public DateTime StartDate { get; set; }

    /// <summary>
    /// Nullable, so a scan with no end time can be stored.
    /// </summary>
    public DateTime? EndDate { get; set; }

    public long FilesScanned { get; set; }

    public bool WasAborted { get; set; }

    public bool FailedToStart { get; set; }
}
