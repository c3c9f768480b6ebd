/*
 * Event payload describing one detected threat: where it was found, what it is, when (UTC), and
 * which source found it.
 */
namespace TelleRen.Core.Contracts.Common.Events;

public record ThreatFound
{
    public required string FilePath { get; init; }
    public required string ThreatName { get; init; }
    public required string ThreatType { get; init; }
    public required DateTime FoundTimeUtc { get; init; }
    public required bool FoundByRealtimeProtection { get; init; }
    /// <summary>
    /// Must be set because it is required, but it may be set to null.
    /// </summary>
    public required int? ScanId { get; init; }
}
