namespace Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;

/// <summary>
/// One feature switch sent from the app to the service.
/// </summary>
public record FeatureUpdateModel
{
    public required string Name { get; init; }

    public required bool IsEnabled { get; init; }
}
