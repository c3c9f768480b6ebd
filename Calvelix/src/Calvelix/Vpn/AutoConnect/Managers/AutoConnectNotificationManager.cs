/*
 * Reacts to VPN state changes caused by auto-connect and shows the user feedback about them. A
 * connection made automatically shows a "connected automatically" notification. A disconnect shows
 * a notification naming the current Wi-Fi network, but only when pause-VPN is disabled on the
 * connection manager and the current Wi-Fi is trusted. Changes with any other connection reason
 * are dropped at the start of the handler.
 */
using Caliburn.Micro;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.WiFi;
using Calvelix.VPN.AutoConnect.Notifications;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.VPN.AutoConnect.Managers
{
    public class AutoConnectNotificationManager : IHandle<VpnStateChanged>
    {
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ICustomNotificationNotifier _notificationNotifier;
        private readonly IWiFiManager _wifiManager;

        public AutoConnectNotificationManager(IVpnConnectionManager vpnConnectionManager, 
            ICustomNotificationNotifier notificationNotifier, 
            IWiFiManager wifiManager)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _notificationNotifier = notificationNotifier;
            _wifiManager = wifiManager;
        }
    
        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Regular, manual or reconnect changes stop here, so neither notification below can
            // appear for them.
            if(message.ConnectionReason != ConnectionReason.AutoConnect)
            {
                return;
            }
            
            if(message.State == VpnState.Connected)
            {
                await ShowConnectedAutomatically();
                return;
            }
            
            // Because && short-circuits, the awaited Wi-Fi trust lookup runs only for a
            // Disconnected state while pause-VPN is disabled.
            if(IsDisconnected(message) && await _wifiManager.IsCurrentWifiTrusted())
            {
                await ShowDisconnectedOnTrustedNetwork();
            }
        }

        private Task ShowConnectedAutomatically()
        {
            return _notificationNotifier.Show(new NotificationModel
            {
                MainText = Calvelix.Application.Resources.Texts.Vpn_Connection_Notification_ConnectedAutomatically_Title,
                Description = Calvelix.Application.Resources.Texts.Vpn_Connection_Notification_ConnectedAutomatically_Description,
                CategoryType = NotificationCategoryType.VpnAutoConnected,
                Type = NotificationType.Feedback
            });
        }
        
        private async Task ShowDisconnectedOnTrustedNetwork()
        {
            // The SSID is read when the notification is shown, not when the VPN disconnected, and
            // is handed to Show together with the view model type.
            var wifiName = _wifiManager.GetWiFiSsid();
            await _notificationNotifier.Show<DisconnectedOnTrustedNetworkNotificationViewModel>(wifiName);
        }
        
        private bool IsDisconnected(VpnStateChanged _) => 
            _.State == VpnState.Disconnected && _vpnConnectionManager.IsPauseVpnDisabled();
    }
}
