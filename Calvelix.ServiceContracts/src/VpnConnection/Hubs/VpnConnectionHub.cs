namespace Calvelix.ServiceContracts.VpnConnection.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class VpnConnectionHub
{
    public const string EndpointName = HubNames.VpnConnectionHub;
}
