using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Network;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.SplitTunneling;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

/// <summary>
/// The app split-tunneling service as the app joins it: the real settings storage over an
/// in-memory record, and the app split-tunnel client over the service's hub.
/// </summary>
public class AppSplitTunnelingServiceTests
{
    private readonly RecordingHubProxy _appSplitTunnelHub = new();
    private readonly UserSettings _settings = new();
    private readonly AppSplitTunnelClient _client;
    private readonly AppSplitTunnelingService _service;

    public AppSplitTunnelingServiceTests()
    {
        // Only the app split-tunnel hub is built over the recording proxy; the other hub slots are
        // left null.
        var hubs = new VpnHubConnection(null!,
            new ResultHubProxy<IAppSplitTunnelHub, IEmptyHubClient>(
                new TypedHubProxy<IAppSplitTunnelHub, IEmptyHubClient>(_appSplitTunnelHub)),
            null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!);
        var store = Substitute.For<IUserSettingsStorage>();
        // The same record is returned on every read, so what the service saves shows up in
        // _settings.
        store.GetUserSettings(Arg.Any<Action>()).Returns(_settings);
        var networkObserver = Substitute.For<INetworkObserver>();
        // These addresses become the first two arguments of EnableAppSplitTunnel.
        networkObserver.MainAdapterIPv4.Returns("192.168.1.20");
        networkObserver.VpnAdapterIPv4.Returns("10.8.0.2");
        _client = new AppSplitTunnelClient(hubs);
        _service = new AppSplitTunnelingService(_client,
            new SettingsStorage(store, Substitute.For<IUserSettingsRegistryRepository>()),
            networkObserver, Substitute.For<IUserMostPopularApplications>());
    }

    [Fact]
    public async Task EnablingAModeSavesItAndSendsItsSelectedAppsAndAListChangedWhileOnIsSavedAndSentAgain()
    {
        _settings.ReverseApplications = new List<UserApplication> { App("steam", true), App("opera", false) };

        // Enabling reverse mode sends only the selected app, steam.
        await _service.SaveAndEnableAppSplitTunneling(isReverse: true);
        // Updating while reverse mode is on saves the new selection and sends it, now only opera.
        await _service.SaveAndUpdateApplications(true, new[] { App("steam", false), App("opera", true) });

        Assert.True(_settings.ReverseAppSplitTunnelingEnabled);
        Assert.Equal(new[] { false, true }, _settings.ReverseApplications.Select(a => a.IsSelected));
        Assert.All(_appSplitTunnelHub.Calls, c => Assert.Equal("EnableAppSplitTunnel", c.Method));
        // Arguments in order: main adapter address, VPN adapter address, selected app paths,
        // reverse flag.
        Assert.Equal(new object?[] { "192.168.1.20", "10.8.0.2", new[] { @"C:\steam.exe" }, true }, _appSplitTunnelHub.Calls[0].Args);
        Assert.Equal(new[] { @"C:\opera.exe" }, _appSplitTunnelHub.Calls[1].Args[2]);
    }

    [Fact]
    public async Task ListSavedWhileTheModeIsOffIsNotSentAndDisablingSavesOffAndTurnsTheDriverOff()
    {
        // The non-reverse mode starts on, so saving a reverse list must send nothing.
        _settings.SplitTunneling = true;

        await _service.SaveAndUpdateApplications(true, new[] { App("steam", true) });
        await _service.SaveAndDisableAppSplitTunneling(isReverse: false);

        Assert.Single(_settings.ReverseApplications);
        Assert.False(_settings.SplitTunneling);
        // Only the disable reaches the hub.
        var call = Assert.Single(_appSplitTunnelHub.Calls);
        Assert.Equal("DisableAppSplitTunnel", call.Method);
    }

    [Fact]
    public async Task AFailureStatusFromTheServiceIsRaisedAsADomainException()
    {
        var raised = new List<DomainException>();
        _service.OnUpdateSplitTunnelDomainException += (_, e) => raised.Add(e);

        // Status code 0 raises nothing; the non-zero code raises one AppSplitTunnelFailed.
        await _client.HandleAsync(new AppSplitTunnelStatusChanged { IsOn = true, StatusCode = 0, BypassedApps = [], IsReverse = false }, CancellationToken.None);
        await _client.HandleAsync(new AppSplitTunnelStatusChanged { IsOn = false, StatusCode = 5, BypassedApps = [], IsReverse = false }, CancellationToken.None);

        Assert.Equal(DomainExceptionTypes.AppSplitTunnelFailed, Assert.Single(raised).DomainType);
    }

    private static UserApplication App(string name, bool isSelected) => new(name, $@"C:\{name}.exe", isSelected);
}
