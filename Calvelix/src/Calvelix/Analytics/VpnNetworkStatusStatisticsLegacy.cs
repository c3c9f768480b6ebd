/*
 * Counts network availability checks during a VPN session and reports the share of failed checks
 * and the connection length as analytics events when the VPN goes down. The counters reset on
 * Connecting and grow with each check result raised by the availability observer. On Disconnecting
 * or Disconnected, the failure rate is sent only if at least one check ran. The duration events
 * are skipped when the state change enables a pause. The duration comes from the injected
 * connection-duration service.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Network;
using Calvelix.Infrastructure.Network.Events;
using Calvelix.Products.Vpn.ConnectionDuration;
using Calvelix.Utilities;

namespace Calvelix.Analytics;

public class VpnNetworkStatusStatisticsLegacy : IHandle<VpnStateChanged>
{
    private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly IAnalyticsController _analyticsController;
    private readonly IVpnConnectionDuration _vpnConnectionDuration;
    private int _failCount;
    private int _totalCheckCount;

    public VpnNetworkStatusStatisticsLegacy(IAnalyticsController analyticsController, IVpnConnectionDuration vpnConnectionDuration,
        VpnNetworkAvailabilityObserver networkAvailabilityObserver)
    {
        _analyticsController = analyticsController;
        _vpnConnectionDuration = vpnConnectionDuration;

        // The counters are updated from this event and read in HandleAsync, so they persist across
        // the whole session between state changes.
        networkAvailabilityObserver.OnNetworkCheck += OnNetworkCheckComplete;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            case (VpnState.Connecting):
                // Starting from zero makes the rate cover only checks made since the latest
                // connect attempt.
                _failCount = _totalCheckCount = 0;
                break;
            case (VpnState.Disconnecting):
            case (VpnState.Disconnected):
                var noNetRate = GetNoNetRate();
                // A negative value means no checks were recorded, so no rate event is sent.
                if (noNetRate >= 0)
                {
                    _analyticsController.TriggerVpnStateEvent("NoNetRate", ConnectionChangeIntent.ConnectionTest, noNetRate, false, true).Forget();
                    _analyticsController.TriggerVpnStateEvent("NoNetRateLocation", ConnectionChangeIntent.ConnectionTest, noNetRate, true, false).Forget();
                }

                if (!message.EnablingPause)
                {
                    // Seconds are rounded to whole numbers. For example, 12.6 s gives 13, and 12.5
                    // s gives 12 under the default to-even rounding.
                    _analyticsController.TriggerVpnStateEvent("VpnDisconnected", message.AnalyticsLabel, Convert.ToInt32(Math.Round(await GetConnectionDuration())), false, true)
                        .Forget();
                    _analyticsController.TriggerVpnStateEvent("VpnDisconnectedLocation", message.AnalyticsLabel, Convert.ToInt32(Math.Round(await GetConnectionDuration())),
                        true, false).Forget();
                }

                break;
        }
    }

    private void OnNetworkCheckComplete(object sender, NetworkChecked networkChecked)
    {
        _totalCheckCount += 1;
        if (!networkChecked.IsAvailable)
            _failCount += 1;
    }

    private async Task<double> GetConnectionDuration()
    {
        var duration = await _vpnConnectionDuration.GetLastConnectionDuration();
        return duration.TotalSeconds;
    }

    private int GetNoNetRate()
    {
        // Guards the division below against zero checks.
        if (_totalCheckCount <= 0)
        {
            _logger.Info($"Skip network availability calculation, checks count: {_totalCheckCount}");
            return -1;
        }

        // The value is multiplied before dividing so the integer result is a whole percentage
        // rather than 0. For example, 1 failure in 3 checks gives 100 / 3 = 33.
        return _failCount * 100 / _totalCheckCount;
    }
}
