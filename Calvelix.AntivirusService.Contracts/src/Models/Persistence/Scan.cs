/*
 * Persisted scan record with an id, an optional schedule, type, start and end dates, file count
 * and outcome flags.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class Scan
    {
        public int Id { get; set; }
        public int? ScheduleId { get; set; }
        public ScanType Type { get; set; }
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Nullable, so a scan can be stored before it has an end date.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public int FilesScanned { get; set; }
        public bool WasAborted { get; set; }
        public bool FailedToStart { get; set; }
    }
}
