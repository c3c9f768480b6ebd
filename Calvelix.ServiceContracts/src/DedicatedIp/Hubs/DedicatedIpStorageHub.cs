namespace Calvelix.ServiceContracts.DedicatedIp.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class DedicatedIpStorageHub
{
    public const string EndpointName = HubNames.DedicatedIpSensitiveStorageHub;
}
