using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.VPN.Wireguard;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.ServiceContracts.VPN.Models;


namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

// That's a new approach which is going to resolve new server ip
// immediately, then load a new endpoint to the wireguard config,
// set the wireguard config in memory to mitigate unnecessary reads
public class NewServerWireGuardRecovery
    : WireGuardRecoveryBase
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IResolverViaAnycast _dnsResolver;
    private readonly IWireGuardConfiguration _configuration;
    private readonly IWireguardConfigurator _configurator;
    private readonly WireguardOptions _options;

    public NewServerWireGuardRecovery(
        IResolverViaAnycast dnsResolver,
        IWireGuardConfiguration configuration,
        IWireguardConfigurator configurator,
        WireguardOptions options)
        : base(configuration)
    {
        _dnsResolver = dnsResolver;
        _configuration = configuration;
        _options = options;
        _configurator = configurator;
    }

    public override string Name => "WgNewServerReconfigure";

    /// <summary>
    /// Loops until the resolver returns a non-empty address that differs from the current one, so a
    /// failed or unchanged lookup is retried rather than reconnecting to the same server. Only
    /// cancellation of the token ends the loop without a new address.
    /// </summary>
    protected override async Task ConfigureProtocol(Location location, CancellationToken token)
    {
        _logger.Info("Changing server due to selfheal.");
        string? newIp = null;

        // Check for the task to be canceled (e.g., timeout or user cancellation)
        while (string.IsNullOrEmpty(newIp) || newIp == location.IpAddress)
        {
            token.ThrowIfCancellationRequested();

            try
            {
                // A transit location's connection name is used for the lookup, while the address
                // passed is still the current endpoint's.
                var connectionName = location.TransitLocation == null ? location.ConnectionName : location.TransitLocation.ConnectionName;
                newIp = await _dnsResolver.Resolve(location.IpAddress, connectionName, token); // Attempt DNS resolution
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to resolve new connection");
                // Any resolver failure other than the token's cancellation is swallowed so the
                // loop keeps trying.
                newIp = null; // Reset to null in case of failure
            }

            // Wait some time to avoid overloading the service
            await Task.Delay(_options.PauseAfterResolveBeforeReconnectToNewServer, token);
        }

        // Mutates the shared location instance that the current configuration holds, before the
        // new config is built from it.
        location.IpAddress = newIp;

        await UpdateWireguardConfiguration(location, token);
    }

    private async Task UpdateWireguardConfiguration(Location location, CancellationToken token)
    {
        // Keeps the DNS of the current in-memory config, if any, so only the endpoint changes.
        var config = await _configurator.Build(location, _configuration.WireguardConfig?.Dns, string.Empty, token);
        _configuration.SetConfiguration(config);
    }
}
