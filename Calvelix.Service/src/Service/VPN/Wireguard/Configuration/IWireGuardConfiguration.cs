/*
 * Holds a WireGuard configuration and its path. SaveConfiguration has no config parameter, so it
 * depends on state set earlier, for example by SetConfiguration. UpdateAndSaveConfiguration takes
 * the config directly.
 */
using Calvelix.ServiceContracts.VPN.Wireguard;

namespace Calvelix.Service.VPN.Wireguard.Configuration;

public interface IWireGuardConfiguration
{
    WireguardConfig WireguardConfig { get; }
    string ConfigPath { get; }

    Task<string> UpdateAndSaveConfiguration(WireguardConfig conf, CancellationToken token = default);
    void SetConfiguration(WireguardConfig conf);
    Task<string> SaveConfiguration(CancellationToken token = default);
    void DeleteConfiguration();
}
