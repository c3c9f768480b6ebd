/*
 * Describes a threat found for a scan, tied to a quarantine item id and SHA-256.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Quarantine.Events;

public class UnsynchronizedThreatDetected : IEvent
{
    /// <summary>
    /// Every property is required and init-only, so an object initializer must set all seven and
    /// the event cannot change afterwards.
    /// </summary>
    public required int ScanId { get; init; }

    public required DateTime FoundDate { get; init; }

    public required string Name { get; init; }

    public required string Path { get; init; }

    public required string Type { get; init; }

    public required string QuarantineItemId { get; init; }

    public required string Sha256 { get; init; }
}
