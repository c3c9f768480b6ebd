/*
 * Tracks IP rotation activity for the current analytics session through provider events instead of
 * aggregator messages. The constructor subscribes to the rotation-changed and error-count-changed
 * events. Each rotation increments a counter and stamps the time. Each error-count change replaces
 * the stored error count with the value the event passes.
 */
using Calvelix.Domain.IpRotator;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities.Timing;
using System;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public class IpRotatorAnalyticsTracker : AnalyticsTracker
{
    private readonly IIpRotatorStatus _ipRotatorStatus;
    private readonly ITimeProvider _timeProvider;
    private readonly IIpRotatorStatusStatistics _ipRotatorStatusStatistics;

    public IpRotatorAnalyticsTracker(
        IVpnSessionAnalyticsRepository vpnStatisticsRepository,
        ISessionAnalyticsTracker sessionAnalyticsTracker,
        IIpRotatorStatus ipRotatorStatus,
        ITimeProvider timeProvider,
        IIpRotatorStatusStatistics ipRotatorStatusStatistics)
        : base(vpnStatisticsRepository, sessionAnalyticsTracker)
    {
        _ipRotatorStatus = ipRotatorStatus;
        _timeProvider = timeProvider;
        _ipRotatorStatusStatistics = ipRotatorStatusStatistics;

        _ipRotatorStatus.OnNextLocationRotationChanged += OnIpRotated;
        _ipRotatorStatusStatistics.ErrorCountChanged += UpdateIpRotationErrors;
    }

    /// <summary>
    /// This is async void because it is an event handler. The recorded time comes from the time
    /// provider in UTC Unix milliseconds, not from the event's DateTime argument.
    /// </summary>
    private async void OnIpRotated(object? sender, DateTime e)
    {
        await UpdateSessionAnalytics(a =>
        {
            a.RotatingIpEventCount++;
            a.LastRotatingIpUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
        });
    }

    private async void UpdateIpRotationErrors(int totalErrors)
    {
        await UpdateSessionAnalytics(a =>
        {
            // The passed value replaces the stored count instead of being added to it.
            a.RotatingIpErrorCount = totalErrors;
        });
    }
}
