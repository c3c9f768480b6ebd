namespace TelleRen.Persistence.Contracts.FeaturesAvailability;

/// <summary>
/// A feature flag, keyed by Name.
/// </summary>
public class Feature
{
    public string Name { get; set; }

    public bool IsEnabled { get; set; }
}
