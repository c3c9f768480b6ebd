using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Exclusions.Events;

/// <summary>
/// Identifies the removed exclusion by file path only, like RemoveScanExclusionCommand.
/// </summary>
public record ScanExclusionRemoved : IEvent
{
    public required string FilePath { get; init; }
}
