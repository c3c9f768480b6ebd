/*
 * Record with settable properties that reports one schedule's scan type, days, hour, minute and
 * enabled state.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

public record ScanScheduleUpdated
{
    public int ScheduledScanId { get; set; }
    public ScanType ScanType { get; set; }
    /// <summary>
    /// This stays null unless it is assigned, because it has neither an initializer nor the
    /// required modifier.
    /// </summary>
    public DayOfWeek[] Days { get; set; }
    public int Hour { get; set; }
    public int Minute { get; set; }
    public bool IsEnabled { get; set; }
}
