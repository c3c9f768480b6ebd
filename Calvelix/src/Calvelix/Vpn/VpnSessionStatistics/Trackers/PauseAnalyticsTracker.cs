/*
 * Measures VPN pause durations for the current analytics session from PauseVpnState messages. A
 * Paused state records a start time in a field. A Disabled state computes the elapsed time, clears
 * the field and adds one event and its milliseconds to the session totals. A session start clears
 * any pending start, so a pause begun earlier isn't counted in the new session.
 */
using Caliburn.Micro;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities.Timing;
using Calvelix.Vpn.VpnSessionStatistics.Messages;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class PauseAnalyticsTracker : AnalyticsTracker, IHandle<PauseVpnState>
{
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// This is null when no pause is in progress, and both the message handler and the
    /// session-start override use it.
    /// </summary>
    private DateTimeOffset? _pauseStartTimeStamp;

    public PauseAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        ITimeProvider timeProvider)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _timeProvider = timeProvider;
    }

    public async Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case PauseStates.Disabled:
            {
                // A Disabled state without a recorded pause start is ignored.
                if (_pauseStartTimeStamp == null)
                {
                    return;
                }

                var pauseEndTimeStamp = _timeProvider.NowUtcWithOffset();
                var currentPauseDuration = pauseEndTimeStamp.Subtract(_pauseStartTimeStamp.Value);
                _pauseStartTimeStamp = null;
                // The start is already cleared, so a span with an end earlier than its start is
                // dropped without being counted.
                if (currentPauseDuration.TotalMilliseconds < 0)
                {
                    return;
                }

                await UpdateSessionAnalytics(a =>
                {
                    a.PauseEventCount++;
                    // A null total counts as 0. Pausing at 12:00:00.000 and disabling at
                    // 12:05:00.250 adds 300250 ms, rounded to int by Convert.ToInt32.
                    a.PauseTotalDurationInMilliseconds = (a.PauseTotalDurationInMilliseconds ?? default)
                                                         + Convert.ToInt32(currentPauseDuration.TotalMilliseconds);
                    a.LastPauseUnix = pauseEndTimeStamp.ToUnixTimeMilliseconds();
                });

                break;
            }
            case PauseStates.Paused:
                _pauseStartTimeStamp = _timeProvider.NowUtcWithOffset();
                break;
        }
    }

    protected override Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        _pauseStartTimeStamp = null;
        return Task.CompletedTask;
    }
}
