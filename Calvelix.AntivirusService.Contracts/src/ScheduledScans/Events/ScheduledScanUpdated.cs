/*
 * Event describing a changed scheduled scan: its id, scan type, weekdays, hour, minute and enabled
 * flag, with Days as DayOfWeek values rather than ScanSchedule's string.
 */
using Calvelix.AntivirusService.Contracts.Models;
using System;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events
{
    public class ScheduledScanUpdated
    {
        public int ScheduledScanId { get; set; }
        public ScanType ScanType { get; set; }
        public DayOfWeek[] Days { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public bool IsEnabled { get; set; }
    }
}
