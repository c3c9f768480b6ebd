using Caliburn.Micro;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.SplitTunneling;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

/// <summary>
/// The VPN jobs' split tunneling of apps: a connection made (the VPN adapter's new address, which the
/// network observer publishes) applies the mode that is on through the service's hub.
/// </summary>
public class VpnJobsTests
{
    [Fact]
    public async Task NewVpnAdapterAddressSendsTheSelectedAppsOfTheModeThatIsOnWithThatAddress()
    {
        var hub = new RecordingHubProxy();
        // Every hub but the app split-tunnel one is null, so a call through any other hub would
        // throw and fail the test.
        var hubs = new VpnHubConnection(null!,
            new ResultHubProxy<IAppSplitTunnelHub, IEmptyHubClient>(new TypedHubProxy<IAppSplitTunnelHub, IEmptyHubClient>(hub)),
            null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!, null!);
        var settings = new UserSettings
        {
            ReverseAppSplitTunnelingEnabled = true,
            ReverseApplications = new List<UserApplication> { new("steam", @"C:\steam.exe", true), new("opera", @"C:\opera.exe", false) }
        };
        var store = Substitute.For<IUserSettingsStorage>();
        store.GetUserSettings(Arg.Any<Action>()).Returns(settings);
        var networkObserver = Substitute.For<INetworkObserver>();
        // The main adapter's address is sent as well as the VPN address carried by the event.
        networkObserver.MainAdapterIPv4.Returns("192.168.1.20");
        var service = new AppSplitTunnelingService(new AppSplitTunnelClient(hubs),
            new SettingsStorage(store, Substitute.For<IUserSettingsRegistryRepository>()),
            networkObserver, Substitute.For<IUserMostPopularApplications>());
        var eventAggregator = new EventAggregator();
        eventAggregator.SubscribeOnPublishedThread(service);

        await eventAggregator.PublishOnCurrentThreadAsync(new VpnNetworkChanged { IPv4 = "10.8.0.7", IPv6 = null! });

        var call = Assert.Single(hub.Calls);
        Assert.Equal("EnableAppSplitTunnel", call.Method);
        // Arguments in order: main adapter IPv4, the new VPN IPv4, the selected paths, then true
        // with reverse mode on.
        Assert.Equal(new object?[] { "192.168.1.20", "10.8.0.7", new[] { @"C:\steam.exe" }, true }, call.Args);
    }
}
