/*
 * Converts stored ScanSchedule records into the external ScheduledScanModel and the
 * ScheduledScanUpdated event, and turns an external model into a CronSchedule. Days are stored as
 * one string of day names separated by semicolons, and both conversions from storage parse it with
 * ParseDaysOfWeek.
 */
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Mappers;

public static class ScheduledScanModelMapper
{
    public static ScheduledScanModel ToExternal(this ScanSchedule scanSchedule) => new()
    {
        Id = scanSchedule.Id,
        Days = ParseDaysOfWeek(scanSchedule.Days).OrderBy(d => d).ToArray(),
        Hour = scanSchedule.Hour,
        Minute = scanSchedule.Minute,
        ScanType = scanSchedule.Type.ToExternal(),
        IsEnabled = scanSchedule.EnabledAt.HasValue,
    };

    public static ScheduledScanUpdated ToScheduledScanUpdated(this ScanSchedule scanSchedule) => new(
        scanSchedule.Id,
            scanSchedule.Type.ToExternal(),
        ParseDaysOfWeek(scanSchedule.Days),
        scanSchedule.Hour,
        scanSchedule.Minute,
        scanSchedule.EnabledAt.HasValue
        );

    /// <summary>
    /// For example, "Friday;Monday" gives [Friday, Monday]. Enum.Parse throws on any token that is
    /// not a DayOfWeek name or number, so one bad token fails the whole mapping.
    /// </summary>
    public static DayOfWeek[] ParseDaysOfWeek(string daysOfWeek) => daysOfWeek
        .Split(';')
        .Select(d => (DayOfWeek)Enum.Parse(typeof(DayOfWeek), d))
        .ToArray();

    public static CronSchedule ToCronSchedule(this ScheduledScanModel scan) =>
        new (scan.Hour, scan.Minute, scan.Days);
}
