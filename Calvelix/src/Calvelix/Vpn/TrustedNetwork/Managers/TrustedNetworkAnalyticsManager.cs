using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Events;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Domain.Analytics;
    
namespace Calvelix.VPN.TrustedNetwork.Managers
{
/// <summary>
/// Reports an analytics settings-change event when the user switches notifications for the
/// trusted-network-joined category on or off. Events for every other notification category are
/// ignored.
/// </summary>
public class TrustedNetworkAnalyticsManager : IHandle<NotificationCategoryStateChanged>
    {
        private readonly IAnalyticsController _analyticsController;

        public TrustedNetworkAnalyticsManager(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        public async Task HandleAsync(NotificationCategoryStateChanged message, CancellationToken cancellationToken)
        {
            if (message.CategoryType == NotificationCategoryType.VpnTrustedNetworkJoined)
            {
                // The label encodes the new state: enabling the category sends
                // "notifications_on_trusted_network_joined", and disabling it sends
                // "notifications_off_trusted_network_joined", both under the "vpn" action.
                await _analyticsController.TriggerSettingsChangeEvent(new EventData
                {
                    Action = "vpn",
                    Label = message.IsEnabled ? "notifications_on_trusted_network_joined" : "notifications_off_trusted_network_joined"
                });
            }
        }
    }
}
