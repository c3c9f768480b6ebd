/*
 * Keeps the kill switch and internet-kill flags of a remote service in step with VPN activity,
 * sending each change through the VPN hub connection and reading flags back fresh on every query.
 * Public setters call the hub first and then raise events, so listeners only hear of changes the
 * service accepted. Some setters then turn internet kill on or off, depending on VPN state, pause
 * state and strict mode. VPN state messages, pause changes, protocol changes and logout all feed
 * the same enable and disable calls. The last known protocol is cached and sent whenever internet
 * kill is enabled.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.Settings;

namespace Calvelix.Infrastructure.Settings.InternetKill
{
    public class InternetKillHubClient : IInternetKillClient, IListenUserLogout, IListenPauseVpnStateChange, IListenVpnProtocolChanged, IHandle<VpnStateChanged>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IVpnHubConnection _vpnHubConnection;
        /// <summary>
        /// Set by protocol-change notifications and by every VPN state message. It holds the enum's
        /// zero value until one of them arrives.
        /// </summary>
        private VpnProtocol _currentProtocol;

        public event EventHandler<bool> OnKillSwitchChanged;
        public event EventHandler<bool> OnInternetKillChanged;
        public event EventHandler<EventArgs> OnInternetKillToggleFailed;
        public event EventHandler<bool> OnKillSwitchOptionChanged;

        public InternetKillHubClient(IVpnHubConnection vpnHubConnection, IServiceHubConnection connection, IVpnConnectionManager vpnConnectionManager)
        {
            _vpnHubConnection = vpnHubConnection;
            // Lets listeners refresh the kill switch state each time the service connection is
            // re-established.
            connection.ConnectionChanged += VpnServiceAvailabilityChanged;
            _vpnConnectionManager = vpnConnectionManager;
        }

        public async Task EnableKillSwitch()
        {
            await _vpnHubConnection.KillSwitchHub.Invoke(settingsService => settingsService.SetKillSwitch(true));
            _logger.Info("Killswitch successfully enabled");
            OnKillSwitchChanged?.Invoke(this, true);

            // When already connected, the toggle path enables internet kill unless a pause is
            // Paused or Disabling.
            if (_vpnConnectionManager.VpnState == VpnState.Connected)
            {
                await ToggleInternetKillAsync(_vpnConnectionManager.VpnState);
            }

            // Strict mode blocks traffic even while disconnected, so internet kill is enabled
            // unless a pause is ending. A connected strict setup can therefore reach
            // EnableInternetKillAsync twice in one call.
            if (await IsStrictKillSwitchEnabledAsync() && (_vpnConnectionManager.PauseVpnState != PauseStates.Disabling))
            {
                await EnableInternetKillAsync();
            }
        }

        public async Task DisableKillSwitch()
        {
            await _vpnHubConnection.KillSwitchHub.Invoke(settingsService => settingsService.SetKillSwitch(false));

            _logger.Info("Killswitch successfully disabled");
            OnKillSwitchChanged?.Invoke(this, false);

            // The false event is raised only when the service confirms internet kill is off. If it
            // stays on, listeners get no internet-kill event.
            if (!await IsInternetKillEnabledAsync())
            {
                OnInternetKillChanged?.Invoke(this, false);
            }
        }

        public async Task SetStrictKillSwitch()
        {
            await _vpnHubConnection.KillSwitchHub.Invoke(settingsService => settingsService.SetStrictKillSwitch(true));
            // Strict mode acts only when the kill switch is on. While a pause is Disabling,
            // internet kill is lifted only if the VPN is Disconnected. Disabling with a connected
            // VPN changes nothing.
            if (await IsKillSwitchEnabledAsync())
            {
                if (_vpnConnectionManager.PauseVpnState != PauseStates.Disabling)
                {
                    await EnableInternetKillAsync();
                }
                else if (_vpnConnectionManager.VpnState == VpnState.Disconnected)
                {
                    await DisableInternetKillAsync();
                }
            }

            OnKillSwitchOptionChanged?.Invoke(this, true);
        }

        public async Task SetSoftKillSwitch()
        {
            await _vpnHubConnection.KillSwitchHub.Invoke(settingsService => settingsService.SetStrictKillSwitch(false));
            // In soft mode a disconnected VPN must not keep traffic blocked, so internet kill is
            // lifted.
            if (await IsKillSwitchEnabledAsync() && _vpnConnectionManager.VpnState == VpnState.Disconnected)
            {
                await DisableInternetKillAsync();
            }

            OnKillSwitchOptionChanged?.Invoke(this, false);
        }

        public async Task DisableInternetKillAsync()
        {
            await _vpnHubConnection.KillSwitchHub.Invoke(settingsService => settingsService.DisableInternetKill());

            OnInternetKillChanged?.Invoke(this, false);
        }

        public async Task EnableInternetKillAsync()
        {
            // The protocol enum goes to the service as its integer value.
            await _vpnHubConnection.KillSwitchHub.Invoke(settingsService => settingsService.EnableInternetKill((int)_currentProtocol));
            OnInternetKillChanged?.Invoke(this, true);
        }

        public async Task<bool> IsKillSwitchEnabledAsync()
        {
            // Each query asks the service afresh and unwraps the result with ValueOrDefault. No
            // flag is cached on this side.
            return (await _vpnHubConnection.KillSwitchHub.Get<bool>(settingsService => settingsService.IsKillSwitchEnabled())).ValueOrDefault;
        }

        public async Task<bool> IsInternetKillEnabledAsync()
        {
            return (await _vpnHubConnection.KillSwitchHub.Get<bool>(settingsService => settingsService.IsInternetKillEnabled())).ValueOrDefault;
        }

        public async Task<bool> IsStrictKillSwitchEnabledAsync()
        {
            return (await _vpnHubConnection.KillSwitchHub.Get<bool>(settingsService => settingsService.IsStrictKillSwitchEnabled())).ValueOrDefault;
        }

        /// <summary>
        /// Each check runs only if the previous one passed. Internet kill is enabled only on Paused
        /// with both the kill switch and strict mode on. For example, Paused with the kill switch
        /// on but strict off does nothing.
        /// </summary>
        public async void OnPauseVpnStateChange(StateChanged args)
        {
            var pauseVpnOnForInternetKill = args.State == PauseStates.Paused;
            if (pauseVpnOnForInternetKill)
            {
                pauseVpnOnForInternetKill = await IsKillSwitchEnabledAsync();
            }

            if (pauseVpnOnForInternetKill)
            {
                pauseVpnOnForInternetKill = await IsStrictKillSwitchEnabledAsync();
            }

            if (pauseVpnOnForInternetKill)
            {
                await EnableInternetKillAsync();
            }
            else
            {
                // A pause that is ending always lifts internet kill. Other states that failed the
                // checks leave it as it is.
                if (args.State == PauseStates.Disabling)
                {
                    await DisableInternetKillAsync();
                }
            }
        }

        public async void OnUserLoggedOut()
        {
            try
            {
                // Only DomainException is caught here; other exceptions leave this async void
                // method uncaught.
                await DisableInternetKillAsync();
            }
            catch (Domain.Errors.DomainException ex)
            {
                _logger.Error(ex, nameof(InternetKillHubClient));
            }
        }

        public void OnVpnProtocolChanged(VpnProtocol protocol)
        {
            _currentProtocol = protocol;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // The protocol is stored before the manual-connection return, so later enables use it
            // even when no toggle happens.
            _currentProtocol = message.CurrentProtocol;

            if (message.IsManualConnection)
            {
                return;
            }

            await ToggleInternetKillAsync(message.State, message.IsDoneWithIntent, message.ConnectionReason);
        }
        
        private async Task ToggleInternetKillAsync(VpnState vpnState, bool isDoneWithIntent = false, ConnectionReason connectionReason = ConnectionReason.Regular)
        {
            try
            {
                // A disconnect during Paused or Disabling is expected, so it is ignored.
                var isVpnPaused = _vpnConnectionManager.PauseVpnState is PauseStates.Paused or PauseStates.Disabling;
                if (vpnState == VpnState.Disconnected && isVpnPaused)
                {
                    return;
                }

                var isInternetKillEnabled = await IsInternetKillEnabledAsync();
                var isKillSwitchEnabled = await IsKillSwitchEnabledAsync();
                var isStrictKillSwitchEnabled = await IsStrictKillSwitchEnabledAsync();
                switch (vpnState)
                {
                    case VpnState.Connected when isKillSwitchEnabled && !isVpnPaused:
                        await EnableInternetKillAsync();
                        break;
                    // Internet kill is lifted only on an intentional disconnect, in soft mode, and
                    // not from the connect wizard. For example, an unexpected drop keeps traffic
                    // blocked, and so does an intentional disconnect with strict mode on.
                    case VpnState.Disconnected when isDoneWithIntent && isInternetKillEnabled && !isStrictKillSwitchEnabled
                                                                      && connectionReason != ConnectionReason.ConnectWizard:
                        await DisableInternetKillAsync();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures from any hub call are logged and reported through
                // OnInternetKillToggleFailed instead of being thrown, so HandleAsync and
                // EnableKillSwitch don't see them.
                _logger.Error(ex, "Couldn't receive state changes or toggle internet killer.");
                OnInternetKillToggleFailed?.Invoke(this, EventArgs.Empty);
            }
        }
        
        private async void VpnServiceAvailabilityChanged(ConnectionChangedArgs obj)
        {
            // The property pattern also rejects null arguments. A lost connection raises no event.
            if (obj is { IsConnected: true })
            {
                var isKillSwitchEnabled = await IsKillSwitchEnabledAsync();
                if (isKillSwitchEnabled)
                {
                    OnKillSwitchChanged?.Invoke(this, true);
                }
            }
        }
    }
}
