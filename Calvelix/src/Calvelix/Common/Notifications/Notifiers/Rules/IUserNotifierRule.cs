/*
 * Asynchronously maps a ProductType and NotificationCategoryType pair to a MessageType through its
 * single member, GetMessageType.
 */
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Models;
using System.Threading.Tasks;

namespace Calvelix.Common.Notifications.Notifiers.Rules;

public interface IUserNotifierRule
{
    Task<MessageType> GetMessageType(ProductType productType, NotificationCategoryType categoryType);
}
