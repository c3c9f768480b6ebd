/*
 * Mutable outcome of a scan run: completion time, files scanned, duration, threats found, and
 * abort or start-failure flags, the same values that FileScanCompleted carries.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class ScanResult
    {
        public DateTime CompletedAt { get; set; }
        public int FilesScanned { get; set; }
        public TimeSpan TimePassed { get; set; }
        public int TotalThreatsFound { get; set; }
        public bool WasAborted { get; set; }
        public bool FailedToStart { get; set; }
    }
}
