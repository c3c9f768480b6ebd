using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Computer;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Setup.Options;
using Calvelix.Infrastructure.Networking.DnsService;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Timing;
using NSubstitute;
using Xunit;

namespace Calvelix.Domain.Tests;

/// <summary>
/// The service's pause state as the app's VPN connection events relay publishes it on the
/// aggregator, reaching the VPN connection manager that the pause screens read.
/// </summary>
public class ServicePauseStateTests
{
    [Fact]
    public async Task Pause_state_from_the_service_becomes_the_managers_state_and_is_passed_on_to_the_screens()
    {
        var events = new EventAggregator();
        var manager = CreateManager(events, Substitute.For<IPauseVpnClient>());
        // SubscribeOnPublishedThread runs handlers on the publishing thread, so both have finished
        // when PublishOnCurrentThreadAsync returns.
        events.SubscribeOnPublishedThread(manager);
        var screens = new List<PauseStates>();
        // The recorder listens for the PauseVpnState the manager publishes, not for the
        // PauseStateChanged the test sends.
        events.SubscribeOnPublishedThread(new PauseStateRecorder(screens));

        await events.PublishOnCurrentThreadAsync(new PauseStateChanged { State = PauseStates.Paused });

        Assert.Equal(PauseStates.Paused, manager.PauseVpnState);
        // Exactly one PauseVpnState is expected per service event.
        Assert.Equal(new[] { PauseStates.Paused }, screens);
    }

    [Fact]
    public async Task Before_any_pause_event_the_manager_reads_not_paused_and_sends_no_cancel()
    {
        var pauseClient = Substitute.For<IPauseVpnClient>();
        var manager = CreateManager(new EventAggregator(), pauseClient);

        await manager.CancelPauseAsync();

        // Disabled is the state before any event, and cancelling from it never reaches the pause
        // client.
        Assert.Equal(PauseStates.Disabled, manager.PauseVpnState);
        // WithAnyArgs makes a call with any token count, not only the default one.
        await pauseClient.DidNotReceiveWithAnyArgs().CancelPauseAsync(default);
    }

    private static VpnConnectionManager CreateManager(IEventAggregator events, IPauseVpnClient pauseClient) =>
        new(Substitute.For<ICompositeVpnConnection>(), Substitute.For<ILocationsManager>(), Substitute.For<ISettingsStorage>(),
            Substitute.For<IConnectionAutoRecoveryStorage>(), Substitute.For<IUserManager>(), Substitute.For<IAnalyticsController>(),
            Substitute.For<IComputerState>(), Substitute.For<IConnectionIntentAnalytics>(), pauseClient,
            Substitute.For<IOptimalLocationResolver>(), Substitute.For<ISensitiveDataStorage>(), Substitute.For<IDnsService>(),
            Substitute.For<IWindowsServiceProvider>(), Substitute.For<IExperimentService>(), new VpnServiceStartUpMonitorOptions { ServiceName = "CalvelixVpn" },
            events, Substitute.For<ITimeProvider>());

    private sealed class PauseStateRecorder(List<PauseStates> states) : IHandle<PauseVpnState>
    {
        public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            states.Add(message.State);
            return Task.CompletedTask;
        }
    }
}
