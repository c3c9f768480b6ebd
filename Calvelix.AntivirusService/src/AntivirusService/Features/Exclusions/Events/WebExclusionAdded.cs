using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events;

public record WebExclusionAdded : IEvent
{
    /// <summary>
    /// This is the repository-assigned Id, because the handler publishes the stored copy.
    /// </summary>
    public required int Id { get; init; }
    public required string Url { get; init; }
    public required string Domain { get; init; }
    public required WebExclusionType Type { get; init; }
    public required bool ShouldNotifyWhenAdded { get; init; }
}
