namespace Calvelix.ServiceContracts.WebContentBlocker.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class WebContentBlockerHub
{
    public const string EndpointName = HubNames.WebContentBlockerHub;
}
