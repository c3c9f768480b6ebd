/*
 * Turns changes to the unsecure-network notification category into a settings-change analytics
 * event with action "vpn" and a label saying whether those notifications were switched on or off;
 * changes to any other category are ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Analytics;

namespace Calvelix.VPN.UnsecureNetwork.Managers
{
    public class UnsecureNetworkAnalyticsManager : IHandle<NotificationCategoryStateChanged>
    {
        private readonly IAnalyticsController _analyticsController;

        public UnsecureNetworkAnalyticsManager(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public async Task HandleAsync(NotificationCategoryStateChanged message, CancellationToken cancellationToken)
        {
            if (message.CategoryType != NotificationCategoryType.VpnUnsecureNetworkDetected)
            {
                return;
            }

            // The label comes from IsEnabled: true gives the notifications_on label and false
            // gives the notifications_off label.
            await _analyticsController.TriggerSettingsChangeEvent(new EventData
            {
                Action = "vpn",
                Label = message.IsEnabled
                    ? "notifications_on_unsecure_networks_detected"
                    : "notifications_off_unsecure_networks_detected"
            });
        }
    }
}
