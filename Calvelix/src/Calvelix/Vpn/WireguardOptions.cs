namespace Calvelix.VPN;

/// <summary>
/// The app's WireGuard settings (section "WireguardOptions"); the post-quantum experiment's B
/// variant overrides IsPostQuantumSecureEnabled.
/// </summary>
public record WireguardOptions
{
    public required bool IsPostQuantumSecureEnabled { get; init; }
}
