/*
 * Keeps the kill switch's local-network access in step with the VPN state and the
 * malicious-network-detection setting. It records the last VPN state and the local-network
 * visibility from handled events, reloads the settings on each VPN state change, and calls the
 * kill switch hub to enable or disable local-network access. EnableLocalNetwork and
 * DisableLocalNetwork can also be called directly, and by default they then save the new
 * availability to settings storage.
 */
using System.Linq.Expressions;

using Caliburn.Micro;

using NLog;
using LogManager = NLog.LogManager;

using Calvelix.Domain;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Settings.LocalNetwork;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.KillSwitch;

namespace Calvelix.Infrastructure.Settings.LocalNetwork
{
    public class LocalNetworkHubClient : ILocalNetworkClient, IInitialization, IHandle<VpnStateChanged>, IHandle<LocalNetworkVisibilityChanged>
    {
        public LocalNetworkHubClient(IVpnHubConnection vpnHubConnection, IMaliciousNetworkDetectionSettingStorage settingsStorage)
        {
            _vpnHubConnection = vpnHubConnection;
            _settingsStorage = settingsStorage;
        }
        public Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken)
        {
            // Only recorded here; the next VPN state change reads it.
            _isLocalNetworkVisible = message.IsVisible;

            return Task.CompletedTask;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            try
            {
                // Must be set before DisableLocalNetwork runs, because that method calls the hub
                // only when this field is Disconnected.
                _currentState = message.State;
                _settings = await _settingsStorage.GetMaliciousNetworkDetectionSettings();

                if (message.State == VpnState.Disconnected)
                {
                    // False keeps the stored availability unchanged, since this change comes from
                    // the VPN state and not from the user.
                    await DisableLocalNetwork(_isLocalNetworkVisible, _settings.IsMaliciousLocalNetworkDetectionEnabled, false);
                    return;
                }

                // With the local network visible and detection turned off, this state change makes
                // no hub call.
                if (_isLocalNetworkVisible && !_settings.IsMaliciousLocalNetworkDetectionEnabled)
                {
                    return;
                }

                // Only Connected enables local-network access; every other state ends here without
                // a call.
                if (message.State == VpnState.Connected)
                {
                    await EnableLocalNetwork(false);
                }
            }
            catch (DomainException)
            {
                _logger.Error($"Failed to set LocalNetwork on vpn state change.");
            }
        }

        public async Task Initialize()
        {
            // Settings are loaded up front, and each VPN state change loads them again.
            _settings = await _settingsStorage.GetMaliciousNetworkDetectionSettings();
        }

        public async Task EnableLocalNetwork(bool shouldSaveNewStateToDb = true)
        {
            await _vpnHubConnection.KillSwitchHub.Invoke(h => h.EnableLocalNetwork());

            if (shouldSaveNewStateToDb)
            {
                await _settingsStorage.SaveIsLocalNetworkAvailable(true);
            }
        }

        public async Task DisableLocalNetwork(bool isLanVisible, bool isMaliciousLocalNetworkDetectionEnabled, bool shouldSaveNewStateToDb = true)
        {
            // The hub is called only while the last known state is Disconnected; in any other
            // state only the stored availability changes, and only when saving is requested.
            if (_currentState == VpnState.Disconnected)
            {
                await _vpnHubConnection.KillSwitchHub.Invoke(h => h.DisableLocalNetwork(isLanVisible, isMaliciousLocalNetworkDetectionEnabled));
            }

            if (shouldSaveNewStateToDb)
            {
                await _settingsStorage.SaveIsLocalNetworkAvailable(false);
            }
        }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IMaliciousNetworkDetectionSettingStorage _settingsStorage;
        private readonly IVpnHubConnection _vpnHubConnection;
        private VpnState _currentState;
        private bool _isLocalNetworkVisible;
        private MaliciousNetworkDetectionSettings _settings;
    }
}
