/*
 * Immutable record describing one schedule: its scan type, weekdays, hour, minute and enabled
 * flag, all required at creation.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Models;

public record ScheduledScanModel
{
    public required int Id { get; init; }
    public required ScanType ScanType { get; init; }
    /// <summary>
    /// Init-only stops the array from being replaced, but its elements can still be changed.
    /// </summary>
    public required DayOfWeek[] Days { get; init; }
    public required int Hour { get; init; }
    public required int Minute { get; init; }
    public required bool IsEnabled { get; init; }
}
