/*
 * Backs the screen shown while a manual VPN connection is up: it holds the displayed IP and
 * connection text, reacts to aggregator events and handles disconnecting. ExternalUserDataChanged
 * replaces the shown IP. VpnHasNetworkChanged toggles the notification area and publishes a static
 * no-network header notification. Disconnect marks the screen as busy, asks the connection manager
 * to disconnect with a manual-connection intent, and then navigates back.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.VPN;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;
using Calvelix.Notifications.HomeNotifications.ViewModels;

namespace Calvelix.Features.ManualConnect.ViewModels;

public class ConnectedViewModel : AppScreen, IHandle<ExternalUserDataChanged>, IHandle<VpnHasNetworkChanged>
{
    public delegate ConnectedViewModel Factory(string currentIp, string connectionInfo);

    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IAppNavigator _appNavigator;
    private string _currentIp;
    private string _connectionInfo;
    private bool _isNotificationsEnabled;
    private bool _isDisconnecting;

    public ConnectedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IVpnConnectionManager vpnConnectionManager, IAppNavigator appNavigator, NotificationsHeaderViewModel notifications)
        : base(eventAggregator, analyticsController)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _appNavigator = appNavigator;

        Notifications = notifications;
        // Notifications start enabled; a later VpnHasNetworkChanged with HasNetwork true turns
        // them off.
        IsNotificationsEnabled = true;
    }

    public NotificationsHeaderViewModel Notifications { get; }

    public bool IsNotificationsEnabled
    {
        get => _isNotificationsEnabled;
        set => Set(ref _isNotificationsEnabled, value);
    }

    public string CurrentIp
    {
        get => _currentIp;
        set => Set(ref _currentIp, value);
    }
    
    public string ConnectionInfo
    {
        get => _connectionInfo;
        set => Set(ref _connectionInfo, value);
    }
    
    public bool IsDisconnecting
    {
        get => _isDisconnecting;
        set => Set(ref _isDisconnecting, value);
    }

    public Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        // Only the IP is taken from the message; ConnectionInfo keeps its value.
        CurrentIp = message.Ip;

        return Task.CompletedTask;
    }
    
    public async Task HandleAsync(VpnHasNetworkChanged message, CancellationToken cancellationToken)
    {
        // The value is inverted: notifications are enabled only while the VPN reports no network,
        // the same case in which the header notification below is active.
        IsNotificationsEnabled = !message.HasNetwork;

        // The same cancellation token is passed on; IsActive false clears the no-network
        // notification once network returns.
        await EventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = !message.HasNetwork,
            NotificationType = NotificationType.NoNet,
            NotificationDisplay = NotificationDisplay.Static
        }, cancellationToken);
    }

    public async Task ShowMyIp()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.Ip));
    }

    public async Task Disconnect()
    {
        // Set before the awaits. If the disconnect call throws, navigation is skipped and the flag
        // stays true.
        IsDisconnecting = true;

        await _vpnConnectionManager.Disconnect(ConnectionChangeIntent.ManualConnection);
        // Navigation waits for the disconnect to finish, so the previous screen opens only after
        // the manager returns.
        await _appNavigator.GoToPreviousScreen();
    }
}
