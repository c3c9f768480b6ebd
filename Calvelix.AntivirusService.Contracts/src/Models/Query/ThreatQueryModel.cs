/*
 * Threat query result holding Threat's fields, with the id named ThreatId and without status or
 * scan id, plus the scan type and whether that scan was scheduled.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Query
{
    public class ThreatQueryModel
    {
        public int ThreatId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Type { get; set; }
        public bool IsMarkedForDeletion { get; set; }
        public DateTime FoundDate { get; set; }
        public string QuarantinePath { get; set; }
        /// <summary>
        /// ThreatAdded carries the same pair of values, with the scheduled flag named
        /// IsScheduledScan.
        /// </summary>
        public ScanType ScanType { get; set; }
        public bool IsScanScheduled { get; set; }
        public long SizeInBytes { get; set; }
        public bool WasReviewed { get; set; }
        public string QuarantineItemId { get; set; }
    }
}
