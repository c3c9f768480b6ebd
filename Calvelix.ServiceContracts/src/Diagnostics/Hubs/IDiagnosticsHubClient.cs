namespace Calvelix.ServiceContracts.Diagnostics.Hubs;

/// <summary>
/// Client side of the diagnostics hub; the service calls nothing on it, its events come through the
/// message bridge.
/// </summary>
public interface IDiagnosticsHubClient
{
}
