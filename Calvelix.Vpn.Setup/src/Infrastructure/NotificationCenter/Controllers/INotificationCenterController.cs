/*
 * Declares an async fetch of in-app notifications for a user id, wrapped in a Result.
 */
using Calvelix.Domain.Functional;
using Calvelix.Domain.NotificationCenter.Models;

namespace Calvelix.Infrastructure.NotificationCenter.Controllers
{
    public interface INotificationCenterController
    {
        Task<Result<List<InAppNotification>>> GetInAppNotifications(string userId);
    }
}
