/*
 * Drives local network enabling and disabling through the settings hub as the VPN state changes.
 * Listener callbacks cache the latest VPN state and LAN visibility. Initialize loads the malicious
 * network detection settings up front, and OnVpnStateChange reloads them on each change so later
 * edits are picked up. The public enable and disable methods also record the resulting
 * availability flag in storage unless the caller passes false.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Network;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Settings.LocalNetwork;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.Settings;

namespace Calvelix.Infrastructure.Settings.LocalNetwork
{
    public class LocalNetworkHubClient : ILocalNetworkClient, IListenVpnStateChange, IListenLocalNetworkVisibilityChanged, IInitialization
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IMaliciousNetworkDetectionSettingStorage _settingsStorage;
        private readonly IVpnHubConnection _vpnHubConnection;
        private VpnState _currentVpnState;
        private bool _isLanVisible;
        private MaliciousNetworkDetectionSettings _settings;

        public LocalNetworkHubClient(IVpnHubConnection vpnHubConnection, IMaliciousNetworkDetectionSettingStorage settingsStorage)
        {
            _vpnHubConnection = vpnHubConnection;
            _settingsStorage = settingsStorage;
        }

        public async Task Initialize() =>
            _settings = await _settingsStorage.GetMaliciousNetworkDetectionSettings();

        public bool OnLocalNetworkVisibilityChanged(bool isVisible) =>
            _isLanVisible = isVisible;

        public async void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            try
            {
                // Stored before any hub call because DisableLocalNetwork only reaches the hub
                // while _currentVpnState is Connecting.
                _currentVpnState = args.State;

                _settings = await _settingsStorage.GetMaliciousNetworkDetectionSettings();

                if (args.State == VpnState.Connecting)
                    await DisableLocalNetwork(_isLanVisible, _settings.IsMaliciousLocalNetworkDetectionEnabled, false);

                // Since && binds tighter than ||, the method returns early unless the state is
                // Disconnected and either the LAN is hidden or detection is on. For example,
                // Disconnected with a visible LAN and detection off returns here. Disconnected
                // with a hidden LAN re-enables local network without writing to storage.
                if (_isLanVisible && !_settings.IsMaliciousLocalNetworkDetectionEnabled ||
                    args.State != VpnState.Disconnected)
                    return;

                await EnableLocalNetwork(false);
            }
            catch (DomainException)
            {
                // Only DomainException is caught here; the message is logged without the exception
                // object.
                Logger.Error("Error when changing LocalNetwork settings state.");
            }
        }

        public async Task EnableLocalNetwork(bool shouldSaveNewStateToDb = true)
        {
            await _vpnHubConnection.CalvelixSettingsHub.Invoke(s => s.EnableLocalNetwork());

            if (!shouldSaveNewStateToDb)
                return;

            await _settingsStorage.SaveIsLocalNetworkAvailable(true);
        }

        public async Task DisableLocalNetwork(bool isLanVisible, bool isMaliciousLocalNetworkDetectionEnabled, bool shouldSaveNewStateToDb = true)
        {
            // Outside the Connecting state no hub call is made, so the method at most updates the
            // stored flag.
            if (_currentVpnState == VpnState.Connecting)
                await _vpnHubConnection.CalvelixSettingsHub.Invoke(s =>
                    s.DisableLocalNetwork(isLanVisible, isMaliciousLocalNetworkDetectionEnabled));

            if (!shouldSaveNewStateToDb)
                return;

            await _settingsStorage.SaveIsLocalNetworkAvailable(false);
        }
    }
}
