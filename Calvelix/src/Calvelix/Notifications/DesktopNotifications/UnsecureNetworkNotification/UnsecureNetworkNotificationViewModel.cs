/*
 * Shows an unsecure-network balloon whenever a ShowUnsecureNetworkNotification message arrives,
 * using the long timeout from AppOptions, and records a screen-view event. ExitAction closes the
 * balloon and records the close click. QuickConnect also brings the main window forward and starts
 * a quick VPN connect.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application;
using Calvelix.Domain.VPN;
using Calvelix.UnsecureNetwork.Messages;
using Calvelix.Utilities;

namespace Calvelix.Notifications.DesktopNotifications.UnsecureNetworkNotification
{
    public class UnsecureNetworkNotificationViewModel : 
        NotificationManager, IHandle<ShowUnsecureNetworkNotification>
    {
        private readonly VpnService _vpnService;
        private readonly TimeSpan _notificationTimeout;

        public UnsecureNetworkNotificationViewModel(ITaskbarIcon taskbarIcon, IEventAggregator eventAggregator, 
            IAnalyticsController analyticsController, VpnService vpnService, AppOptions appOptions) 
            : base(taskbarIcon, eventAggregator, analyticsController)
        {
            _vpnService = vpnService;
            // Converted to milliseconds each time the balloon is shown.
            _notificationTimeout = appOptions.LongDesktopNotificationTimeout;
        }
       
        /// <summary>
        /// The new modifier hides the base member of the same name, so code using this type gets
        /// this version, which also records the close click after closing.
        /// </summary>
        public new Action ExitAction => async () =>
        {
            await TryCloseAsync();
            SendButtonClickEvent("UnsecureNetworkDetectedClose");
        };

        /// <summary>
        /// Closes and raises the main window before connecting; the click is recorded only after
        /// QuickConnect returns.
        /// </summary>
        public async Task QuickConnect()
        {
            await TryCloseAsync();
            AppSingleInstance.FireBringToFront();
            await _vpnService.QuickConnect();
            SendButtonClickEvent("UnsecureNetworkDetectedConnect");
        }

        public async Task HandleAsync(ShowUnsecureNetworkNotification message, CancellationToken cancellationToken)
        {
            await ShowNotification();
        }

        private async Task ShowNotification()
        {
            // The cast truncates to whole milliseconds; for example, a 30-second timeout becomes
            // 30000.
            await ShowCustomBalloon((int)_notificationTimeout.TotalMilliseconds);
            SendScreenViewEvent();
        }
        
        private void SendButtonClickEvent(string label) =>
            AnalyticsController.TriggerButtonClickEvent(Screens.Notification, label).Forget();
        
        private void SendScreenViewEvent() =>
            AnalyticsController.TriggerScreenViewEvent(Screens.Notification, Screens.UnsecureNetworkDetected).Forget();
    }
}
