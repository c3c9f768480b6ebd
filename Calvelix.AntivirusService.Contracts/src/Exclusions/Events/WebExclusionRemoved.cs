using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Contracts.Exclusions.Events;

/// <summary>
/// Raised when a website exclusion is removed; unlike the added event it has no notify flag.
/// </summary>
public class WebExclusionRemoved
{
    public required int Id { get; init; }
    
    public required string Url { get; init; }

    public required string Domain { get; init; }
    
    public required WebExclusionType Type { get; init; }
}
