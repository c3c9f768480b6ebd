/*
 * Fetches in-app notifications for a user id and wraps the list in a Result that can also carry a
 * failure.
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
