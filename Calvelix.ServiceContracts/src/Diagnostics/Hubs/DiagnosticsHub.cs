namespace Calvelix.ServiceContracts.Diagnostics.Hubs;

/// <summary>
/// The name under which the service registers this hub.
/// </summary>
public static class DiagnosticsHub
{
    public const string EndpointName = HubNames.DiagnosticsHub;
}
