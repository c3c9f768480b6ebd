namespace Calvelix.ServiceContracts.WebContentBlocker.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class TwoFactorAuthenticationHub
{
    public const string EndpointName = HubNames.TwoFactorAuthenticationHub;
}
