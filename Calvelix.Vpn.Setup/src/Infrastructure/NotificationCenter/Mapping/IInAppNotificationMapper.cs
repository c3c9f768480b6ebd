/*
 * Declares the mapping of API in-app notifications into a list of domain InAppNotification
 * objects.
 */
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Mapping
{
    public interface IInAppNotificationMapper
    {
        List<InAppNotification> Map(IEnumerable<API.NotificationCenter.Models.InAppNotification> inAppNotifications);
    }
}
