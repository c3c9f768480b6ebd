namespace Calvelix.ServiceContracts.FeaturesAvailability.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class FeatureHub
{
    public const string EndpointName = HubNames.FeatureHub;
}
