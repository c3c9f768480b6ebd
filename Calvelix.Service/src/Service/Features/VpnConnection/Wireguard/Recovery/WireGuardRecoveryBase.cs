/*
 * Base for WireGuard recovery steps. The public parameterless ConfigureProtocol reads the location
 * from the current WireGuard configuration and hands it to the protected overload that each
 * subclass implements.
 */
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Models;


namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

public abstract class WireGuardRecoveryBase : IProtocolRecovery
{
    private readonly IWireGuardConfiguration _configuration;

    public abstract string Name { get; }

    protected abstract Task ConfigureProtocol(Location location, CancellationToken token);

    protected WireGuardRecoveryBase(IWireGuardConfiguration configuration)
    {
        _configuration = configuration;
    }

    public async Task ConfigureProtocol(CancellationToken token = default)
    {
        Location? location = _configuration.WireguardConfig?.Location;
        // A null configuration and a null location both end here as a ConnectionRecoveryException,
        // so subclasses always get a non-null location.
        if (location == null)
        {
            throw new ConnectionRecoveryException("Missing configuration location");
        }

        await ConfigureProtocol(location, token);
    }
}
