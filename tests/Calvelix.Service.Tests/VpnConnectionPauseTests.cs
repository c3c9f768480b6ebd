using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Connectors.Settings;
using Calvelix.Service.Features.VpnConnection.Contexts;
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
/// The service's VPN connection before any pause: the app's DisablePause must not reconnect it.
/// </summary>
public class VpnConnectionPauseTests
{
    [Fact]
    public async Task A_fresh_connection_is_not_paused_so_disabling_the_pause_does_not_reconnect()
    {
        var strategy = Substitute.For<IVpnProtocolStrategy>();
        var context = Substitute.For<IVpnConnectionContext>();
        // The connection is built with no earlier connection and no pause ever started, so
        // DisablePause meets the never-paused state.
        var connection = new Features.VpnConnection.Connectors.VpnConnection(Substitute.For<IEventAggregator>(), Substitute.For<IScheduler>(), strategy, context,
            Substitute.For<IStopwatch>(), Substitute.For<IPerformanceTracer>(), new VpnPauseOptions { TickInterval = TimeSpan.FromSeconds(1) },
            new Location { Name = "Vilnius" }, new VpnConnectionInitialSettings { HasPreviouslyConnected = false });

        await connection.DisablePause();

        await strategy.DidNotReceive().Reconnect();
        // WithAnyArgs means no intent value may be set at all, not just the default passed here.
        context.DidNotReceiveWithAnyArgs().SetConnectionChangeIntent(default);
    }
}
