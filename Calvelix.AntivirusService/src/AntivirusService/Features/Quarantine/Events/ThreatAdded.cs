/*
 * Mutable threat description with public setters, filled by its creator and copied field by field
 * by ThreatAddedMapper.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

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
}
