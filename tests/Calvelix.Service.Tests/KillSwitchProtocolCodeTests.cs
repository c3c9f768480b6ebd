using Calvelix.Service.Features.KillSwitch.Mappers;
using Calvelix.Service.Features.LeakProtection.Callbacks;
using Calvelix.Service.Features.LeakProtection.Protectors;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The protocol code that the kill switch and leak protection hand to the native firewall.
/// </summary>
public class KillSwitchProtocolCodeTests
{
    [Fact]
    public void EachProtocol_MapsToItsFirewallCode()
    {
        Assert.Equal(0, VpnProtocol.Automatic.ToVpnProtocolCode());
        Assert.Equal(2, VpnProtocol.OpenVpnTcp.ToVpnProtocolCode());
        Assert.Equal(3, VpnProtocol.OpenVpnUdp.ToVpnProtocolCode());
        Assert.Equal(5, VpnProtocol.WireGuard.ToVpnProtocolCode());
    }

    [Fact]
    public async Task OpenVpnOverUdp_EnablesLeakProtectionForUdp()
    {
        var protocol = Substitute.For<IVpnProtocolStrategy>();
        protocol.Protocol.Returns(VpnProtocol.OpenVpnUdp);
        ProtocolCallbacks? inner = null;
        protocol.WithCallbacks(Arg.Do<ProtocolCallbacks>(c => inner = c));
        var leakProtector = Substitute.For<ILeakProtector>();
        var decorator = new OpenVpnLeakProtectionDecorator(protocol, leakProtector, Substitute.For<IVpnConnectionContext>(),
            Substitute.For<INetworkChecker>(), new Location { IpAddress = "192.0.2.7" });
        decorator.WithCallbacks(ProtocolCallbacks.Empty);

        await inner!.StateChangedCallback(new VpnStateChanged { State = ProtocolVpnState.Connected });

        await leakProtector.Received(1).EnableCalvelixLeakProtection(VpnProtocol.OpenVpnUdp, "192.0.2.7", "192.0.2.7",
            Arg.Any<LeakProtectorCallbacks>(), Arg.Any<CancellationToken>());
    }
}
