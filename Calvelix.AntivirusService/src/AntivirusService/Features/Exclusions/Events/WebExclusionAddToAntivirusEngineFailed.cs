using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events;

/// <summary>
/// Published when the engine refused a web exclusion that was already stored.
/// </summary>
public record WebExclusionAddToAntivirusEngineFailed : IEvent
{
    public required string Url { get; init; }
    public required WebExclusionType ExclusionType { get; init; }
    public required Exception Exception { get; init; }
}
