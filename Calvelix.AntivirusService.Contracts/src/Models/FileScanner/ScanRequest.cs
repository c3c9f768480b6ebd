/*
 * Immutable request to scan given paths with a scan type, optionally tied to a schedule and
 * flagged as a missed schedule.
 */
namespace Calvelix.AntivirusService.Contracts.Models.FileScanner;

public class ScanRequest
{
    public ScanRequest(string[] paths, ScanType type, int? scheduleId, bool isMissedSchedule)
    {
        // A null paths argument becomes an empty array, so Paths is never null.
        Paths = paths ?? System.Array.Empty<string>();
        Type = type;
        ScheduleId = scheduleId;
        IsMissedSchedule = isMissedSchedule;
    }

    public string[] Paths { get; }
    public ScanType Type { get; }
    public int? ScheduleId { get; }
    public bool IsMissedSchedule { get; }
}
