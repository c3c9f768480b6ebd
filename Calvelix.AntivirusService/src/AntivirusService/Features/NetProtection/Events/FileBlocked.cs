using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record FileBlocked : IEvent
{
    public required string Url { get; init; }
    /// <summary>
    /// Unsigned 64-bit, so a size can never be negative.
    /// </summary>
    public required ulong FileSize { get; init; }
    public required string DetectionName { get; init; }
    public required string ContentType { get; init; }
    public required int ProcessId { get; init; }
    public required string ProcessPath { get; init; }
}
