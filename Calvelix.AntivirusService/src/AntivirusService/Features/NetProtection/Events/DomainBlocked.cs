using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

/// <summary>
/// Like the other blocked events, names the process by both id and path.
/// </summary>
public record DomainBlocked : IEvent
{
    public required string Domain { get; init; }
    public required int ProcessId { get; init; }
    public required string ProcessPath { get; init; }
}
