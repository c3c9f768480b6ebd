/*
 * Recovery step for a missing WireGuard adapter. It names itself and passes the configuration to
 * the base class, and its protocol configuration step does nothing and completes immediately.
 */
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

public class MissingAdapterWireGuardRecovery : WireGuardRecoveryBase
{
    public MissingAdapterWireGuardRecovery(IWireGuardConfiguration configuration)
        : base(configuration)
    {
    }

    public override string Name => "WgAdapterRecover";

    protected override Task ConfigureProtocol(Location location, CancellationToken token)
    {
        return Task.CompletedTask;
    }
}
