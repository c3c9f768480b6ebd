using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Contracts.Exclusions.Events;

/// <summary>
/// Raised when a website exclusion is added; ShouldNotifyWhenAdded controls whether the client is
/// notified.
/// </summary>
public record WebExclusionAdded
{
    public required int Id { get; init; }

    public required string Url { get; init; }

    public required string Domain { get; init; }

    public required WebExclusionType Type { get; init; }

    public required bool ShouldNotifyWhenAdded { get; init; }
}
