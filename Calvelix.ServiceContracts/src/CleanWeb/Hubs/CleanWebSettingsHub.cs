namespace Calvelix.ServiceContracts.CleanWeb.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class CleanWebSettingsHub
{
    public const string EndpointName = HubNames.CleanWebSettingsHub;
}
