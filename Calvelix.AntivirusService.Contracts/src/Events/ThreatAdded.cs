/*
 * Event describing one detected threat: id, malware name, path and type, the scan type and whether
 * it was scheduled, time found, size in bytes, whether it sits inside an archive, and an optional
 * archive correlation id.
 */
using Calvelix.AntivirusService.Contracts.Models;
using System;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ThreatAdded
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Type { get; set; }
        public ScanType ScanType { get; set; }
        public DateTime FoundTime { get; set; }
        public long SizeInBytes { get; set; }
        public bool IsScheduledScan { get; set; }
        public Guid? ArchiveCorrelationId { get; set; }
        public bool IsInArchive { get; set; }
    }
}
