/*
 * Tracks the exit side of a VPN session in its analytics. While the VPN is connecting, the exit
 * country, city, server IP and hostname are taken from ExternalUserDataChanged and VpnStateChanged
 * events. Exit outages come from ExitLocationStateChanged: a down transition counts an event and
 * starts a timer in _exitUnavailableFrom, and the next ConnectedToExit adds the elapsed time to a
 * running total. HandleSessionStart clears the timer so an outage is not carried into a new
 * session.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Messages;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class VpnExitAnalyticsTracker : AnalyticsTracker,
    IHandle<ExternalUserDataChanged>,
    IHandle<VpnStateChanged>,
    IHandle<ExitLocationStateChanged>
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly ITimeProvider _timeProvider;

    /// <summary>
    /// Set when the exit goes down and cleared when the downtime is added or a session starts; null
    /// means no outage is being timed.
    /// </summary>
    private DateTimeOffset? _exitUnavailableFrom;
    
    public VpnExitAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        IVpnConnectionManager vpnConnectionManager,
        ITimeProvider timeProvider)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _timeProvider = timeProvider;
    }

    public async Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case MultiHopState.ConnectingToExit when message.Location is MultiHopLocation:
            // Entering NotConnected counts as a drop only when the previous state was something
            // else. A repeated down event restarts the timer, so the duration counts from the
            // latest one.
            case MultiHopState.NotConnected when message.PreviousState != MultiHopState.NotConnected:
                _exitUnavailableFrom = _timeProvider.NowUtcWithOffset();
                await UpdateSessionAnalytics(analytics =>
                {
                    analytics.ExitLocationDownEventCount++;
                    analytics.LastExitLocationDownUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                });
                break;
            case MultiHopState.ConnectedToExit when _exitUnavailableFrom.HasValue:
                // For example, going down at 10:00:00.000 and reconnecting at 10:00:02.500 adds
                // 2500 ms. Convert.ToInt32 rounds fractional milliseconds and throws
                // OverflowException for spans beyond the int range, about 24.8 days.
                var unavailableDuration = _timeProvider.NowUtcWithOffset()
                    .Subtract(_exitUnavailableFrom.Value);
                // Cleared before the update so the same outage cannot be added twice; a
                // ConnectedToExit without a prior drop adds nothing.
                _exitUnavailableFrom = null;
                await UpdateSessionAnalytics(analytics =>
                {
                    analytics.ExitLocationDownTotalDurationInMilliseconds = (analytics.ExitLocationDownTotalDurationInMilliseconds ?? 0) 
                        + Convert.ToInt32(unavailableDuration.TotalMilliseconds);
                });
                break;
        }
    }

    public async Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        // Exit data is accepted only while the VPN is Connecting; updates in other states leave
        // the exit fields untouched.
        if (_vpnConnectionManager.VpnState != VpnState.Connecting)
        {
            return;
        }

        await UpdateSessionAnalytics(analytics =>
        {
            analytics.ExitCountryCode = message.CountryCode;
            analytics.ExitLocationName = message.City;
            analytics.ExitServerIp = message.Ip;
        });
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State != VpnState.Connecting || !message.Location.HasValue)
        {
            return;
        }

        var location = message.Location.Value;
        await UpdateSessionAnalytics(analytics => { analytics.ExitServerHostname = location.ConnectionName; });
    }

    protected override Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        _exitUnavailableFrom = null;
        return Task.CompletedTask;
    }
}
