namespace Calvelix.ServiceContracts.VpnMessageBridge;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class VpnMessageBridgeHub
{
    public const string EndpointName = HubNames.VpnMessageBridgeHub;
}
