namespace Calvelix.ServiceContracts.SplitTunneling;

/// <summary>
/// Client side of the app split tunnel hub; the service calls nothing on it.
/// </summary>
public interface IAppSplitTunnelHubClient
{
}
