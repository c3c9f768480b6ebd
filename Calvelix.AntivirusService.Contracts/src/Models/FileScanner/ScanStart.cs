/*
 * Immutable record of a scan beginning: its paths, type, optional schedule id and start time.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class ScanStart
    {
        public ScanStart(string[] paths, ScanType type, int? scheduleId, DateTime startedAt)
        {
            // Null paths become an empty array, so Paths is never null, following the same rule as
            // ScanRequest.
            Paths = paths ?? Array.Empty<string>();
            Type = type;
            ScheduleId = scheduleId;
            StartedAt = startedAt;
        }

        public string[] Paths { get; }
        public ScanType Type { get; }
        public int? ScheduleId { get; }
        public DateTime StartedAt { get; }
    }
}
