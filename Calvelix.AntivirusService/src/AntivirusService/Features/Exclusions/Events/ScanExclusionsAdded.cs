using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events;

/// <summary>
/// Reports a whole batch of added exclusions in one event.
/// </summary>
public record ScanExclusionsAdded : IEvent
{
    public required ScanExclusion[] AddedExclusions { get; init; }
}
