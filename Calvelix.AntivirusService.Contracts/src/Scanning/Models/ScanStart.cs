/*
 * Scan-start record whose every value comes through one constructor with get-only properties; null
 * paths become empty.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public record ScanStart
{
    public ScanStart(string[] paths, ScanType type, int? scheduleId, DateTime startedAt)
    {
        // Turning null into an empty array lets readers enumerate Paths without a null check.
        Paths = paths ?? [];
        Type = type;
        ScheduleId = scheduleId;
        StartedAt = startedAt;
    }

    public string[] Paths { get; }
    
    public ScanType Type { get; }
    
    public int? ScheduleId { get; }
    
    public DateTime StartedAt { get; }
}
