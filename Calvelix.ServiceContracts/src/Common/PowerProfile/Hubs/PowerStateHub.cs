namespace Calvelix.ServiceContracts.Common.PowerProfile.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class PowerStateHub
{
    public const string EndpointName = HubNames.PowerStateHub;
}
