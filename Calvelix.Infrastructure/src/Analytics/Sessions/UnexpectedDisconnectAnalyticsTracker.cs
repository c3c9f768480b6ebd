/*
 * Counts unexpected VPN disconnects within the current analytics session and writes the running
 * count and the time of the latest disconnect into the session record. The counter lives on this
 * tracker and is reset to zero by the session-start override, so counts never carry over from one
 * session to the next.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class UnexpectedDisconnectAnalyticsTracker : AnalyticsTracker, IHandle<UnexpectedDisconnect>
    {
        private readonly ITimeProvider _timeProvider;
        private int _unexpectedDisconnectCount;

        public UnexpectedDisconnectAnalyticsTracker(
            IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            ITimeProvider timeProvider)
            : base(analyticsStorage, sessionAnalyticsTracker) => this._timeProvider = timeProvider;

        public Task HandleAsync(UnexpectedDisconnect message, CancellationToken cancellationToken)
        {
            // Incremented before the update so the record holds the count including this event,
            // e.g. the third disconnect of a session stores 3.
            ++this._unexpectedDisconnectCount;
            this.UpdateSessionAnalytics((System.Action<VpnSessionAnalytics>)(a =>
            {
                a.UnexpectedDisconnectEventCount = new int?(this._unexpectedDisconnectCount);
                a.LastDisconnectUnix = new long?(this._timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds());
            }));
            this.UpdateSessionLastServerIp();
            return Task.CompletedTask;
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message) => this._unexpectedDisconnectCount = 0;
    }
}
