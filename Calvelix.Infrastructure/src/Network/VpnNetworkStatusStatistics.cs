/*
 * Counts network availability checks during a VPN session and, when the session ends, reports the
 * share of failed checks and the session length as analytics events. The observer passed in calls
 * OnNetworkCheckComplete for each check. A Connected message resets both counters, and a
 * Disconnected message reads them and asks IVpnConnectionDuration for the session length. Each
 * figure is sent twice: once with user information and once with address information. The
 * analytics calls are started with Forget and not awaited, so HandleAsync returns before they
 * complete.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Caliburn.Micro;
using Calvelix.Domain.Network;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Network.Events;
using System;
using NLog;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Network
{
    public class VpnNetworkStatusStatistics : IHandle<VpnStateChanged>
    {
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IAnalyticsController _analyticsController;
        private readonly IVpnConnectionDuration _vpnConnectionDuration;

        /// <summary>
        /// Both counters cover the checks since the last Connected message. Checks made after a
        /// disconnect are cleared at the next connect.
        /// </summary>
        private int _failCount;
        private int _totalCheckCount;

        public VpnNetworkStatusStatistics(
            IAnalyticsController analyticsController,
            IVpnConnectionDuration vpnConnectionDuration,
            VpnNetworkAvailabilityObserver networkAvailabilityObserver
        )
        {
            _analyticsController = analyticsController;
            _vpnConnectionDuration = vpnConnectionDuration;
            // Subscribed in the constructor, so checks are counted from creation, even before the
            // first Connected message.
            networkAvailabilityObserver.OnNetworkCheck += OnNetworkCheckComplete;
        }

        private void OnNetworkCheckComplete(object sender, NetworkChecked networkChecked)
        {
            _totalCheckCount++;

            if (!networkChecked.IsAvailable)
            {
                _failCount++;
            }
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case VpnState.Connected:
                    _totalCheckCount = _failCount = 0;
                    break;
                case VpnState.Disconnected:
                    int noNetRate = GetNoNetRate();

                    // A negative rate means no checks ran, so the session sends no NoNetRate
                    // events.
                    if (noNetRate >= 0)
                    {
                        _analyticsController.TriggerVpnStateEvent("NoNetRate", ConnectionChangeIntent.Unknown, noNetRate, isWithAddressInformation: false, isWithUserInfo: true).Forget();
                        _analyticsController.TriggerVpnStateEvent("NoNetRateLocation", ConnectionChangeIntent.Unknown, noNetRate, isWithAddressInformation: true, isWithUserInfo: false).Forget();
                    }

                    // When the disconnect enables a pause, the NoNetRate events still go out, but
                    // the VpnDisconnected pair is skipped.
                    if (!message.EnablingPause)
                    {
                        // Duration is sent as rounded whole seconds; 59.6 s becomes 60. If
                        // VpnConnectionDuration has not yet handled this Disconnected message,
                        // GetLastConnectionDuration returns the still-running stopwatch instead.
                        _analyticsController.TriggerVpnStateEvent("VpnDisconnected", message.AnalyticsLabel, Convert.ToInt32(Math.Round(GetConnectionDuration())), isWithAddressInformation: false, isWithUserInfo: true).Forget();
                        _analyticsController.TriggerVpnStateEvent("VpnDisconnectedLocation", message.AnalyticsLabel, Convert.ToInt32(Math.Round(GetConnectionDuration())), isWithAddressInformation: true, isWithUserInfo: false).Forget();
                    }
                    break;
            }

            return Task.CompletedTask;
        }

        private double GetConnectionDuration()
        {
            return _vpnConnectionDuration.GetLastConnectionDuration().TotalSeconds;
        }

        /// <summary>
        /// Returns an integer percentage truncated toward zero: 3 failures out of 8 checks gives
        /// 300 / 8 = 37. Returns -1 when no checks were counted, which avoids dividing by zero.
        /// </summary>
        private int GetNoNetRate()
        {
            if (_totalCheckCount > 0)
                return _failCount * 100 / _totalCheckCount;

            _logger.Info($"Skip network availability calculation, checks count: {_totalCheckCount}");
            return -1;
        }
    }
}
