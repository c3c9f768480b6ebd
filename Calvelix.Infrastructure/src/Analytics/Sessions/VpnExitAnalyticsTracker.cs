/*
 * Fills the exit side of the session record and tracks how often and for how long the exit
 * location is unavailable. Exit country, city and IP come from external user data, but only while
 * the connection manager reports Connected. The exit hostname comes from the location in a
 * Connected state change. Exit location state changes drive the outage tracking: a down event
 * bumps a counter and records its start time, and the next Connected state adds the elapsed span
 * to a running total. The counter, start time and total are per session and are reset by the
 * session-start override.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class VpnExitAnalyticsTracker : AnalyticsTracker, IHandle<ExternalUserDataChanged>, IHandle<VpnStateChanged>, IHandle<ExitLocationStateChanged>
    {
        #region Fields

        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ITimeProvider _timeProvider;
        private int _exitLocationUnavailableCount;
        /// <summary>
        /// Start of the current outage, or null when no outage is open. A Connected state with no
        /// open outage adds nothing to the total.
        /// </summary>
        private DateTimeOffset? _exitUnavailableFrom;
        private TimeSpan _totalExitUnavailableTime;

        #endregion

        #region Constructors

        public VpnExitAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            IVpnConnectionManager vpnConnectionManager, 
            ITimeProvider timeProvider)
            : base(analyticsStorage, sessionAnalyticsTracker)
        {
            this._vpnConnectionManager = vpnConnectionManager;
            this._timeProvider = timeProvider;
        }
        #endregion

        #region IHandle

        public Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
        {
            if (this._vpnConnectionManager.VpnState != VpnState.Connected)
            {
                return Task.CompletedTask;
            }

            UpdateSessionAnalytics(new Action<VpnSessionAnalytics>(a =>
            {
                a.ExitCountryCode = message.CountryCode;
                a.ExitLocationName = message.City;
                a.ExitServerIp = message.Ip;
            }));
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            if (message.State != VpnState.Connected || !message.Location.HasValue)
            {
                return Task.CompletedTask;
            }

            var location = message.Location.Value;
            UpdateSessionAnalytics(new Action<VpnSessionAnalytics>(a => 
                a.ExitServerHostname = location.ConnectionName));

            return Task.CompletedTask;
        }

        public Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case MultiHopState.Error when message.Location is MultiHopLocation:
                // An error counts only when the location is a MultiHopLocation, and Idle counts
                // only on a transition into it, so repeated Idle messages do not inflate the
                // count. A second down event before Connected overwrites the start time, so only
                // the span since the latest one is added.
                case MultiHopState.Idle when message.PreviousState != MultiHopState.Idle:
                    var now = this._timeProvider.NowUtcWithOffset();
                    this._exitLocationUnavailableCount++;
                    this._exitUnavailableFrom = now;
                    UpdateSessionAnalytics(new Action<VpnSessionAnalytics>(a =>
                    {
                        a.ExitLocationDownEventCount = this._exitLocationUnavailableCount;
                        a.LastExitLocationDownUnix = this._timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                    }));
                    break;
                case MultiHopState.Connected:
                    if (this._exitUnavailableFrom.HasValue)
                    {
                        // Totals accumulate across outages, e.g. spans of 5000 ms and 2500 ms
                        // store 7500. Convert.ToInt32 rounds the milliseconds and throws
                        // OverflowException past int.MaxValue, which is about 24.8 days.
                        this._totalExitUnavailableTime += this._timeProvider.GetTimeSpan(this._exitUnavailableFrom.Value);
                        this._exitUnavailableFrom = null;
                        UpdateSessionAnalytics(new Action<VpnSessionAnalytics>(a =>
                        {
                            a.ExitLocationDownTotalDurationInMilliseconds = Convert.ToInt32(this._totalExitUnavailableTime.TotalMilliseconds);
                        }));
                    }
                    break;
            }

            return Task.CompletedTask;
        }
        #endregion

        #region Overrides

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            this._exitLocationUnavailableCount = 0;
            this._exitUnavailableFrom = null;
            this._totalExitUnavailableTime = TimeSpan.Zero;
        }

        #endregion
    }
}
