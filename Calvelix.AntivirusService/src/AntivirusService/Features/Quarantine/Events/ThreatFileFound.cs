/*
 * Immutable record of a detected threat file: its path, malware name and type, the detection time
 * (named as UTC) and whether real-time protection found it.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class ThreatFileFound(
    string filePath, 
    string malwareName, string malwareType, DateTime foundTimeUtc,
    bool foundByRealtimeProtection) 
    : IEvent
{
    public string FilePath { get; } = filePath;

    public string MalwareName { get; } = malwareName;

    public string MalwareType { get; } = malwareType;

    public DateTime FoundTimeUtc { get; } = foundTimeUtc;

    public bool FoundByRealtimeProtection { get; } = foundByRealtimeProtection;
}
