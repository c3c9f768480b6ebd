using Autofac;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Connectors.Settings;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using NSubstitute;
using Xunit;

namespace Calvelix.Service.Tests;

/// <summary>
/// A requested disconnect and a cancel during the protocol fallback: the session ends as the user
/// asked, not as a drop or a connect.
/// </summary>
public class VpnConnectionChangeTests
{
    [Fact]
    public async Task A_requested_disconnect_publishes_its_state_changes_as_expected()
    {
        var events = new RecordingEvents();
        var context = new VpnConnectionContext(Substitute.For<ILifetimeScope>(), Guid.NewGuid(), VpnProtocol.OpenVpnUdp, "lt-vno-1");
        // The substituted strategy's Task members complete at once, so Disconnect runs without a
        // real protocol.
        var connection = new Features.VpnConnection.Connectors.VpnConnection(events, Substitute.For<IScheduler>(),
            Substitute.For<IVpnProtocolStrategy>(), context, Substitute.For<IStopwatch>(), Substitute.For<IPerformanceTracer>(),
            new VpnPauseOptions { TickInterval = TimeSpan.FromSeconds(1) }, new Location { Name = "Vilnius" },
            new VpnConnectionInitialSettings { HasPreviouslyConnected = true });

        await connection.Disconnect(ConnectionReason.Regular, ConnectionChangeIntent.Tray);

        var states = events.Published.OfType<VpnConnectionStateChanged>().ToList();
        // Exactly these two states in this order; no other state change may be published.
        Assert.Equal(new[] { VpnState.Disconnecting, VpnState.Disconnected }, states.Select(s => s.NewState));
        // Both changes must be marked as intended, so they read as the user's request and not as a
        // drop.
        Assert.All(states, s => Assert.True(s.ChangedWithIntent));
    }

    [Fact]
    public async Task A_cancel_while_the_next_protocol_initializes_after_a_failed_connect_does_not_connect_it()
    {
        var first = Substitute.For<IVpnProtocolStrategy>();
        // A plain failure on the first protocol makes the composite move on to the next one.
        first.Connect().Returns(Task.FromException(new VpnConnectionException("timed out")));
        var second = Substitute.For<IVpnProtocolStrategy>();
        // The next protocol's initialization fails with the cancel code, as a cancel during
        // fallback does.
        second.Initialize().Returns(Task.FromException(
            new VpnConnectionException(VpnConnectionErrorCode.VpnConnectionCancelled, "cancelled")));
        var strategy = new CompositeProtocolStrategy(new RecordingEvents(), Substitute.For<IVpnConnectionContext>(),
            [first, second], new Location { Name = "Vilnius" });

        await strategy.Initialize();
        var error = await Assert.ThrowsAsync<VpnConnectionException>(strategy.Connect);

        // The cancel surfaces, not the earlier timeout.
        Assert.Equal(VpnConnectionErrorCode.VpnConnectionCancelled, error.ErrorCode);
        // The protocol whose initialization was cancelled must never be connected.
        await second.DidNotReceive().Connect();
    }
}
