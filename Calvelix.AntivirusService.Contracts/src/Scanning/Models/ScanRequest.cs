/*
 * Scan request with get-only properties; Paths is never null, as a null array becomes empty.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public record ScanRequest
{
    /// <summary>
    /// Chains to the main constructor with an empty path array.
    /// </summary>
    public ScanRequest(ScanType type, int? scheduleId, bool isMissedSchedule = false)
        : this([], type, scheduleId, isMissedSchedule)
    {
    }

    public ScanRequest(string[] paths, ScanType type, int? scheduleId, bool isMissedSchedule = false)
    {
        Paths = paths ?? [];
        Type = type;
        ScheduleId = scheduleId;
        IsMissedSchedule = isMissedSchedule;
    }

    /// <summary>
    /// Record equality compares this array by reference, not by its contents.
    /// </summary>
    public string[] Paths { get; }

    public ScanType Type { get; }

    public int? ScheduleId { get; }

    public bool IsMissedSchedule { get; }
}
