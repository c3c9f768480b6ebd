using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Contracts.Exclusions.Events;

/// <summary>
/// One event can carry several added exclusions at once.
/// </summary>
public record ScanExclusionsAdded
{
    public required ScanExclusion[] AddedExclusions { get; init; }
}
