/*
 * A record whose only property, MalwareName, is required and init-only.
 */
namespace TelleRen.Core.Contracts.RealtimeProtection.Events;

public record BehaviorThreatFound
{
    public required string MalwareName { get; init; }
}
