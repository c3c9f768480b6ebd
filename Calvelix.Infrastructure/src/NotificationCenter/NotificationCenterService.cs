/*
 * Pulls the signed-in user's in-app notifications from the server, merges them with the locally
 * cached copy, and persists the merged result. RefreshNotifications is the entry point: it fetches
 * the server list and hands it to FilterNotifications. FilterNotifications copies read marks from
 * the cache, works out which messages are new and which have disappeared, then saves, deletes,
 * reports delivery and raises NotificationsChanged. SaveNotificationAsRead changes only the cache,
 * and RefreshNotifications later carries that read mark onto the server copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication.UserInfo;
using Calvelix.Domain.Functional;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Infrastructure.NotificationCenter.Controllers;
using Calvelix.Infrastructure.NotificationCenter.InAppEvents;
using Calvelix.Infrastructure.NotificationCenter.Repository;

namespace Calvelix.Infrastructure.NotificationCenter
{
    public class NotificationCenterService : INotificationCenterService
    {
        private readonly INotificationCenterController _controller;

        private readonly INotificationCenterEvents _events;

        private readonly INotificationCenterRepository _repository;

        private readonly IUserInfoProvider _userInfo;

        /// <summary>
        /// Raised only from FilterNotifications, and only when something changed, with the full
        /// merged server list as its argument.
        /// </summary>
        public event EventHandler<List<InAppNotification>> NotificationsChanged;

        public NotificationCenterService(INotificationCenterController controller, INotificationCenterEvents events, INotificationCenterRepository repository, IUserInfoProvider userInfo)
        {
            _controller = controller;
            _events = events;
            _repository = repository;
            _userInfo = userInfo;
        }

        public async Task RefreshNotifications()
        {
            string externalId = await _userInfo.GetExternalId();
            // A null or empty id means nobody is signed in, so nothing is fetched and the cache is
            // left as it is.
            if (string.IsNullOrEmpty(externalId))
            {
                return;
            }
            Result<List<InAppNotification>> result = await _controller.GetInAppNotifications(externalId);
            // A failed fetch is dropped silently: the cache is kept and no event is raised.
            if (result.Success)
            {
                await FilterNotifications(result.Value);
            }
        }

        public async Task<List<InAppNotification>> GetCachedNotifications()
        {
            return await _repository.GetNotifications();
        }

        public async Task SaveNotificationAsRead(string messageId)
        {
            InAppNotification inAppNotification = await _repository.GetNotification(messageId);
            // An unknown message id does nothing, and marking as read here never raises
            // NotificationsChanged.
            if (inAppNotification != null)
            {
                inAppNotification.MarkAsRead();
                await _repository.SaveNotification(inAppNotification);
            }
        }

        private async Task FilterNotifications(List<InAppNotification> newList)
        {
            List<InAppNotification> cachedNotifications = await GetCachedNotifications();
            // This must run before the comparisons and the save, because it changes items in
            // newList so that the saved copies keep their read mark.
            bool wasChange = SyncReadNotifications(cachedNotifications, newList);
            // list holds messages that are new from the server; list2 holds cached messages the
            // server no longer returns. Both are matched by MessageId only.
            List<InAppNotification> list = FilterOutNotifications(newList, cachedNotifications);
            List<InAppNotification> list2 = FilterOutNotifications(cachedNotifications, newList);
            // Returns early only when the id sets match and no read mark was copied. A change to
            // any other field of a known message is not saved by this check.
            if (list.Count <= 0 && list2.Count <= 0 && !wasChange)
            {
                return;
            }
            // Example: cache {A read, B}, server {A unread, C}. A is marked read, list = {C},
            // list2 = {B}. A and C are saved, B is deleted, delivery of C is tracked, and the
            // event fires with {A, C}.
            await _repository.SaveNotifications(newList);
            await _repository.DeleteNotifications(list2);
            await DeliverNotifications(list);
            this.NotificationsChanged?.Invoke(this, newList);
        }

        private static List<InAppNotification> FilterOutNotifications(IEnumerable<InAppNotification> listToIterate, IReadOnlyCollection<InAppNotification> listToCompare)
        {
            // Checks each item against the whole other collection, so the cost grows as n × m.
            // When listToCompare is empty, every item is returned.
            return listToIterate.Where((InAppNotification i) => listToCompare.All((InAppNotification c) => c.MessageId != i.MessageId)).ToList();
        }

        private static bool SyncReadNotifications(IReadOnlyCollection<InAppNotification> oldList, List<InAppNotification> newList)
        {
            bool wasChange = false;
            newList.ForEach(delegate(InAppNotification n)
            {
                // Read marks only move from the cache onto the server copy. A message that is
                // unread in the cache never clears a read mark the server sends.
                if (oldList.Any((InAppNotification o) => o.MessageId == n.MessageId && o.IsRead && !n.IsRead))
                {
                    n.MarkAsRead();
                    wasChange = true;
                }
            });
            return wasChange;
        }

        private async Task DeliverNotifications(List<InAppNotification> notifications)
        {
            if (notifications.Count <= 0)
            {
                return;
            }
            // Deliveries are tracked one at a time, in list order. An exception from TrackDelivery
            // stops the rest and means the event is not raised.
            foreach (InAppNotification notification in notifications)
            {
                await _events.TrackDelivery(notification.MessageId);
            }
        }
    }
}
