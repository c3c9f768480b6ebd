/*
 * Periodically reminds a disconnected user to connect the VPN through a balloon. Event handlers
 * keep flags for session lock, network availability, login, and whether the current Wi-Fi SSID is
 * trusted. AppStarting loads the initial values and the stored reminder state, and starts the
 * timer if the user was onboarded; unlocking the session starts it again. When the timer fires,
 * ShowCustomBalloon checks the flags, the stored snooze end and the status-notification setting,
 * shows the balloon, and moves the snooze end one day ahead. It then stops the timer in every
 * case. Button methods connect, snooze for 30 days, turn reminders off for good, or close.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Computer.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Notifications;
using Calvelix.Domain.Application;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Settings.Observers;
using Calvelix.Utilities;
using ITimer = Calvelix.Domain.Concurrency.ITimer;

namespace Calvelix.Notifications.DesktopNotifications.ReminderToConnectNotification
{
    public class ReminderToConnectNotificationViewModel : NotificationManager,
        IHandle<NetworkAvailabilityChanged>, IHandle<UserLoggedIn>, IHandle<UserLoggedOut>,
        IHandle<TrustedNetworksChanged>, IHandle<AppStarting>, IHandle<SessionSwitched>
    {
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly VpnService _vpnService;
        private readonly ITimer _connectionReminderTimer;
        private readonly SettingsStorage _settingsStorage;
        private readonly IWiFiManager _wifiManager;
        /// <summary>
        /// Delay between StartTimer and the reminder check, taken once from AppOptions.
        /// </summary>
        private readonly TimeSpan _reminderInterval;
        private readonly INetworkObserver _networkObserver;
        private readonly IStatusNotificationsObserver _statusNotificationsObserver;
        private bool _isSessionLocked;
        private bool _isNetworkAvailable;
        /// <summary>
        /// Starts false, so no reminder can show until a UserLoggedIn message arrives.
        /// </summary>
        private bool _isUserLoggedIn;
        /// <summary>
        /// Refreshed only at startup and when the trusted list changes, each time against the SSID
        /// reported at that moment.
        /// </summary>
        private bool _isCurrentWifiTrusted;
        /// <summary>
        /// In-memory copy of the stored reminder state; StartTimer checks only for
        /// DoNotRemindAgain, and Snoozed relies on the stored snooze end instead.
        /// </summary>
        private ReminderToConnectState _notificationState;

        public ReminderToConnectNotificationViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController, ITaskbarIcon taskbarIcon,
            IVpnConnectionManager vpnConnectionManager, ITimer connectionReminderTimer,
            IWiFiManager wifiManager, VpnService vpnService, SettingsStorage settingsStorage,
            AppOptions appOptions, INetworkObserver networkObserver, IStatusNotificationsObserver statusNotificationsObserver)
            : base(taskbarIcon, eventAggregator, analyticsController)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _vpnService = vpnService;
            _settingsStorage = settingsStorage;
            _connectionReminderTimer = connectionReminderTimer;
            _wifiManager = wifiManager;
            _reminderInterval = appOptions.ReminderToConnectInterval;
            _networkObserver = networkObserver;
            _statusNotificationsObserver = statusNotificationsObserver;
        }
        
        public ReminderToConnectState NotificationState
        {
            get => _notificationState;
            set => Set(ref _notificationState, value);
        }

        /// <summary>
        /// A user who chose not to be reminded again never gets the timer started.
        /// </summary>
        public void StartTimer()
        {
            if (NotificationState == ReminderToConnectState.DoNotRemindAgain)
                return;

            // This class's parameterless ShowCustomBalloon is the callback, so the timer runs the
            // full check-and-show logic rather than showing unconditionally.
            _connectionReminderTimer.Start(_reminderInterval, ShowCustomBalloon);
        }

        /// <summary>
        /// Closes first, then connects only if the VPN is still Disconnected, because it may have
        /// connected while the balloon was open. The click event is not awaited, and the main
        /// window is brought forward after the quick connect returns.
        /// </summary>
        public async Task Connect()
        {
            await TryCloseAsync();

            if (_vpnConnectionManager.VpnState != VpnState.Disconnected)
                return;

            AnalyticsController.TriggerButtonClickEvent(Screens.Notification, "VpnConnectionReminderConnect").Forget();
            await _vpnService.QuickConnect(connectionReason: ConnectionReason.Regular);
            AppSingleInstance.FireBringToFront();
        }

        /// <summary>
        /// Runs when the timer fires and stops the timer whether or not anything was shown; the
        /// timer only runs again on the next StartTimer call, at app start or session unlock.
        /// </summary>
        public async Task ShowCustomBalloon()
        {
            if (await ShouldShowNotification())
            {
                // 15000 ms, so the reminder balloon is requested for 15 seconds.
                await ShowCustomBalloon(15000);
                AnalyticsController.TriggerScreenViewEvent(Screens.Notification, Screens.VpnConnectionReminderDisplayed).Forget();
                // Each shown reminder snoozes the next one by a day. Example: shown at 10:00 UTC,
                // the next check passes no earlier than 10:00 UTC the following day.
                await _settingsStorage.SaveReminderToConnectSnoozingEnd(DateTimeOffset.UtcNow.AddDays(1));
            }

            _connectionReminderTimer.Stop();
        }

        /// <summary>
        /// Snoozes for 30 days from now. It records the click, closes, and then stores and mirrors
        /// the Snoozed state.
        /// </summary>
        public async Task SaveReminderToConnectSnoozingEnd()
        {
            await _settingsStorage.SaveReminderToConnectSnoozingEnd(DateTimeOffset.UtcNow.AddDays(30));
            await AnalyticsController.TriggerButtonClickEvent(Screens.Notification, "VpnConnectionReminderSnoozed");
            await TryCloseAsync();
            await _settingsStorage.SaveReminderToConnectState(ReminderToConnectState.Snoozed);
            NotificationState = ReminderToConnectState.Snoozed;
        }

        public async Task DisableNotification()
        {
            // The assignment expression updates the property and passes the same value to storage
            // in one step.
            await _settingsStorage.SaveReminderToConnectState(NotificationState = ReminderToConnectState.DoNotRemindAgain);
            await TryCloseAsync();
            await AnalyticsController.TriggerButtonClickEvent(Screens.Notification, "VpnConnectionReminderDoNotShowAgain");
        }

        public async Task Close()
        {
            await TryCloseAsync();
            await AnalyticsController.TriggerButtonClickEvent(Screens.Notification, "VpnConnectionReminderClose");
        }

        public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
        {
            // Initial values are read here rather than in the constructor.
            _isCurrentWifiTrusted = (await _settingsStorage.GetTrustedNetworks()).Contains(_wifiManager.GetWiFiSsid());
            _isNetworkAvailable = _networkObserver.IsNetworkAvailable;
            NotificationState = await _settingsStorage.GetWasReminderToConnectState();

            // A user who has not been onboarded gets no timer at startup.
            if (await _settingsStorage.GetWasOnboarded())
                StartTimer();
        }
        
        public Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
        {
            _isNetworkAvailable = message.IsAvailable;
            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            _isUserLoggedIn = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            _isUserLoggedIn = false;
            return Task.CompletedTask;
        }

        public Task HandleAsync(TrustedNetworksChanged message, CancellationToken cancellationToken)
        {
            _isCurrentWifiTrusted = message.NewTrustedNetworks.Contains(_wifiManager.GetWiFiSsid());
            return Task.CompletedTask;
        }

        public Task HandleAsync(SessionSwitched message, CancellationToken cancellationToken)
        {
            _isSessionLocked = message.IsLocked;
          
            // Unlocking restarts the timer. Locking does not stop it, but ShouldShowNotification
            // returns false while locked.
            if(!_isSessionLocked)
                StartTimer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Every condition must hold: VPN disconnected, session unlocked, network available, user
        /// logged in, and current Wi-Fi not trusted. Only then is the stored snooze end read, and
        /// the reminder is shown only if that time has passed and status notifications are enabled.
        /// </summary>
        private async Task<bool> ShouldShowNotification()
        {
            var shouldShowNotification = _vpnConnectionManager.VpnState == VpnState.Disconnected
                                         && !_isSessionLocked
                                         && _isNetworkAvailable
                                         && _isUserLoggedIn
                                         && !_isCurrentWifiTrusted;
            if (shouldShowNotification)
            {
                var now = DateTimeOffset.UtcNow;
                var shouldBeNotifiedAfter = await _settingsStorage.GetReminderToConnectSnoozingEnd();
                // Example: a snooze end of tomorrow makes this false today, even when all the
                // flags allow a reminder.
                shouldShowNotification = now >= shouldBeNotifiedAfter;
            }

            return shouldShowNotification && _statusNotificationsObserver.IsEnabled;
        }
    }
}
