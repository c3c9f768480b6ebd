using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events;

/// <summary>
/// Published when the engine failed to drop a web exclusion that was removed from storage.
/// </summary>
public record WebExclusionRemoveFromAntivirusEngineFailed : IEvent
{
    public required string Url { get; init; }
    public required WebExclusionType ExclusionType { get; init; }
    public required Exception Exception { get; init; }
}
