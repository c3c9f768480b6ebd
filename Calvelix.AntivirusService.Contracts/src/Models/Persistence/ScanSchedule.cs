/*
 * Persisted scan schedule with a type, days, hour, minute and enablement timestamps.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class ScanSchedule
    {
        public int Id { get; set; }
        public ScanType Type { get; set; }
        /// <summary>
        /// Days are stored as a string here but appear as DayOfWeek arrays in ScheduledScanUpdated.
        /// </summary>
        public string Days { get; set; } 
        public int Hour { get; set; }
        public int Minute { get; set; }
        public DateTime? EnabledAt { get; set; }
        public DateTime? LastTimeScheduled { get; set; }
    }
}
