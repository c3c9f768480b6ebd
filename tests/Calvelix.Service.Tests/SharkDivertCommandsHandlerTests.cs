using System.Net;
using Calvelix.Service.Features.Bypasser.Driver;
using Calvelix.Service.Features.Bypasser.Options;
using Calvelix.Service.Firewall.Features.SharkDivert.Commands;
using Calvelix.Service.Firewall.Features.SharkDivert.Commands.Handler;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.SplitTunnel;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The split-tunnel and rebind commands: an enable first clears what runs, and the status event
/// tells listeners what is left.
/// </summary>
public class SharkDivertCommandsHandlerTests
{
    private readonly RecordingEvents _events = new();
    private readonly SharkDivertCommandsHandler _handler;

    public SharkDivertCommandsHandlerTests()
    {
        _handler = new SharkDivertCommandsHandler(_events, Substitute.For<ISharkDivert>(), Substitute.For<ISharkDivertDriver>(),
            new BypasserOptions { DriverName = "sharkdivert", WhiteListedAppPaths = [] });
    }

    [Fact]
    public async Task An_enable_without_a_tunnel_ip_reports_the_running_split_tunnel_off()
    {
        await _handler.Handle(new EnableAppSplitTunnelCommand { MainIp = "192.168.1.20", TunnelIp = "10.8.0.2", Apps = ["C:\\Apps\\browser.exe"], IsReverse = false }, default);
        await _handler.Handle(new EnableAppSplitTunnelCommand { MainIp = "192.168.1.20", TunnelIp = "", Apps = ["C:\\Apps\\browser.exe"], IsReverse = false }, default);

        Assert.False(Assert.IsType<AppSplitTunnelStatusChanged>(_events.Published[^1]).IsOn);
    }

    [Fact]
    public async Task A_rebind_with_an_IPv6_address_reports_the_running_rebind_off()
    {
        await _handler.Handle(new EnableVpnAdapterRebindCommand { VpnAdapterIp = IPAddress.Parse("10.8.0.2"), WhitelistedApps = [], WhitelistedIps = ["192.0.2.7"] }, default);
        await _handler.Handle(new EnableVpnAdapterRebindCommand { VpnAdapterIp = IPAddress.Parse("10.8.0.2"), WhitelistedApps = [], WhitelistedIps = ["2001:db8::7"] }, default);

        Assert.False(Assert.IsType<VpnAdapterRebindStatusChanged>(_events.Published[^1]).IsOn);
    }
}
