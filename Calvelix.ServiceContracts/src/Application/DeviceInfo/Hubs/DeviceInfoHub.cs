namespace Calvelix.ServiceContracts.Application.DeviceInfo.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class DeviceInfoHub
{
    public const string EndpointName = HubNames.DeviceInfoHub;
}
