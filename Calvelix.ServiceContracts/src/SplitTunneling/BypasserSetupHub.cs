namespace Calvelix.ServiceContracts.SplitTunneling;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class BypasserSetupHub
{
    public const string EndpointName = HubNames.BypasserSetupHub;
}
