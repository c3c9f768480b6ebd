/*
 * Describes a scan to start. All six properties are required in the initializer, though ScheduleId
 * may still be set to null.
 */
namespace TelleRen.Core.Contracts.Scanning.Models;

public record StartScanCommand
{
    public required ScanType Type { get; init; }
    public required string[] Paths { get; init; }
    public required int? ScheduleId { get; init; }
    public required bool IsMissedSchedule { get; init; }
    public required DateTime StartDate { get; init; }
    public required int ScanId { get; init; }
}
