namespace Calvelix.ServiceContracts.RestrictedMode.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class RestrictedModeHub
{
    public const string EndpointName = HubNames.RestrictedModeHub;
}
