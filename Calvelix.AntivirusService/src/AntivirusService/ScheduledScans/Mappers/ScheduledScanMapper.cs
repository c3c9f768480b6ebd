/*
 * Turns a stored scan schedule into either a read model or an update event. Both outputs share the
 * day parser, and a schedule counts as enabled only when EnabledAt has a value.
 */
using System;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Models;
using Calvelix.AntivirusService.ScheduledScans.Events;
using System.Linq;

namespace Calvelix.AntivirusService.ScheduledScans.Mappers
{
    public static class ScheduledScanMapper
    {
        public static ScheduledScanModel MapToScheduledScanModel(ScanSchedule scanSchedule)
        {
            return new ScheduledScanModel()
            {
                Id = scanSchedule.Id,
                Days = ParseDaysOfWeek(scanSchedule.Days).OrderBy(day => day).ToArray(),
                Hour = scanSchedule.Hour,
                Minute = scanSchedule.Minute,
                ScanType = scanSchedule.Type,
                IsEnabled = scanSchedule.EnabledAt.HasValue
            };
        }

        public static ScheduledScanUpdated MapToScheduledScanUpdated(ScanSchedule scanSchedule)
        {
            return new ScheduledScanUpdated(scanSchedule.Id,
                scanSchedule.Type,
                days: ParseDaysOfWeek(scanSchedule.Days),
                hour: scanSchedule.Hour,
                minute: scanSchedule.Minute,
                isEnabled: scanSchedule.EnabledAt.HasValue);
        }

        public static DayOfWeek[] ParseDaysOfWeek(string daysOfWeek)
        {
            // Each ';'-separated name goes through Enum.Parse. "Monday;Friday" gives [Monday,
            // Friday], and an empty segment, such as one from a trailing ';', throws
            // ArgumentException.
            return daysOfWeek.Split(';').Select(x => (DayOfWeek)Enum.Parse(typeof(DayOfWeek), x)).ToArray();
        }
    }
}
