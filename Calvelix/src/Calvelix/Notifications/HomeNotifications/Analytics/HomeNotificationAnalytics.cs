/*
 * Sends a screen-view analytics event when the no-network header notification becomes active.
 * Every other notification type is ignored, and so is the no-network one turning inactive.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Notifications.HomeNotifications.Analytics;

public class HomeNotificationAnalytics : IHandle<HeaderNotificationChanged>
{
    private readonly IAnalyticsController _analyticsController;

    public HomeNotificationAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public async Task HandleAsync(HeaderNotificationChanged message, CancellationToken cancellationToken)
    {
        if (message.NotificationType == NotificationType.NoNet && message.IsActive)
        {
            // The same three fixed arguments are sent on each activation, so repeated activations
            // send repeated events.
            await _analyticsController.TriggerScreenViewEvent("Notification", "nonet", 1);
        }
    }
}
