using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Computer;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.VPN.Setup.Options;
using Calvelix.Infrastructure.Networking.DnsService;
using Calvelix.Utilities.Functional;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Timing;
using NSubstitute;
using Xunit;
using ConnectionChangeIntent = Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent;

namespace Calvelix.Domain.Tests;

/// <summary>
/// The VPN connection manager driven over a fake composite connection, as the app joins them.
/// </summary>
public class VpnConnectionManagerTests
{
    private readonly ICompositeVpnConnection _connection = Substitute.For<ICompositeVpnConnection>();
    private readonly IOptimalLocationResolver _resolver = Substitute.For<IOptimalLocationResolver>();
    private readonly IDnsService _dns = Substitute.For<IDnsService>();
    private readonly IWindowsServiceProvider _services = Substitute.For<IWindowsServiceProvider>();
    private readonly IPauseVpnClient _pause = Substitute.For<IPauseVpnClient>();
    /// <summary>
    /// Subscribed to the real aggregator below, so published events are kept in the order they were
    /// published.
    /// </summary>
    private readonly Recorder _recorder = new();
    private readonly VpnConnectionManager _manager;
    private readonly Location _server = TestLocations.Server("nl-1");

    public VpnConnectionManagerTests()
    {
        var userManager = Substitute.For<IUserManager>();
        userManager.GetCurrentUser().Returns(new User("42", "user@example.test", "svc-user", "svc-pass", "", Array.Empty<string>()));
        // The resolver hands back the location it was asked for, so connects go to that exact
        // server unless a test overrides this.
        _resolver.Resolve(Arg.Any<Location>(), Arg.Any<ConnectionReason>(), Arg.Any<CancellationToken>())
            .Returns(call => new OptimalResolveResult(call.Arg<Location>(), false));
        // This name must match ServiceName in the start-up monitor options given to the manager
        // below.
        _services.IsServiceRunning("CalvelixVpn").Returns(true);

        var events = new EventAggregator();
        // SubscribeOnPublishedThread runs handlers on the publisher's thread, so an event is
        // recorded by the time its publishing call returns.
        events.SubscribeOnPublishedThread(_recorder);
        _manager = new VpnConnectionManager(_connection, Substitute.For<ILocationsManager>(), Substitute.For<ISettingsStorage>(),
            Substitute.For<IConnectionAutoRecoveryStorage>(), userManager, Substitute.For<IAnalyticsController>(),
            Substitute.For<IComputerState>(), Substitute.For<IConnectionIntentAnalytics>(), _pause,
            _resolver, Substitute.For<ISensitiveDataStorage>(), _dns, _services, Substitute.For<IExperimentService>(),
            new VpnServiceStartUpMonitorOptions { ServiceName = "CalvelixVpn" }, events, Substitute.For<ITimeProvider>());
    }

    [Fact]
    public async Task Connect_goes_through_connecting_to_connected_with_the_users_service_credentials()
    {
        await _manager.Connect(_server, ConnectionChangeIntent.QuickConnect);

        // Connect returns while still Connecting; Connected comes only from the service's state
        // report below.
        Assert.Equal(VpnState.Connecting, _manager.VpnState);
        await _connection.Received(1).Connect(_server, Arg.Is<ServiceCredentials>(c => c.Username == "svc-user" && c.Password == "svc-pass"), Arg.Any<CancellationToken>());

        ReportFromService(VpnState.Connected, _server);

        Assert.Equal(VpnState.Connected, _manager.VpnState);
        Assert.Equal(new[] { VpnState.Connecting, VpnState.Connected }, _recorder.States.Select(s => s.State));
        Assert.Equal(_server, _recorder.States.Last().Location.Value);
    }

    [Fact]
    public async Task User_disconnect_tears_down_the_tunnel_flushes_dns_and_publishes_an_intended_disconnect()
    {
        await ConnectedTo(_server);
        // Drops the connect made during setup, so only calls from the step under test are counted.
        _connection.ClearReceivedCalls();

        await _manager.Disconnect(ConnectionChangeIntent.Home, isUserInput: true);

        Assert.Equal(VpnState.Disconnected, _manager.VpnState);
        // A user disconnect passes false; the unexpected-drop test below expects true.
        await _connection.Received(1).Disconnect(false);
        await _dns.Received(1).FlushDns();
        VpnStateChanged last = _recorder.States.Last();
        Assert.Equal(VpnState.Disconnected, last.State);
        Assert.Equal(VpnState.Connected, last.PreviousState);
        // The disconnect came from user input, so the change is marked as intended.
        Assert.True(last.IsDoneWithIntent);
    }

