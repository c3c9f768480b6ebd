/*
 * Event summarising a finished file scan: completion time, files scanned, duration, threats found,
 * and abort or start-failure flags.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class FileScanCompleted
    {
        public DateTime CompletedAt { get; set; }
        public int TotalFilesScanned { get; set; }
        public TimeSpan TimePassed { get; set; }
        public int TotalThreatsFound { get; set; }
        public bool WasAborted { get; set; }
        public bool FailedToStart { get; set; }
        /// <summary>
        /// True only when TotalThreatsFound is above zero, so a count of 0 gives false.
        /// </summary>
        public bool AnyThreatsFound => TotalThreatsFound > 0;
    }
}
