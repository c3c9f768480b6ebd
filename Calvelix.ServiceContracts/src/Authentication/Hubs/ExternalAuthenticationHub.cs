namespace Calvelix.ServiceContracts.Authentication.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class ExternalAuthenticationHub
{
    public const string EndpointName = HubNames.ExternalAuthenticationHub;
}
