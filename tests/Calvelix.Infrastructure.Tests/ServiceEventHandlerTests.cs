using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.Infrastructure.Settings;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.ServiceContracts.Diagnostics.Events;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.OperatingSystem;
using NSubstitute;

namespace Calvelix.Infrastructure.Tests;

/// <summary>
/// The app's handlers outside the WPF part, acting on the contract events the services' mappers
/// send: as the message bridge client raises them, or as the app's relay publishes them.
/// </summary>
public class ServiceEventHandlerTests
{
    [Fact]
    public async Task Webcam_protection_state_from_the_antivirus_service_becomes_the_analytics_dimension()
    {
        var bridge = Substitute.For<IAntivirusMessageBridgeClient>();
        var dimensions = new DimensionsCache("1.0.0", "1920x1080", Substitute.For<IRestrictedModeState>(), Substitute.For<IRealtimeProtectionClient>(),
            Substitute.For<IScheduledScanClient>(), bridge, Substitute.For<IWindowsVersionProvider>(), Substitute.For<IAntivirusHubConnectionManager>(),
            Substitute.For<IWebcamProtectionClient>(), Substitute.For<INetProtectionClient>(), Substitute.For<IDeviceService>(),
            Substitute.For<IDeviceInfoProvider>(), Substitute.For<IUnsecuredExternalUserDataRepository>());

        // Nothing subscribes after construction, so DimensionsCache must attach to
        // MessagePublished when it is built. The payload is the contract event object itself.
        bridge.MessagePublished += Raise.Event<EventHandler<object>>(bridge, new WebcamProtectionStateChanged { IsOn = true });

        // A webcam protection state of IsOn true must come out as the string "1" under this
        // dimension key.
        Assert.Equal("1", (await dimensions.GetCustomDimensions())["cd66"]);
    }

    [Fact]
    public async Task Diagnostics_failure_from_the_vpn_service_ends_the_collection_with_no_id()
    {
        var events = new EventAggregator();
        var client = new DiagnosticsHubClient(Substitute.For<IVpnHubConnection>(), Substitute.For<IUserManager>(), Substitute.For<IAnalyticsController>(),
            Substitute.For<IBypasserDataService>(), Substitute.For<IUserSettingsStorage>());
        // This subscription is the only route by which the failure reaches the client. Publishing
        // on the current thread completes delivery before the assertion runs.
        events.SubscribeOnPublishedThread(client);
        var completions = new List<string>();
        client.OnDiagnosticsCollectionCompleted += (_, id) => completions.Add(id);

        await events.PublishOnCurrentThreadAsync(new DiagnosticsCollectionFailed { Exception = new Exception("upload refused") });

        // A failed collection still completes, exactly once, with an empty id rather than null.
        Assert.Equal(new[] { string.Empty }, completions);
    }
}
