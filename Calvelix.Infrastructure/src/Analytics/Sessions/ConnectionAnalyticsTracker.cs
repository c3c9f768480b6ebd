/*
 * Records connection timing for the current analytics session from VPN state changes. A session
 * start clears _connectedUnix and writes the start time and trigger label. The first Connected
 * state after that writes the connect time and protocol, and an Interrupted state seen before any
 * connect is written as a cancellation. The shared _connectedUnix stays zero until the session
 * connects, which turns later Connected events in the same session into no-ops and stops
 * Interrupted from being counted as a cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions;

public class ConnectionAnalyticsTracker : AnalyticsTracker, IHandle<VpnStateChanged>
{
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Epoch milliseconds of the first connect in the current session; 0 means the session has not
    /// connected yet.
    /// </summary>
    private long _connectedUnix;

    public ConnectionAnalyticsTracker(IAnalyticsDataStorage analyticsStorage, ISessionAnalyticsTracker sessionAnalyticsTracker, ITimeProvider timeProvider) :
        base(analyticsStorage, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case VpnState.Connected:
                // Only the first Connected event in a session is recorded; a reconnect keeps the
                // original time and protocol.
                if (_connectedUnix == 0)
                {
                    _connectedUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();

                    UpdateSessionAnalytics(a =>
                    {
                        a.ConnectedUnix = _connectedUnix;
                        a.ConnectedProtocol = message.CurrentProtocol.ToString();
                    });
                }

                break;

            case VpnState.Interrupted:
                // An interruption before any connect counts as a cancelled attempt, so the intent
                // time and the cancel time get the same timestamp.
                if (_connectedUnix == 0)
                {
                    UpdateSessionAnalytics(a =>
                    {
                        var intUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                        a.ConnectionCancelIntentUnix = intUnix;
                        a.ConnectionCanceledUnix = intUnix;
                    });
                }

                break;
        }

        return Task.CompletedTask;
    }

    protected override void HandleSessionStart(AnalyticsSessionStarted message)
    {
        // Resetting here lets the next Connected event be recorded for the new session.
        _connectedUnix = 0;

        UpdateSessionAnalytics(a =>
        {
            a.ConnectionStartUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            a.ConnectionTrigger = message.AnalyticsLabel;
        });
    }
}
