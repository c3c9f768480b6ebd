/*
 * Collects network-availability statistics for each VPN connection and sends disconnect analytics.
 * The constructor subscribes to the network observer, and each check updates shared counters. A
 * Connected state resets the counters. A Disconnected or Disabled state turns them into a
 * NoNetRate percentage, sent under two event names. Separately, each finished connection sends its
 * mapped change intent and rounded duration in seconds under two disconnect event names.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN.Events;
using Calvelix.Vpn.Connection.Mappers;
using Calvelix.Infrastructure.Network;
using Calvelix.Infrastructure.Network.Events;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Utilities;

namespace Calvelix.Analytics;

/// <summary>
/// NoNetRate is the percentage of network availability checks that failed during a VPN connection
/// </summary>
public class VpnNetworkStatusStatistics : IHandle<VpnStateChanged>, IHandle<VpnConnectionFinished>
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IAnalyticsController _analyticsController;

    /// <summary>
    /// These counters are reset only on Connected. Disconnected followed by Disabled therefore
    /// reports the same rate twice, and checks made between connections add to the next total.
    /// </summary>
    private int _failCount;
    private int _totalCheckCount;

    public VpnNetworkStatusStatistics(
        IAnalyticsController analyticsController,
        IVpnNetworkAvailabilityObserver networkAvailabilityObserver)
    {
        _analyticsController = analyticsController;
        networkAvailabilityObserver.OnNetworkCheck += OnNetworkCheckComplete;
    }

    public Task HandleAsync(VpnConnectionFinished message, CancellationToken cancellationToken)
    {
        // Math.Round defaults to banker's rounding, so 2.5 s becomes 2 and 3.5 s becomes 4 before
        // Convert.ToInt32.
        _analyticsController.TriggerVpnStateEvent(
                "VpnDisconnected",
                ConnectionChangeIntentMapper.Map(message.ConnectionChangeIntent),
                Convert.ToInt32(Math.Round(message.ConnectionDuration.TotalSeconds)))
            .Forget();

        _analyticsController.TriggerVpnStateEvent(
                "VpnDisconnectedLocation",
                ConnectionChangeIntentMapper.Map(message.ConnectionChangeIntent),
                Convert.ToInt32(Math.Round(message.ConnectionDuration.TotalSeconds)))
            .Forget();

        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case Domain.VPN.VpnState.Connected:
                _failCount = 0;
                _totalCheckCount = 0;
                break;

            case Domain.VPN.VpnState.Disconnected:
            case Domain.VPN.VpnState.Disabled:
            {
                var noNetRate = GetNoNetRate();
                // A negative rate means no checks were counted, and then both events are skipped.
                if (noNetRate >= 0)
                {
                    _analyticsController.TriggerVpnStateEvent(
                            "NoNetRate",
                            message.AnalyticsLabel,
                            noNetRate)
                        .Forget();

                    _analyticsController.TriggerVpnStateEvent(
                            "NoNetRateLocation",
                            message.AnalyticsLabel,
                            noNetRate)
                        .Forget();
                }

                break;
            }
        }

        return Task.CompletedTask;
    }

    private void OnNetworkCheckComplete(object sender, NetworkChecked args)
    {
        // Every check adds to the total, whether the network was available or not, but only
        // unavailable ones add a failure.
        _totalCheckCount += 1;

        if (!args.IsAvailable)
        {
            _failCount += 1;
        }
    }

    private int GetNoNetRate()
    {
        // Returning -1 here avoids division by zero and tells the caller there is no data.
        if (_totalCheckCount <= 0)
        {
            _logger.Info($"Skip network availability calculation, checks eventValue: {_totalCheckCount}");
            return -1;
        }

        // Multiplying before dividing keeps integer precision, though the result is still
        // truncated. For example, 1 failure in 3 checks gives 100/3 = 33, and 2 in 7 gives 200/7 =
        // 28.
        return _failCount * 100 / _totalCheckCount;
    }
}
