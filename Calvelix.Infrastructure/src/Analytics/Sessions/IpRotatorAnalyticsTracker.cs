/*
 * Counts IP rotations within a session while the rotator listening setting is on, with the time of
 * the latest one. It also has a method that writes a rotation error total supplied by its caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class IpRotatorAnalyticsTracker : AnalyticsTracker, IIpRotatorAnalyticsTracker, IHandle<ListenIpRotatorChanged>
    {
        private readonly IIpRotatorStatus _ipRotatorStatus;
        private readonly ITimeProvider _timeProvider;
        /// <summary>
        /// Set from the last ListenIpRotatorChanged message; it starts false, so rotations before
        /// the first message are not counted, and it is kept across sessions.
        /// </summary>
        private bool _isRotatorOn;
        private int _ipRotationCount;

        public IpRotatorAnalyticsTracker(IAnalyticsDataStorage analyticsStorage,
            ISessionAnalyticsTracker sessionAnalyticsTracker, IIpRotatorStatus ipRotatorStatus, ITimeProvider timeProvider) : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _ipRotatorStatus = ipRotatorStatus;
            _timeProvider = timeProvider;
            _ipRotatorStatus.OnNextLocationRotationChanged += OnIpRotated;
        }

        /// <summary>
        /// The value is written as given and not added to, so the caller must pass the running
        /// total.
        /// </summary>
        public void UpdateIpRotationErrors(int totalErrors)
        {
            UpdateSessionAnalytics(a => { a.RotatingIpErrorCount = totalErrors; });
        }

        public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
        {
            _isRotatorOn = message.IsOn;
            return Task.CompletedTask;
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            // Only the count is reset; the on/off flag carries over to the next session.
            _ipRotationCount = 0;
        }

        /// <summary>
        /// The DateTime argument is ignored; the recorded time comes from the time provider.
        /// </summary>
        private void OnIpRotated(object sender, DateTime e)
        {
            if (_isRotatorOn)
            {
                _ipRotationCount++;

                UpdateSessionAnalytics(p =>
                {
                    p.RotatingIpEventCount = _ipRotationCount;
                    p.LastRotatingIpUnix = _timeProvider.NowUtcWithOffset().ToUnixTimeMilliseconds();
                });
            }
        }
    }
}
