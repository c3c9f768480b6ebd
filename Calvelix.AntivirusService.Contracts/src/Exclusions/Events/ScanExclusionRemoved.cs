namespace Calvelix.AntivirusService.Contracts.Exclusions.Events;

/// <summary>
/// Names the removed exclusion by its path alone.
/// </summary>
public record ScanExclusionRemoved
{
    public required string FilePath { get; init; }
}
