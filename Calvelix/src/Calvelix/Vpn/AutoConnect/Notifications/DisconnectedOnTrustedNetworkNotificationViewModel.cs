/*
 * Notification view model for an auto-connected VPN that disconnected on a trusted Wi-Fi network.
 * It carries the network name for display and closes itself once the VPN starts connecting again.
 * It is a Feedback notification in the trusted-network-joined category, reports no shown-analytics
 * model and never offers to turn the feature off. Every constructor argument except the Wi-Fi name
 * goes straight to the CustomNotificationViewModel base.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Configurators;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Providers;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities.Scheduling;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.VPN.AutoConnect.Notifications
{
    public class DisconnectedOnTrustedNetworkNotificationViewModel : CustomNotificationViewModel, IHandle<VpnStateChanged>
    {
        public DisconnectedOnTrustedNetworkNotificationViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IScheduler scheduler,
            INotificationSettingsProvider notificationSettingsProvider,
            INotificationCategoryStatusUpdater notificationCategoryStatusUpdater,
            NotificationDisplayOptions notificationDisplayOptions,
            string wifiName) : base(eventAggregator, analyticsController, scheduler, notificationSettingsProvider, notificationCategoryStatusUpdater, notificationDisplayOptions)
        {
            WifiName = wifiName;
        }
        
        public string WifiName { get; }
        public override NotificationType Type => NotificationType.Feedback;
        public override NotificationCategoryType CategoryType => NotificationCategoryType.VpnTrustedNetworkJoined;
        public override AnalyticsModel? ShownAnalyticsModel => null;
        public override bool IsSuggestToTurnOffFeatureEnabled => false;

        /// <summary>
        /// A new connection attempt makes this disconnect notice stale, so Connecting closes it.
        /// Connected, Disconnected and other states leave it open.
        /// </summary>
        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            if(message.State == VpnState.Connecting)
            {
                await TryCloseAsync();
            }
        }
    }
}
