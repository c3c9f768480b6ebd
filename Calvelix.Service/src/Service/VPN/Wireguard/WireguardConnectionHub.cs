/*
 * Drives a WireGuard tunnel through connect, reconnect and disconnect, and tracks one connection
 * state that other components read. Connecting turns leak protection off, clears phantom adapters,
 * saves the config and starts the tunnel service. It then waits for the adapter, turns leak
 * protection back on for the server endpoint, refreshes the internet kill switch and marks the
 * state Connected. Every state change goes through TryChangeState, which publishes an event,
 * raises VpnStateChanged and toggles IPv6. Failures are published as WireguardErrorOccurred
 * events. Pausing is a plain disconnect, and resuming reconnects with the last stored config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using MediatR;
using Calvelix.ServiceContracts.VPN;
using Calvelix.Messaging;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.KillSwitch;
using Calvelix.Service.Firewall;
using Calvelix.Service.PhantomDevices;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.VPN.Wireguard.Events;
using Calvelix.Service.VPN.Wireguard.Exceptions;
using Calvelix.Service.VPN.Wireguard.Service;
using Calvelix.Service.VPN.Wireguard.Service.Exceptions;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.ServiceContracts.VPN.Wireguard.Models;
using Calvelix.Utilities;

namespace Calvelix.Service.VPN.Wireguard
{
    public class WireguardConnectionHub : IWireguardConnectionService, IPausable
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IWireguardConnectionDetector _connectionDetector;
        private readonly IEventAggregator _eventAggregator;
        private readonly IIPv6 _ipv6;
        private readonly IWireGuardConfiguration _configuration;
        private readonly ILeakProtection _leakProtection;
        private readonly IPhantomDevicesRemover _phantomDevicesRemover;
        private readonly IWireguardService _service;
        private readonly IWireguardStatusChecker _statusChecker;
        private readonly IKillSwitch _killSwitch;
        private readonly IMediator _mediator;
        /// <summary>
        /// Starts as an empty config and is replaced on each Connect or Reconnect. Disconnect and
        /// DisablePauseAsync reuse it, so after a pause the tunnel resumes to the last location.
        /// </summary>
        private WireguardConfig _config;
        private string _configPath;
        /// <summary>
        /// Written only by TryChangeState, so the Reconnect path that publishes Connected directly
        /// leaves it unchanged.
        /// </summary>
        private OpenVpnDetailedState _lastState;

        public WireguardConnectionHub(
            IEventAggregator eventAggregator,
            IIPv6 ipv6,
            IWireGuardConfiguration configuration,
            ILeakProtection leakProtection,
            IWireguardService service,
            IWireguardConnectionDetector connectionDetector,
            IKillSwitch killSwitch,
            IMediator mediator,
            IPhantomDevicesRemover phantomDevicesRemover,
            IWireguardStatusChecker statusChecker)
        {
            _eventAggregator = eventAggregator;
            _leakProtection = leakProtection;
            _service = service;
            _connectionDetector = connectionDetector;
            _killSwitch = killSwitch;
            _ipv6 = ipv6;
            _configuration = configuration;
            _phantomDevicesRemover = phantomDevicesRemover;
            _statusChecker = statusChecker;
            _mediator = mediator;
            _config = new WireguardConfig();
        }

        public event Action<OpenVpnDetailedState>? VpnStateChanged;

        public bool IsConnected()
        {
            // Reconnecting and Paused both count as not connected.
            return _lastState == OpenVpnDetailedState.Connected;
        }

        /// <summary>
        /// The stored _config survives the disconnect, and DisablePauseAsync connects with it
        /// again.
        /// </summary>
        public async Task EnablePauseAsync()
        {
            await Disconnect();
        }

        public async Task DisablePauseAsync()
        {
            // Resumes only from Disconnected; any other state means something else already changed
            // the connection, so nothing is done.
            if (_lastState == OpenVpnDetailedState.Disconnected)
            {
                await Connect(_config);
            }
        }

        public async Task Connect(WireguardConfig config)
        {
            try
            {
                _logger.Info(
                    $"WireGuard connect received. Country: {config.Location.Country}, Name: {config.Location.Name}, Type: {config.Location.Type}");
                // A failure in these preparation steps is only logged: no error event is
                // published, nothing is rethrown, and _config keeps its old value.
                try
                {
                    await _leakProtection.DisableCalvelixLeakProtection(false);
                    await _phantomDevicesRemover.RemoveWireguardPhantomDevices();
                    await TryChangeState(OpenVpnDetailedState.Reconnecting, config.Location);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    return;
                }
                // Stored before the remaining steps so that GetServerEndpoint, a later Disconnect
                // and a pause or resume all use this location.
                _config = config;
                _configPath = await _configuration.UpdateAndSaveConfiguration(_config);
                if (config.LegacyIsPostQuantumSecureEnabled)
                {
                    // Not awaited, and started only for legacy post-quantum configs; Disconnect
                    // stops it.
                    _statusChecker.Start().Forget();
                }
                await _service.AddAndStart(_configPath, legacyIsPostQuantumSecureEnabled: config.LegacyIsPostQuantumSecureEnabled);
                await _service.StartServiceIfNotRunning();
                // On failure the helper has already published the error and disconnected, so this
                // path only returns.
                var wireGuardInfraExists = await CheckIfWireGuardInfraExistsAndDisconnectIfDoesNot(_config);
                if (!wireGuardInfraExists)
                {
                    return;
                }
                // Leak protection is re-enabled only after the adapter is up, using the endpoint
                // chosen by GetServerEndpoint.
                await _leakProtection.EnableCalvelixLeakProtection(
                    VpnProtocol.WireGuard,
                    serverIpAddress: GetServerEndpoint());
                await PauseKillSwitch();
                await TryChangeState(OpenVpnDetailedState.Connected, config.Location);
            }
            catch (Exception e)
            {
                await NotifyWireGuardErrorOccurred(e);
                throw;
            }
        }

        public async Task Reconnect(WireguardConfig config)
        {
            try
            {
                _logger.Info("Reconnecting WireGuard");
                // The feature flag picks between two flows. With it on, the state moves Paused
                // then Connected through TryChangeState. With it off, only a Connected event
                // marked as a reconnect after a drop is published.
                var newReconnectingStateEnabled = await IsFeatureReconnectingStateEnabled();
                if (newReconnectingStateEnabled)
                {
                    await TryChangeState(OpenVpnDetailedState.Paused, config.Location);
                }
                try
                {
                    await _leakProtection.DisableCalvelixLeakProtection(false);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    if (newReconnectingStateEnabled)
                    {
                        await NotifyWireGuardErrorOccurred(ex);
                        await Disconnect();
                    }
                    return;
                }
                // Unlike in Connect, a failure here is rethrown as a WireGuardServiceException
                // with code 3300 and the original message.
                await RemoveWireguardPhantomDevices();
                _config = config;
                _configPath = await _configuration.UpdateAndSaveConfiguration(_config);
                await _service.AddIfMissingAndStart(_configPath, legacyIsPostQuantumSecureEnabled: _config.LegacyIsPostQuantumSecureEnabled);
                await _service.StartServiceIfNotRunning();
                var wireGuardInfraExists = await CheckIfWireGuardInfraExistsAndDisconnectIfDoesNot(_config);
                if (!wireGuardInfraExists)
                {
                    return;
                }
                await _leakProtection.EnableCalvelixLeakProtection(
                    VpnProtocol.WireGuard,
                    serverIpAddress: GetServerEndpoint());
                await PauseKillSwitch();
                if (newReconnectingStateEnabled)
                {
                    await TryChangeState(OpenVpnDetailedState.Connected, _config.Location);
                }
                else
                {
                    _logger.Info($"WireGuard state changed to {OpenVpnDetailedState.Connected} reconnectAfterDrop: true");
                    await _eventAggregator.PublishAsync(new WireguardConnectionStateChanged(_config.Location, OpenVpnDetailedState.Connected, VpnProtocol.WireGuard, true));
                }
            }
            catch (WireGuardException e)
            {
                await NotifyWireGuardErrorOccurred(e);
                throw;
            }
        }

        /// <summary>
        /// Steps run in order with no catch, so a failing step skips everything after it. For
        /// example, if Remove throws, the state never becomes Disconnected and the config file is
        /// kept.
        /// </summary>
        public async Task Disconnect(bool isReconnectAfterDrop = false)
        {
            _logger.Info($"Disconnecting WireGuard");
            await _leakProtection.DisableCalvelixLeakProtection(false);
            await _service.Remove();
            await _phantomDevicesRemover.RemoveWireguardPhantomDevices();
            // Reaching Disconnected makes ToggleIpV6 try to re-enable IPv6.
            await TryChangeState(OpenVpnDetailedState.Disconnected, _config.Location, isReconnectAfterDrop);
            _configuration.DeleteConfiguration();
            await _statusChecker.Stop();
        }

        public Task<VpnConnection> GetCurrentConnection()
        {
            // Built fresh from the current fields. Before any connect, the location comes from the
            // empty initial config.
            return Task.FromResult(new VpnConnection(_config.Location, _lastState, VpnProtocol.WireGuard));
        }

        private async Task RemoveWireguardPhantomDevices()
        {
            try
            {
                await _phantomDevicesRemover.RemoveWireguardPhantomDevices();
            }
            catch (Exception e)
            {
                _logger.Error(e);
                throw new WireGuardServiceException(3300, e.Message);
            }
        }

        private async Task PauseKillSwitch()
        {
            // Does nothing when internet kill is off. Otherwise EnableInternetKill is called again
            // for WireGuard after the tunnel comes up.
            if (!_killSwitch.IsInternetKillEnabled())
            {
                return;
            }
            await _killSwitch.EnableInternetKill(VpnProtocol.WireGuard);
        }

        private async Task<bool> IsFeatureReconnectingStateEnabled()
        {
            var isFeatureEnabledQuery = new IsFeatureEnabledQuery()
            {
                FeatureName = "feature_reconnecting_state_on_selfheal_windows"
            };
            // The flag value is resolved through MediatR on every reconnect, so it can change
            // between calls.
            var isEnabled = await _mediator.Send<bool>(isFeatureEnabledQuery);
            return isEnabled;
        }

        private async Task<bool> CheckIfWireGuardInfraExistsAndDisconnectIfDoesNot(WireguardConfig config)
        {
            // The retry count comes from the config. A failed Result carries the adapter state in
            // its error metadata, which CreateWireGuardError reads.
            Result wireGuardAdapterDetectionResult =
                await _connectionDetector.WaitForNetworkAdapter(config.AdapterAvailabilityCheckRetryCount);
            if (wireGuardAdapterDetectionResult.IsSuccess)
            {
                return true;
            }
            await NotifyWireGuardErrorOccurred(wireGuardAdapterDetectionResult);
            await Disconnect();
            return false;
        }

        private async Task ToggleIpV6()
        {
            // Only Disconnected and Connected act. For example, Connect first sets Reconnecting,
            // which leaves IPv6 alone, then Connected, which disables it.
            switch (_lastState)
            {
                case OpenVpnDetailedState.Disconnected:
                    await _ipv6.TryToEnableIPv6();
                    break;
                case OpenVpnDetailedState.Connected:
                    await _ipv6.TryToDisableIPv6();
                    break;
            }
        }

        private async Task TryChangeState(OpenVpnDetailedState newState, Location location, bool isReconnectAfterDrop = false)
        {
            // Repeating the current state is ignored, with no log, event or IPv6 toggle. For
            // example, Disconnect while already Disconnected publishes nothing.
            if (_lastState == newState)
            {
                return;
            }
            // Set before publishing, so handlers calling IsConnected or GetCurrentConnection
            // already see the new state.
            _lastState = newState;
            _logger.Info($"WireGuard state changed to {newState}{(isReconnectAfterDrop ? " reconnectAfterDrop: true" : "")}");
            await _eventAggregator.PublishAsync(
                new WireguardConnectionStateChanged(location, newState, VpnProtocol.WireGuard, isReconnectAfterDrop));
            VpnStateChanged?.Invoke(newState);
            // Not awaited; it reads _lastState when it runs, which may by then be a later state.
            ToggleIpV6().Forget();
        }

        private string GetServerEndpoint()
        {
            // Prefers the first address in ConnectionIps and falls back to IpAddress only when
            // that list is empty.
            return _config.Location.ConnectionIps.Any()
                ? _config.Location.ConnectionIps.FirstOrDefault()!
                : _config.Location.IpAddress!;
        }

        private async Task NotifyWireGuardErrorOccurred(Exception exception)
        {
            var wireguardError = GetErrorFromException(exception);
            await NotifyWireGuardErrorOccurred(wireguardError);
        }

        private async Task NotifyWireGuardErrorOccurred(IResultBase failedAdapterDetectionResult)
        {
            var wireguardError = CreateWireGuardError(failedAdapterDetectionResult);
            await NotifyWireGuardErrorOccurred(wireguardError);
        }

        private async Task NotifyWireGuardErrorOccurred(WireguardError wireguardError)
        {
            // The location is taken from _configuration.WireguardConfig rather than _config, which
            // this class updates itself.
            await _eventAggregator.PublishAsync(new WireguardErrorOccurred
            {
                Error = wireguardError,
                Location = _configuration.WireguardConfig.Location
            });
        }

        private static WireguardError GetErrorFromException(Exception exception)
        {
            var wireGuardException = exception as WireGuardException;
            // A WireGuardException keeps its own code and message; any other exception becomes
            // OtherIssue with the exception's message.
            var wireguardError = wireGuardException is not null
                ? new WireguardError(wireGuardException.ErrorCode, wireGuardException.Message)
                : new WireguardError((int)WireGuardError.OtherIssue, exception.Message);
            return wireguardError;
        }

        private static WireguardError CreateWireGuardError(IResultBase failedAdapterDetectionResult)
        {
            // Only the first error is used. With no errors, the metadata and message are null, and
            // the code falls to OtherIssue.
            var firstResultError = failedAdapterDetectionResult.Errors.FirstOrDefault();
            var resultErrorMetadata =
                ((Dictionary<string, object>?)
                firstResultError?.Metadata);

            int MapReasonToErrorCode()
            {
                // Maps the adapter state stored under the key "reason" to an error code. An
                // unknown state or a missing key gives OtherIssue; for example, a Disabled adapter
                // gives AdapterDisabled.
                if (resultErrorMetadata?.TryGetValue("reason", out var reason) ?? false)
                {
                    return reason switch
                    {
                        Utilities.Network.Adapters.NetworkAdapterState.Disabled => 
                            (int)WireGuardError.AdapterDisabled,
                        Utilities.Network.Adapters.NetworkAdapterState.NotExisting => 
                            (int)WireGuardError.AdapterMissing,
                        Utilities.Network.Adapters.NetworkAdapterState.IsResetting => 
                            (int)WireGuardError.AdapterIsBeingInitialized,
                        Utilities.Network.Adapters.NetworkAdapterState.Unresponsive => 
                            (int)WireGuardError.AdapterIsUnresponsive,
                        _ => 
                            (int)WireGuardError.OtherIssue
                    };
                }

                return (int)WireGuardError.OtherIssue;
            }

            var wireGuardError = new WireguardError(MapReasonToErrorCode(), firstResultError?.Message);
            return wireGuardError;
        }
    }
}