    [Fact]
    public async Task Unexpected_drop_of_a_user_connection_reconnects_to_the_same_location()
    {
        await ConnectedTo(_server);
        _connection.ClearReceivedCalls();

        // A Disconnected report while the manager holds a connection counts as an unexpected drop.
        ReportFromService(VpnState.Disconnected, _server);

        // The reconnect does not finish before the report returns, so the test waits for Connect
        // instead of asserting right away.
        await WaitUntil(() => _connection.ReceivedCalls().Any(c => c.GetMethodInfo().Name == nameof(ICompositeVpnConnection.Connect)));
        await _connection.Received(1).Disconnect(true);
        await _connection.Received(1).Connect(_server, Arg.Any<ServiceCredentials>(), Arg.Any<CancellationToken>());
        Assert.Equal(1, _recorder.UnexpectedDisconnects);
    }

    [Fact]
    public async Task Connect_without_a_resolvable_location_reports_the_error_and_stays_disconnected()
    {
        _resolver.Resolve(Arg.Any<Location>(), Arg.Any<ConnectionReason>(), Arg.Any<CancellationToken>())
            .Returns(new OptimalResolveResult(Option<Location>.None, false));

        // An optimal location has to go through the resolver, which here finds nothing.
        await _manager.Connect(new OptimalLocation(OptimalLocationType.Fastest), ConnectionChangeIntent.QuickConnect);

        Assert.Equal(VpnState.Disconnected, _manager.VpnState);
        Assert.Equal(DomainExceptionTypes.NoOptimalLocation, Assert.Single(_recorder.ConnectErrors).Exception.DomainType);
        // No tunnel is attempted when no location comes back from the resolver.
        await _connection.DidNotReceive().Connect(Arg.Any<Location>(), Arg.Any<ServiceCredentials>(), Arg.Any<CancellationToken>());
    }

    [Fact]
    public async Task A_manual_connect_that_fails_reports_the_error_and_returns_to_disconnected()
    {
        _connection.ConnectManually(Arg.Any<ManualLocation>()).Returns(Task.FromException(new DomainException(DomainExceptionTypes.NotSpecified)));

        await _manager.ConnectManually(new ManualLocation("user", "pass", "vpn.example.test", 1194, VpnProtocol.OpenVpnUdp), ConnectionChangeIntent.ManualConnection);

        Assert.Equal(VpnState.Disconnected, _manager.VpnState);
        Assert.False(_manager.GetActiveConnection().HasValue);
        Assert.Single(_recorder.ConnectErrors);
    }

    [Fact]
    public async Task A_resume_from_pause_that_fails_returns_to_the_state_before_it()
    {
        _pause.DisablePauseAsync().Returns(Task.FromException(new InvalidOperationException("service unreachable")));

        await _manager.DisablePauseAsync();

        // Nothing was connected before the resume, so the failure falls back to Disconnected.
        Assert.Equal(VpnState.Disconnected, _manager.VpnState);
        Assert.Equal(VpnState.Disconnected, _recorder.States.Last().State);
    }

    private async Task ConnectedTo(Location location)
    {
        await _manager.Connect(location, ConnectionChangeIntent.QuickConnect);
        ReportFromService(VpnState.Connected, location);
    }

    /// <summary>
    /// Raises the connection's VpnStateChanged event as though the service had reported this state.
    /// </summary>
    private void ReportFromService(VpnState state, Location location) =>
        _connection.VpnStateChanged += Raise.EventWith(_connection, new VpnStateChangedEventArgs(state, VpnProtocol.WireGuard, location));

    /// <summary>
    /// Polls every 50 ms for up to 100 tries, about 5 seconds, then asserts once more so a timeout
    /// fails the test.
    /// </summary>
    private static async Task WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
        {
            await Task.Delay(50);
        }
        Assert.True(condition());
    }

    private sealed class Recorder : IHandle<VpnStateChanged>, IHandle<ConnectExceptionOccurred>, IHandle<Calvelix.Domain.Analytics.Sessions.Events.UnexpectedDisconnect>
    {
        public List<VpnStateChanged> States { get; } = new();
        public List<ConnectExceptionOccurred> ConnectErrors { get; } = new();
        public int UnexpectedDisconnects { get; private set; }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Additions are locked because state events can arrive on a thread other than the
            // test's.
            lock (States) States.Add(message);
            return Task.CompletedTask;
        }

        public Task HandleAsync(ConnectExceptionOccurred message, CancellationToken cancellationToken)
        {
            ConnectErrors.Add(message);
            return Task.CompletedTask;
        }

        public Task HandleAsync(Calvelix.Domain.Analytics.Sessions.Events.UnexpectedDisconnect message, CancellationToken cancellationToken)
        {
            UnexpectedDisconnects++;
            return Task.CompletedTask;
        }
    }
}
