namespace Calvelix.AntivirusService.Contracts.Settings.Hubs;

/// <summary>
/// Client side of the hub proxy; the service calls nothing on it, its events come through the
/// message bridge.
/// </summary>
public interface ISettingsHubClient {
}
