using Calvelix.Service.Features.KillSwitch.Mappers;
using Calvelix.ServiceContracts.VPN.Models;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The protocol code that the kill switch hands to the native firewall.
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
}
