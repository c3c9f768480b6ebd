/*
 * Listens for changes to notification category settings and, only when the changed category is VPN
 * auto-connect, reports a settings-change analytics event whose label says whether those
 * notifications were turned on or off. Changes to any other category are ignored.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Analytics;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.VPN.AutoConnect.Managers
{
    public class AutoConnectAnalyticsManager : IHandle<NotificationCategoryStateChanged>
    {
        private readonly IAnalyticsController _analyticsController;
        
        public AutoConnectAnalyticsManager(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }
        
        /// <summary>
        /// Handles each published NotificationCategoryStateChanged. For any other category it
        /// completes without awaiting anything.
        /// </summary>
        public async Task HandleAsync(NotificationCategoryStateChanged message, CancellationToken cancellationToken)
        {
            if (message.CategoryType == NotificationCategoryType.VpnAutoConnected)
            {
                await _analyticsController.TriggerSettingsChangeEvent(new EventData
                {
                    Action = "vpn",
                    Label = message.IsEnabled
                        ? "notifications_on_vpn_auto_connected"
                        : "notifications_off_vpn_auto_connected"
                });
            }
        }
    }
}
