/*
 * Immutable record describing one scan run: its type, start and optional end time, number of files
 * scanned and outcome flags.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public record Scan
{
    public int Id { get; init; }
    /// <summary>
    /// Null when the scan is not tied to a schedule.
    /// </summary>
    public int? ScheduleId { get; init; }
    public ScanType Type { get; init; }
    public DateTime StartDate { get; init; }
    public DateTime? EndDate { get; init; }
    public long FilesScanned { get; init; }
    public bool WasAborted { get; init; }
    public bool FailedToStart { get; init; }
}
