/*
 * Holds two scheduling delays: one before scheduling starts and one after a scan completes.
 */
using System;

namespace Calvelix.AntivirusService.ScheduledScans.Options
{
    public class ScheduledScanOptions
    {
        public TimeSpan SchedulingStartDelay { get; set; }

        public TimeSpan AfterScanCompletedScheduleDelay { get; set; }
    }
}
