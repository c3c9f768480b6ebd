namespace Calvelix.ServiceContracts.WebContentBlocker.Models;

public record WebContentBlockerSettings
{
    public required string DeviceName { get; init; }
    public required bool IsEnabled { get; init; }
    public required bool IsProtected { get; init; }
    public required List<Guid> BlockedWebCategoryIds { get; init; }
}
