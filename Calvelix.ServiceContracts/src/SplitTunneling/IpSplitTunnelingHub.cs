namespace Calvelix.ServiceContracts.SplitTunneling;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class IpSplitTunnelingHub
{
    public const string EndpointName = HubNames.IpSplitTunnelHub;
}
