using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Features.KillSwitch.Hubs;
using Calvelix.Service.Features.KillSwitch.Queries;
using Calvelix.Service.Firewall;
using Calvelix.Service.Settings;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// The kill switch as the service joins it: KillSwitchHub and the MediatR query handler over
/// KillSwitch, its LiteDB stores, and a firewall that records what the native layer is asked.
/// </summary>
public sealed class KillSwitchTests : IDisposable
{
    /// <summary>
    /// The kill switch must pass these to the firewall unchanged and in this order, because
    /// Assert.Equal compares the sequences.
    /// </summary>
    private static readonly string[] AppsToExcept = ["/opt/calvelix/openvpn.exe", "/opt/calvelix/Calvelix.Service.exe"];

    private readonly TempDatabase _db = new();
    private readonly RecordingFirewall _firewall = new();
    private readonly SettingsLegacyRepository _settings;
    private readonly KillSwitchHub _hub;
    private readonly ServiceProvider _provider;

    public KillSwitchTests()
    {
        _settings = new SettingsLegacyRepository(_db.Database);
        var killSwitch = new KillSwitch(_firewall, _settings, new KillSwitchRepository(_db.Database), AppsToExcept);
        _hub = new KillSwitchHub(killSwitch, new LocalNetwork(_firewall));
        // The container holds the same KillSwitch instance as the hub, so the MediatR query
        // handler and the hub read one shared state.
        _provider = new ServiceCollection().AddSingleton<IKillSwitch>(killSwitch).AddServiceMediatR().BuildServiceProvider();
    }

    public void Dispose()
    {
        _provider.Dispose();
        _db.Dispose();
    }

    [Fact]
    public async Task EnableInternetKill_BlocksWithExceptedApps_AndBypassedIpsOnlyWhileIpSplitTunnelingIsOn()
    {
        // Stored before any block. Until IP split tunneling is saved as on, a block must leave
        // these IPs out.
        await _settings.SaveBypassedIps([new BypassedIp { Ip = "192.0.2.10", InterfaceIndex = 3, Gateway = "192.0.2.1" }]);

        await _hub.EnableInternetKill(5);

        var block = Assert.Single(_firewall.Blocks);
        Assert.Equal(5, block.Protocol);
        Assert.Equal(AppsToExcept, block.Apps);
        Assert.Empty(block.Ips);
        Assert.True(await _hub.IsInternetKillEnabled());
        // The current protocol is the one passed to the last successful block.
        Assert.Equal(5, await _hub.GetCurrentProtocol());

        // With IP split tunneling on, the next block carries the stored bypassed IPs.
        await _settings.SaveIsIpSplitTunnelingEnabled(true);
        await _hub.EnableInternetKill(2);

        Assert.Equal(["192.0.2.10"], _firewall.Blocks[1].Ips);
        Assert.Equal(2, await _hub.GetCurrentProtocol());
    }

    [Fact]
    public async Task FailedBlock_KeepsTheLastUsedProtocol()
    {
        await _hub.EnableInternetKill(3);
        // Only the next DisableInternet call throws. The protocol stored by the earlier block must
        // survive the failed attempt.
        _firewall.FailNextBlock = true;

        await Assert.ThrowsAsync<FirewallException>(() => _hub.EnableInternetKill(5));

        Assert.Equal(3, await _hub.GetCurrentProtocol());
    }

    [Fact]
    public async Task SetKillSwitch_LiftsAnActiveBlock_KeepsStrictMode_AndTheQueryAnswersFromTheStoredSetting()
    {
        var mediator = _provider.GetRequiredService<IMediator>();
        // Strict mode is set first so the test can check that turning the kill switch off leaves
        // it on.
        await _hub.SetStrictKillSwitch(true);
        await _hub.SetKillSwitch(true);

        // The setting is on while the firewall blocks nothing: the query reads the setting.
        Assert.True(await mediator.Send(new IsKillSwitchEnabledQuery()));
        Assert.False(await _hub.IsInternetKillEnabled());
        // Turning the setting on neither blocks nor lifts anything in the firewall.
        Assert.Equal(0, _firewall.EnableInternetCalls);

        await _hub.EnableInternetKill(5);
        // Turning the setting off while a block is active lifts it. That is the single
        // EnableInternet call counted below.
        await _hub.SetKillSwitch(false);

        Assert.Equal(1, _firewall.EnableInternetCalls);
        Assert.False(await _hub.IsInternetKillEnabled());
        Assert.False(await mediator.Send(new IsKillSwitchEnabledQuery()));
        Assert.True(await _hub.IsStrictKillSwitchEnabled());

        // Lifting when nothing is blocked asks the native layer for nothing.
        await _hub.DisableInternetKill();
        Assert.Equal(1, _firewall.EnableInternetCalls);
    }

    /// <summary>
    /// Keeps IsInternetDisabled in step with the calls, so the kill switch's checks read real
    /// state. Members these tests never reach throw, so an unexpected call fails the test.
    /// </summary>
    private sealed class RecordingFirewall : IFirewallManager
    {
        private bool _isInternetDisabled;

        public List<(int Protocol, List<string> Apps, List<string> Ips)> Blocks { get; } = new();
        public int EnableInternetCalls { get; private set; }
        public bool FailNextBlock { get; set; }

        public bool IsInternetDisabled() => _isInternetDisabled;

        public void DisableInternet(int protocol, List<string> appToExcept, List<string> bypassedIps)
        {
            if (FailNextBlock)
            {
                // Resets before throwing, so exactly one call fails and later blocks succeed.
                FailNextBlock = false;
                throw new FirewallException("DisableInternet failed");
            }
            Blocks.Add((protocol, appToExcept, bypassedIps));
            _isInternetDisabled = true;
        }

        public void EnableInternet()
        {
            EnableInternetCalls++;
            _isInternetDisabled = false;
        }

        public Task EnableCalvelixLeakProtection(int protocol, string host, string[] appToExcept, string[] bypassedIps, string[] reverseSplitTunnel, string[] whitelistedDnsIps, CancellationToken cancellationToken) => throw new NotSupportedException();
        public void DisableCalvelixLeakProtection() => throw new NotSupportedException();
        public bool IsLocalNetworkEnabled() => throw new NotSupportedException();
        public void DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection) => throw new NotSupportedException();
        public void EnableLocalNetwork() => throw new NotSupportedException();
        public void UpdateBypassedIpsOnKillSwitch(string[] ips) => throw new NotSupportedException();
    }
}
