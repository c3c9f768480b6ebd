/*
 * Persisted threat model with a three-state ThreatStatus; each threat records where and when it
 * was found, its size, its quarantine location and item id, a deletion mark and a review flag.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    /// <summary>
    /// New is zero, so a status that has not been set reads as New.
    /// </summary>
    public enum ThreatStatus
    {
        New = 0,
        Ignored,
        Resolved
    }

    public class Threat
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a threat can exist without a scan id.
        /// </summary>
        public int? ScanId { get; set; }
        public DateTime FoundDate { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Type { get; set; }
        public ThreatStatus Status { get; set; }
        public bool IsMarkedForDeletion { get; set; }
        public string QuarantinePath { get; set; }
        public string QuarantineItemId { get; set; }
        public long SizeInBytes { get; set; }
        public bool WasReviewed { get; set; }
    }
}
