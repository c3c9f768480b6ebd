/*
 * Keeps the kill switch and the internet block, both held by a remote settings hub, in step with
 * VPN connection state, pause state and user logout. The public methods write one setting through
 * the hub, read other flags back with Get calls, then turn the internet block on or off and raise
 * events for listeners. The listener callbacks either call a shared state processor or enable or
 * disable the block directly. The protocol last reported by a callback is cached and sent as an
 * int whenever the block is enabled. Errors in the async void callbacks are caught and logged, and
 * some also raise the toggle-failed event.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Hubs;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.VPN;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.Settings;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.EventArguments;
using Calvelix.Infrastructure.ApplicationCommunication;

namespace Calvelix.Infrastructure.Settings.InternetKill
{
    public class InternetKillHubClient : IInternetKillClient, IListenUserLogout, IListenVpnStateChange,
        IListenPauseVpnStateChange, IListenVpnProtocolChanged
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IVpnHubConnection _vpnHubConnection;
        /// <summary>
        /// Set only by the VPN state and protocol callbacks, and read by EnableInternetKillAsync.
        /// Until a callback runs it holds the enum's default value.
        /// </summary>
        private VpnProtocol _vpnProtocol;

        #region Events

        public event EventHandler<bool> OnKillSwitchChanged;
        public event EventHandler<bool> OnInternetKillChanged;
        public event EventHandler<EventArgs> OnInternetKillToggleFailed;
        public event EventHandler<bool> OnKillSwitchOptionChanged;

        #endregion

        public InternetKillHubClient(IVpnHubConnection vpnHubConnection, IServiceHubConnection connection,
            IVpnConnectionManager vpnConnectionManager)
        {
            _vpnHubConnection = vpnHubConnection;
            // Subscribed for the object's whole lifetime. Each time the service reconnects,
            // OnServiceConnected announces the kill switch state to listeners again.
            connection.ConnectionChanged += OnServiceConnected;
            _vpnConnectionManager = vpnConnectionManager;
        }

       
        public async Task EnableKillSwitch()
        {
            await _vpnHubConnection.CalvelixSettingsHub.Invoke(settingsService => settingsService.SetKillSwitch(true));
            Logger.Info("Kill switch enabled");
            OnKillSwitchChanged?.Invoke(this, true);

            // With isDoneWithIntent left false, a disconnected state can only reach the
            // processor's strict re-toggle branch, so this step just re-applies an existing block.
            // It does nothing if the VPN is paused or pause is enabled.
            if (_vpnConnectionManager.VpnState == VpnState.Disconnected)
            {
                await InternetKillStateProcessor(_vpnConnectionManager.VpnState);
            }

            // Strict mode blocks the internet even without a VPN connection, but not while the VPN
            // is paused.
            if (await IsStrictKillSwitchEnabledAsync() && _vpnConnectionManager.PauseVpnState !=
                PauseStates.Paused)
            {
                await EnableInternetKillAsync();
            }
        }

        public async Task DisableKillSwitch()
        {
            await _vpnHubConnection.CalvelixSettingsHub.Invoke(settingsService => settingsService.SetKillSwitch(false));

            Logger.Info("Kill switch disabled");
            OnKillSwitchChanged?.Invoke(this, false);

            // If the hub still reports the block as on, no event is raised and listeners keep
            // their current view.
            if (!await IsInternetKillEnabledAsync()) OnInternetKillChanged?.Invoke(this, false);
        }

        public async Task SetStrictKillSwitch()
        {
            await _vpnHubConnection.CalvelixSettingsHub.Invoke(settingsService =>
                settingsService.SetStrictKillSwitch(true));

            // Strict mode only acts when the kill switch is on. If not paused, the block is
            // applied now. If paused while disconnected, the block is lifted instead.
            if (await IsKillSwitchEnabledAsync())
            {
                if (_vpnConnectionManager.PauseVpnState != PauseStates.Paused)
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
            await _vpnHubConnection.CalvelixSettingsHub.Invoke(settingsService => settingsService.SetStrictKillSwitch(false));
            // In soft mode the block is lifted while disconnected. A connected VPN keeps its
            // block.
            if (await IsKillSwitchEnabledAsync() && _vpnConnectionManager.VpnState == VpnState.Disconnected)
                await DisableInternetKillAsync();
            OnKillSwitchOptionChanged?.Invoke(this, false);
        }

        public async Task DisableInternetKillAsync()
        {
            await this._vpnHubConnection.CalvelixSettingsHub.Invoke(settingsService =>
                settingsService.DisableInternetKill());
            OnInternetKillChanged?.Invoke(this, false);
        }

        public async Task EnableInternetKillAsync()
        {
            await this._vpnHubConnection.CalvelixSettingsHub.Invoke(settingsService =>
                settingsService.EnableInternetKill((int)_vpnProtocol));
            OnInternetKillChanged?.Invoke(this, true);
        }

        public async Task<bool> IsKillSwitchEnabledAsync()
        {
            return await this._vpnHubConnection.CalvelixSettingsHub
                .Get<bool>(settingsService => settingsService.IsKillSwitchEnabled());
        }

        public async Task<bool> IsInternetKillEnabledAsync()
        {
            return await this._vpnHubConnection.CalvelixSettingsHub
                .Get<bool>(settingsService => settingsService.IsInternetKillEnabled());
        }

        public async Task<bool> IsStrictKillSwitchEnabledAsync()
        {
            return await this._vpnHubConnection.CalvelixSettingsHub
                .Get<bool>(settingsService => settingsService.IsStrictKillSwitchEnabled());
        }

        /// <summary>
        /// An exception in an async void method cannot reach the caller, so every failure is caught
        /// here. Disabled with strict mode on applies the block and Paused lifts it. Enabled, or
        /// Disabled without strict mode, leaves the block as it is.
        /// </summary>
        public async void OnPauseVpnStateChange(StateChanged args)
        {
            try
            {
                if (args.State == PauseStates.Disabled
                    && await IsStrictKillSwitchEnabledAsync())
                {
                    await EnableInternetKillAsync();
                }
                else if (args.State == PauseStates.Paused)
                {
                    await DisableInternetKillAsync();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "failed to toggle internet kill");
                OnInternetKillToggleFailed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only DomainException is caught. It is logged without raising OnInternetKillToggleFailed.
        /// </summary>
        public async void OnUserLoggedOut()
        {
            try
            {
                await DisableInternetKillAsync();
            }
            catch (DomainException e)
            {
                Logger.Error(e, "Failed to disable internet blocker on logout.");
            }
        }

        public void OnVpnProtocolChanged(VpnProtocol protocol)
        {
            _vpnProtocol = protocol;
        }

        public async void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            // The protocol is updated before processing, so any enable call made below sends the
            // new protocol.
            _vpnProtocol = args.CurrentProtocol;
            await InternetKillStateProcessor(args.State, args.IsDoneWithIntent);
        }

        /// <summary>
        /// Example: Connected with the kill switch on and strict off applies the block.
        /// Disconnected with isDoneWithIntent true and the block on lifts it. Disconnected without
        /// intent keeps the block, so traffic stays stopped after an unexpected drop.
        /// </summary>
        private async Task InternetKillStateProcessor(VpnState state, bool isDoneWithIntent = false)
        {
            try
            {
                // While pause is Enabled or Paused, a disconnect is left to the pause handling, so
                // a paused VPN is not blocked here.
                if (state == VpnState.Disconnected &&
                    (_vpnConnectionManager.PauseVpnState == PauseStates.Enabled ||
                     _vpnConnectionManager.PauseVpnState == PauseStates.Paused))
                {
                    return;
                }

                var internetKillEnabled = await IsInternetKillEnabledAsync();
                var killSwitchEnabled = await IsKillSwitchEnabledAsync();
                var isStrictKillSwitchEnabled = await this.IsStrictKillSwitchEnabledAsync();
                // When all three flags are on, the block is disabled and then enabled again,
                // re-applying it with the current _vpnProtocol. The return skips the state switch.
                if (isStrictKillSwitchEnabled && killSwitchEnabled && internetKillEnabled)
                {
                    await this.DisableInternetKillAsync();
                    await this.EnableInternetKillAsync();
                    return;
                }

                switch (state)
                {
                    case VpnState.Connected when killSwitchEnabled:
                        await this.EnableInternetKillAsync();
                        break;
                    case VpnState.Disconnected when isDoneWithIntent && internetKillEnabled:
                        await this.DisableInternetKillAsync();
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "failed to toggle internet kill");
                OnInternetKillToggleFailed?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void OnServiceConnected(ConnectionChangedArgs connectionChangedArgs)
        {
            // Only a connect triggers this, and it only ever announces true. A disabled kill
            // switch raises no event here.
            if (!connectionChangedArgs.IsConnected) return;
            if (await IsKillSwitchEnabledAsync()) OnKillSwitchChanged?.Invoke(this, true);
        }
    }
}
