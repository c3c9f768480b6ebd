/*
 * Immutable event naming a quarantined item's id, original file path and SHA-256.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class ThreatMovedToQuarantine(
    string id,
    string filePath,
    string sha256)
    : IEvent
{
    public string Id { get; } = id;

    public string FilePath { get; } = filePath;

    public string Sha256 { get; } = sha256;
}
