/*
 * Recovers a WireGuard connection by replacing its keys, then rebuilding the stored configuration
 * for the given location with the new keypair. The configurator builds the config and keeps the
 * DNS value from the current configuration, or passes null when there is none. The result is
 * written back through the same configuration object that is also handed to the base class.
 */
using NLog;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

public class KeysRefreshWireGuardRecovery : WireGuardRecoveryBase
{
    private readonly IWireguardKeys _wireguardKeys;
    private readonly IWireGuardConfiguration _configuration;
    private readonly IWireguardConfigurator _configurator;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public KeysRefreshWireGuardRecovery(IWireguardKeys wireguardKeys, IWireGuardConfiguration configuration, IWireguardConfigurator configurator)
        : base(configuration)
    {
        _wireguardKeys = wireguardKeys;
        _configuration = configuration;
        _configurator = configurator;
    }

    public override string Name => "WgNewKeysReconfigure";

    protected override async Task ConfigureProtocol(Location location, CancellationToken token)
    {
        _logger.Info($"Refreshing keys due to self-heal");
        // Keys are refreshed before the rebuild because Build reads the keypair through the same
        // keys service.
        await _wireguardKeys.RefreshKeysForSelfHeal(token);

        await UpdateWireguardConfiguration(location, token);
    }

    private async Task UpdateWireguardConfiguration(Location location, CancellationToken token)
    {
        var wireguardConfig = await _configurator.Build(location, _configuration.WireguardConfig?.Dns, string.Empty, token);
        _configuration.SetConfiguration(wireguardConfig);
    }
}
