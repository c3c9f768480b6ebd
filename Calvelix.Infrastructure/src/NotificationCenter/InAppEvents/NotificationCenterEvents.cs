/*
 * Records in-app and user events by stamping them with the current time from ITimeProvider and
 * forwarding them to the events controller. The four in-app tracking methods share
 * TrackInAppEvent, which is also used to resend stored events with their original timestamp. Only
 * click events carry a URL. Timestamps are Unix milliseconds, except for app start, which passes
 * the full offset time for the controller to format.
 */
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Infrastructure.NotificationCenter.Controllers;
using Calvelix.Utilities.Timing;
using System;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.NotificationCenter.InAppEvents
{
    public class NotificationCenterEvents : INotificationCenterEvents
    {
        private readonly ITimeProvider _timeProvider;
        private readonly INotificationCenterEventsController _controller;

        public NotificationCenterEvents(ITimeProvider timeProvider, INotificationCenterEventsController controller)
        {
            _timeProvider = timeProvider;
            _controller = controller;
        }

        public async Task TrackDelivery(string messageId)
        {
            // Delivery, open and close events pass a null URL, and awaiting here discards the
            // controller's success flag.
            await TrackInAppEvent(InAppEventType.Delivery, messageId, GetCurrentTimeUnixTimestamp(), null);
        }

        public async Task TrackInAppOpen(string messageId)
        {
            await TrackInAppEvent(InAppEventType.Open, messageId, GetCurrentTimeUnixTimestamp(), null);
        }

        public async Task TrackInAppClose(string messageId)
        {
            await TrackInAppEvent(InAppEventType.Close, messageId, GetCurrentTimeUnixTimestamp(), null);
        }

        public async Task TrackInAppClick(string messageId, string url)
        {
            await TrackInAppEvent(InAppEventType.UrlClick, messageId, GetCurrentTimeUnixTimestamp(), url);
        }

        /// <summary>
        /// Public so that stored events can be resent with their saved creation date rather than
        /// the current time.
        /// </summary>
        public async Task<bool> TrackInAppEvent(InAppEventType eventType, string messageId, long creationDate, string url)
        {
            return await _controller.PostInAppEvent(eventType, messageId, creationDate, url);
        }

        public async Task<bool> TrackLogIn()
        {
            return await _controller.PostLogInEvent(GetCurrentTimeUnixTimestamp());
        }

        public async Task<bool> TrackAppStart()
        {
            return await _controller.PostAppStartEvent(GetCurrentTime());
        }

        /// <summary>
        /// Carries no timestamp, since the controller sends only a fixed connection flag.
        /// </summary>
        public async Task<bool> TrackConnected()
        {
            return await _controller.PostConnectedEvent();
        }

        private DateTimeOffset GetCurrentTime()
        {
            return _timeProvider.NowUtcWithOffset();
        }

        private long GetCurrentTimeUnixTimestamp()
        {
            // Milliseconds since the Unix epoch; a time one second after the epoch gives 1000.
            return GetCurrentTime().ToUnixTimeMilliseconds();
        }
    }
}
