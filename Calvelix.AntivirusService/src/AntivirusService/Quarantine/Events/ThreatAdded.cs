/*
 * Carries the details of one detected threat as a message, including its file location, type, scan
 * origin, size, and whether it sits inside an archive linked by a correlation id.
 */
using System;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Quarantine.Events
{
    public class ThreatAdded : IEvent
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
