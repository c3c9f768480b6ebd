/*
 * Keeps one trusted-networks availability status current by handling app start, network
 * availability, kill switch and location services events. Each handler collects three inputs:
 * network availability, whether internet kill is on, and whether a location services request is
 * needed. Inputs the event carries are taken from it, and the rest are read from the injected
 * services. It then hands them to UpdateStateIfChanged, which derives a status by fixed priority
 * and replaces the state only on a change.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Common.StateTracking;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Features.VPN.AutoConnect.Events;
using Calvelix.Features.VPN.AutoConnect.TrustedNetworks;
using Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers.States;
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;

namespace Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers
{
    public class TrustedNetworksStateTracker : StateTrackerBase<TrustedNetworksState>,
        IHandle<AppStarting>,
        IHandle<NetworkAvailabilityChanged>,
        IHandle<InternetKilledChanged>,
        IHandle<LocationServicesStatusChanged>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IKillSwitchClient _killSwitchClient;
        private readonly INetworkObserver _networkObserver;
        private readonly ILocationSettingsService _locationSettingsService;

        /// <summary>
        /// The base receives the static GetInitialState result before the services are stored, so
        /// the tracker starts at ReadyToUse until an event arrives.
        /// </summary>
        public TrustedNetworksStateTracker(
            IKillSwitchClient killSwitchClient,
            INetworkObserver networkObserver,
            ILocationSettingsService locationSettingsService
            ) : base(GetInitialState())
        {
            _killSwitchClient = killSwitchClient;
            _networkObserver = networkObserver;
            _locationSettingsService = locationSettingsService;
        }

        /// <summary>
        /// On app start no event has supplied any input yet, so all three are read from the
        /// services.
        /// </summary>
        public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
        {
            var isNetworkAvailable = IsNetworkAvailable();
            var isKilled = await IsInternetKillEnabled();

            await UpdateStateIfChanged(isNetworkAvailable, isKilled, IsLocationServicesRequestNeeded());
        }

        public async Task HandleAsync(InternetKilledChanged message, CancellationToken cancellationToken)
        {
            // The kill flag comes from the event itself; the other two inputs are read fresh.
            await UpdateStateIfChanged(IsNetworkAvailable(), message.IsKilled, IsLocationServicesRequestNeeded());
        }

        public async Task HandleAsync(LocationServicesStatusChanged message, CancellationToken cancellationToken)
        {
            var isNetworkAvailable = IsNetworkAvailable();
            var isKilled = await IsInternetKillEnabled();

            // Here a location services request counts as needed exactly when the reported status
            // is Disabled.
            await UpdateStateIfChanged(isNetworkAvailable, isKilled, message.Status is LocationServicesSettingsStatus.Disabled);
        }

        public async Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Availability comes from the event, while the kill state is still queried from the
            // client.
            var isNetworkAvailable = message.IsAvailable;
            var isKilled = await IsInternetKillEnabled();

            await UpdateStateIfChanged(isNetworkAvailable, isKilled, IsLocationServicesRequestNeeded());
        }

        private async Task UpdateStateIfChanged(
            bool isNetworkAvailable,
            bool isInternetKilled,
            bool isLocationServicesRequestNeeded
            )
        {
            await UpdateState(state =>
            {
                var newStatus = GetTrustedNetworksAvailabilityStatus(isNetworkAvailable, isInternetKilled, isLocationServicesRequestNeeded);

                // Returning the same state object when the status is equal leaves the state
                // untouched and skips the log line; only a real change builds a new state.
                if (state.Status == newStatus)
                    return state;

                _logger.Info($"Trusted networks state changed: {newStatus}");
                return new TrustedNetworksState { Status = newStatus };
            });
        }

        private static TrustedNetworksState GetInitialState()
        {
            return new TrustedNetworksState { Status = TrustedNetworksAvailabilityStatus.ReadyToUse };
        }

        /// <summary>
        /// Checks run in fixed priority: a killed internet wins over an unavailable network, which
        /// wins over a location request. Example: killed false, network false, request true gives
        /// NetworkUnavailable.
        /// </summary>
        private static TrustedNetworksAvailabilityStatus GetTrustedNetworksAvailabilityStatus(
            bool isNetworkAvailable,
            bool isInternetKilled,
            bool isLocationServicesRequestNeeded)
        {
            if (isInternetKilled)
                return TrustedNetworksAvailabilityStatus.InternetKilled;

            if (!isNetworkAvailable)
                return TrustedNetworksAvailabilityStatus.NetworkUnavailable;

            if (isLocationServicesRequestNeeded)
                return TrustedNetworksAvailabilityStatus.LocationServicesAccessNeeded;

            return TrustedNetworksAvailabilityStatus.ReadyToUse;
        }

        private bool IsNetworkAvailable()
        {
            return _networkObserver.IsNetworkAvailable;
        }

        private async Task<bool> IsInternetKillEnabled()
        {
            var result = await _killSwitchClient.IsInternetKillEnabledAsync();
            // The client's result is reduced to a bool through ValueOrDefault.
            return result.ValueOrDefault;
        }

        private bool IsLocationServicesRequestNeeded()
        {
            // On start and on network or kill changes, the request-needed input is whether
            // location services are supported.
            return _locationSettingsService.AreLocationServicesSupported();
        }
    }
}
