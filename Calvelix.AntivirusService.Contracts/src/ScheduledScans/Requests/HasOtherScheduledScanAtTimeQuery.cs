/*
 * Query for whether a scheduled scan other than ScheduledScanId is set at the given hour, minute
 * and days.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Requests
{
    public class HasOtherScheduledScanAtTimeQuery
    {
        public int ScheduledScanId { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }
        public DayOfWeek[] Days { get; set; }
    }
}
