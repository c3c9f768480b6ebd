namespace Calvelix.ServiceContracts.VpnMessageBridge;

/// <summary>
/// Server side of the message bridge: the client only listens, so it calls nothing here.
/// </summary>
public interface IVpnMessageBridgeHubServer
{
}
