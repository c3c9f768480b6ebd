/*
 * Records one analytics entry per VPN session and keeps it updated from connection events. When
 * the connection manager raises SessionStarting, a new session id is created. The previous session
 * is ended if it is still open and the VPN is not paused, and a record built from the current user
 * settings is stored before AnalyticsSessionStarted is published. Connecting stores the SDN unit.
 * An intentional disconnect, or a pause that goes from Enabling straight to Disabled, marks the
 * record complete and publishes AnalyticsSessionEnded. The fields _isConnected, _pauseState and
 * _isLanInvisible carry state between these handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class SessionAnalyticsTracker : 
        ISessionAnalyticsTracker,
        IHandle<VpnStateChanged>,
        IHandle<LocalNetworkVisibilityChanged>,
        IHandle<PauseVpnState>
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;
        private readonly IAnalyticsDataStorage _analyticsStorage;
        private readonly IAnalyticsController _analyticsController;
        private readonly IUserSettingsStorage _userSettingsStorage;
        private readonly IInternetKillClient _internetKillClient;
        private readonly IVpnConnectionManager _vpnConnectionManager;

        private bool _isLanInvisible;
        private bool _isConnected;
        private PauseStates _pauseState;
        
        public SessionAnalyticsTracker(IEventAggregator eventAggregator, IAnalyticsDataStorage analyticsStorage,
            IAnalyticsController analyticsController, IUserSettingsStorage userSettingsStorage, IInternetKillClient internetKillClient, IVpnConnectionManager vpnConnectionManager)
        {
            _eventAggregator = eventAggregator;
            _analyticsStorage = analyticsStorage;
            _analyticsController = analyticsController;
            _userSettingsStorage = userSettingsStorage;
            _internetKillClient = internetKillClient;
            _vpnConnectionManager = vpnConnectionManager;

            // The async lambda makes this handler fire-and-forget, so TryStartNewSession catches
            // and logs every exception instead of letting it escape the event.
            _vpnConnectionManager.SessionStarting += async (sender, analyticsLabel) => await TryStartNewSession(analyticsLabel);
        }

        /// <summary>
        /// Id of the open session, or null after EndSession. The sync manager reads it to skip
        /// uploading the session still in progress.
        /// </summary>
        public string SessionId { get; private set; }

        public async Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            // The old state is compared before it is overwritten below. A move from Enabling
            // straight to Disabled ends the session as not canceled.
            if (_pauseState == PauseStates.Enabling && message.State == PauseStates.Disabled)
            {
                await EndSession("disconnect_during_pause", false);
            }
            _pauseState = message.State;
        }
        
        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case VpnState.Connected:
                    // Marks that this session reached Connected, which decides isCanceled when the
                    // session later ends.
                    _isConnected = true;
                    await _analyticsController.TriggerEvent("ActiveUser", "VpnConnected", "vpn");
                    var location = message.Location;
                    // With no location, the SDN unit is stored as an empty string.
                    var sdnUnit = location.HasValue ? location.Value.GetSdnUnit() : string.Empty;
                    _analyticsStorage.UpdateSessionAnalytics(SessionId, session => session.SdnUnit = sdnUnit);
                    break;
                case VpnState.Disconnected:
                    // Only a deliberate disconnect ends the session; disconnects caused by
                    // enabling pause, or with reason Updating, keep it open. Example: a session
                    // that starts and then disconnects before ever connecting ends with isCanceled
                    // true.
                    if (message is {IsDoneWithIntent: true, EnablingPause: false, ConnectionReason: not ConnectionReason.Updating})
                    {
                        var isCanceled = !_isConnected;
                        await EndSession(message.AnalyticsLabel, isCanceled);
                    }
                    break;
            }
        }

        public Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken)
        {
            _isLanInvisible = !message.IsVisible;
            return Task.CompletedTask;
        }

        private async Task TryStartNewSession(string analyticsLabel)
        {
            try
            {
                await StartNewSession(analyticsLabel);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to start new session");
            }
        }

        private async Task StartNewSession(string analyticsLabel)
        {
            // A still-open session is ended here only when pause is Disabled. In any other pause
            // state it is replaced without an ended event.
            if (!string.IsNullOrWhiteSpace(SessionId) && _pauseState is PauseStates.Disabled)
            {
                await EndSession(analyticsLabel, false);
            }
            // The id and connection flag are set before the awaits below, so handlers that run
            // during those awaits already see the new session.
            SessionId = Guid.NewGuid().ToString();
            _isConnected = false;
            var settings = await _userSettingsStorage.GetUserSettings();
            var isRestrictedModeCheckEnabled = settings.RestrictionModeCheckEnabled;
            var isAdBlockerEnabled = settings.CleanWebEnabled;
            var isKillSwitchEnabled = await _internetKillClient.IsKillSwitchEnabledAsync();
            
            var session = new VpnSessionAnalytics
            {
                Id = SessionId,
                Protocol = settings.VpnProtocolType.ToString(),
                IsNoBordersEnabled = isRestrictedModeCheckEnabled,
                IsCleanWebEnabled = isAdBlockerEnabled,
                IsKillSwitchEnabled = isKillSwitchEnabled,
                BypassAppCount = GetBypassedAppsCount(settings),
                RouteAppCount = GetRoutedAppsCount(settings),
                BypassAddressCount = GetBypassedAddressesCount(settings),
                IsInvisibleOnLan = _isLanInvisible
            };

            // The record is stored before the started event is published, so handlers of that
            // event can update it.
            _analyticsStorage.AddSessionAnalytics(session);
            await _eventAggregator.PublishOnUIThreadAsync(new AnalyticsSessionStarted(analyticsLabel));
        }

        private async Task EndSession(string analyticsLabel, bool isCanceled)
        {
            _analyticsStorage.UpdateSessionAnalytics(SessionId, session =>
            {
                session.IsIncomplete = false;
            });
            await _eventAggregator.PublishOnUIThreadAsync(new AnalyticsSessionEnded(analyticsLabel, isCanceled));

            // SessionId is cleared only after the ended event has been awaited, so it still names
            // the ended session while that publish runs.
            SessionId = null;
            _isConnected = false;
        }
        
        /// <summary>
        /// Each count is zero when the matching feature is off, whatever the list holds. For
        /// example, SplitTunneling true with three Applications gives 3.
        /// </summary>
        private static int GetBypassedAppsCount(UserSettings settings) => settings.SplitTunneling ? settings.Applications.Count : 0;
        private static int GetRoutedAppsCount(UserSettings settings) => settings.ReverseAppSplitTunnelingEnabled ? settings.ReverseApplications.Count : 0;
        private static int GetBypassedAddressesCount(UserSettings settings) => settings.IpSplitTunneling ? settings.Websites.Count : 0;
    }
}
