namespace Calvelix.Settings.VpnSettings.AutoConnect.Models;

/// <summary>
/// All three members are required, so every instance sets its SSID and both flags.
/// </summary>
public record NetworkUiModel
{
	/// <summary>SSID of the network</summary>
	public required string NetworkSsid { get; init; }

	/// <summary>Whether the network is marked as Trusted in app settings</summary>
	public required bool IsTrusted { get; init; }

	/// <summary>Whether the network is the current network it's connected to</summary>
	public required bool IsCurrent { get; init; }
}
