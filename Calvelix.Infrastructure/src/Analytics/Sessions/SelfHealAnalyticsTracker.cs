/*
 * Counts WireGuard self-heal starts for each session and records the time of the latest one, using
 * the self-heal service's event subscribed to in the constructor.
 */
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.VPN;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class SelfHealAnalyticsTracker : AnalyticsTracker
    {
        private readonly IWireguardSelfHeal _wireguardSelfHeal;
        private readonly ITimeProvider _timeProvider;

        private int _selfHealCount;

        public SelfHealAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker,
            IWireguardSelfHeal wireguardSelfHeal,
            ITimeProvider timeProvider) : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _wireguardSelfHeal = wireguardSelfHeal;
            _timeProvider = timeProvider;

            _wireguardSelfHeal.OnSelfHealStarted += HandleOnSelfHealStarted;
        }

        /// <summary>
        /// The event arguments are ignored; each event adds exactly one.
        /// </summary>
        private void HandleOnSelfHealStarted(object sender, object args)
        {
            _selfHealCount++;

            UpdateSessionAnalytics(p =>
            {
                p.SelfHealTotalCount = _selfHealCount;
                // The time is read from the time provider, not taken from the event.
                p.LastSelfHealUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
            });
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            // Reset at session start, so the count covers only the current session.
            _selfHealCount = 0;
        }
    }
}
