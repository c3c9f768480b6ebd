/*
 * Resends in-app events that were stored after failed posts, but only while the network is
 * available. Each stored event from the repository is either dropped as expired, judged against
 * FailedEventExpiration, or passed back through INotificationCenterEvents, which posts it again
 * with its original creation date. All processed events are deleted from the repository in one
 * batch at the end.
 */
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Infrastructure.NotificationCenter.Repository;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.NotificationCenter.InAppEvents
{
    public class NotificationCenterEventLoop : INotificationCenterEventLoop
    {
        private readonly INotificationCenterRepository _repository;
        private readonly INetworkObserver _networkObserver;
        private readonly INotificationCenterEvents _events;
        private readonly NotificationCenterOptions _options;

        public NotificationCenterEventLoop(INotificationCenterRepository repository, INetworkObserver networkObserver,
            INotificationCenterEvents events, NotificationCenterOptions options)
        {
            _repository = repository;
            _networkObserver = networkObserver;
            _events = events;
            _options = options;
        }

        /// <summary>
        /// Sends nothing while offline. Each stored event is either dropped because it expired, or
        /// resent and dropped; a failed resend is stored again by the controller.
        /// </summary>
        public async Task TrySendFailedEvents()
        {
            if (_networkObserver.IsNetworkAvailable is false)
            {
                return;
            }

            var failedEvents = await _repository.GetFailedInAppEvents();
            var eventsToDelete = new List<InAppEventMetadata>();

            foreach (var failedEvent in failedEvents)
            {
                if (IsEventOlderThanWeek(failedEvent))
                {
                    eventsToDelete.Add(failedEvent);
                    continue;
                }

                // The returned bool is not checked, so this event is queued for deletion whether
                // or not the resend worked.
                await _events.TrackInAppEvent(failedEvent.EventType, failedEvent.MessageId,
                    failedEvent.CreationDate, failedEvent.ClickedUrl);
                eventsToDelete.Add(failedEvent);
            }

            // Deletion runs once after the loop, so if the loop exits with an exception nothing is
            // deleted, including events already resent in this pass.
            await _repository.DeleteFailedInAppEvents(eventsToDelete);
        }

        private bool IsEventOlderThanWeek(InAppEventMetadata eventMetadata)
        {
            // Age is UtcNow minus the stored millisecond timestamp after conversion. With a
            // seven-day expiration, an event created eight days ago is dropped unsent, while one
            // created six days ago is resent.
            return DateTime.UtcNow.Subtract(eventMetadata.CreationDate.ConvertUnixTimestampInMillisecondsToDateTime()) > _options.FailedEventExpiration;
        }
    }
}
