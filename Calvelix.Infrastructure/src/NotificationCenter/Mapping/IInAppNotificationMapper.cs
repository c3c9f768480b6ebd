/*
 * Maps API-layer in-app notifications from any enumerable into a list of domain in-app
 * notifications.
 */
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Mapping;

public interface IInAppNotificationMapper
{
    List<InAppNotification> Map(IEnumerable<API.NotificationCenter.Models.InAppNotification> inAppNotifications);
}
