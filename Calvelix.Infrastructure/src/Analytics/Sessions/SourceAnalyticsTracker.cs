/*
 * Copies the user's last known source location, ISP and restriction flag onto each new session
 * record. ExternalUserDataChanged messages update the cached fields, and the HandleSessionStart
 * override writes them to the session that has just started.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Analytics.Sessions.Events;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class SourceAnalyticsTracker : AnalyticsTracker, IHandle<ExternalUserDataChanged>
    {
        private string _countryCode;
        private string _region;
        private string _city;
        private string _isp;
        private bool _isRestricted;

        public SourceAnalyticsTracker(IAnalyticsDataStorage analyticsStorage, ISessionAnalyticsTracker sessionAnalyticsTracker) : base(analyticsStorage, sessionAnalyticsTracker)
        {
        }

        public Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
        {
            // Messages marked Secured are ignored, so the cache keeps the last data seen without
            // protection. Before any such message arrives, the fields stay null and false.
            if (message.Secured)
            {
                return Task.CompletedTask;
            }

            _countryCode = message.CountryCode;
            _region = message.Region;
            _city = message.City;
            _isp = message.Isp;
            _isRestricted = message.IsRestricted;

            return Task.CompletedTask;
        }
        
        protected override
            void HandleSessionStart(AnalyticsSessionStarted message)
        {
            // Writes the cached values as they stand at session start; within this class, later
            // changes are not applied to a session that has already started.
            UpdateSessionAnalytics(session =>
            {
                session.CountryCode = _countryCode;
                session.CountryRegion = _region;
                session.City = _city;
                session.Isp = _isp;
                session.IsRestricted = _isRestricted;
            });
        }
    }
}
