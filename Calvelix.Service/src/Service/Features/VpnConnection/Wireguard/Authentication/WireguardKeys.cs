/*
 * Manages the client's WireGuard key pair. It reads the stored pair and checks it locally
 * (non-empty public key, expiry later than now), optionally also against the API. When needed it
 * replaces the pair with a freshly generated one registered through the API. GetOrRefreshKeys
 * returns the stored pair if it passes the local check and otherwise generates a new one.
 * RefreshKeys and RefreshKeysForSelfHeal always generate, differing only in the flag reported on
 * failure. A new pair is stored only after the API accepts its public key, together with the
 * expiry the API returns.
 */
using System.Globalization;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models.WireguardKeys;
using Calvelix.API.Options;
using Calvelix.Messaging;
using Calvelix.Service.Features.DedicatedIp.Mappers;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication.Mappers;
using Calvelix.Service.Features.VpnConnection.Wireguard.Events;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Authentication
{
    public class WireguardKeys : IWireguardKeys
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IWireGuardKeysRepository _wireguardRepository;
        private readonly IWireguardKeysGenerator _wireguardKeysGenerator;
        private readonly IWireguardClient _wireguardClient;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;
        private readonly IDedicatedIpSensitiveDataRepository _dedicatedIpSensitiveDataRepository;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimeProvider _timeProvider;
        private readonly WireguardApiOptions _options;

        public WireguardKeys(IWireGuardKeysRepository wireguardRepository,
            IWireguardKeysGenerator wireguardKeysGenerator,
            IWireguardClient wireguardClient,
            IAnalyticsLogger analyticsLogger,
            INetworkAvailabilityChecker networkAvailabilityChecker,
            IDedicatedIpSensitiveDataRepository dedicatedIpSensitiveDataRepository,
            IEventAggregator eventAggregator,
            ITimeProvider timeProvider,
            WireguardApiOptions options)
        {
            _wireguardRepository = wireguardRepository;
            _wireguardKeysGenerator = wireguardKeysGenerator;
            _wireguardClient = wireguardClient;
            _options = options;
            _analyticsLogger = analyticsLogger;
            _networkAvailabilityChecker = networkAvailabilityChecker;
            _dedicatedIpSensitiveDataRepository = dedicatedIpSensitiveDataRepository;
            _timeProvider = timeProvider;
            _eventAggregator = eventAggregator;
        }

        public async Task<Keypair> GetOrRefreshKeys(CancellationToken token = default)
        {
            var areKeysValid = await ValidateKeysLocally();
            if (!areKeysValid)
            {
                return await GenerateNewKeys(false, token);
            }

            // The repository is read a second time here, after the same read inside
            // ValidateKeysLocally.
            var keyPair = await _wireguardRepository.GetKeyPair();
            return keyPair.MapKeypair();
        }

        /// <summary>
        ///     Used when dedicated ip is being set up.
        ///     User can't be online or vpn won't connect to dedicated ip since he doesn't have credentials for it.
        /// </summary>
        public async Task<Keypair?> GetDedicatedIpKeys(string? userId)
        {
            var sensitiveData = await _dedicatedIpSensitiveDataRepository.GetDedicatedData(userId);

            // Returns null when no dedicated-IP data exists for the user; these keys come from a
            // separate store and skip validation and refresh.
            return sensitiveData?.WireGuardKeyPair.MapWireguardKeyPair();
        }

        public async Task<Keypair> RefreshKeysForSelfHeal(CancellationToken token = default)
        {
            return await GenerateNewKeys(true, token);
        }

        public async Task<bool> ValidateKeys(CancellationToken token = default)
        {
            var validLocally = await ValidateKeysLocally();
            // The && short-circuits, so the API is contacted only when the local check passes.
            return validLocally && await ValidateKeysWithApi(token);
        }

        public async Task<Keypair> RefreshKeys(CancellationToken token = default)
        {
            return await GenerateNewKeys(false, token);
        }

        private async Task<bool> ValidateKeysWithApi(CancellationToken token = default)
        {
            try
            {
                // The linked source ends the request on either the caller's cancellation or the
                // configured timeout.
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
                cts.CancelAfter(_options.KeysValidationTimeout);

                var keypair = await _wireguardRepository.GetKeyPair();
                var response = await _wireguardClient.ValidatePublicKey(keypair.PublicKey, cts.Token);

                // Only the success flag of the response is used.
                return response.IsSuccess;
            }
            catch (Exception e)
            {
                // Timeouts and caller cancellations land here too, so this method reports false
                // instead of throwing.
                _logger.Error(e, "Failed to validate key");
                return false;
            }
        }

        private async Task<bool> ValidateKeysLocally()
        {
            var keys = await _wireguardRepository.GetKeyPair();

            if (string.IsNullOrEmpty(keys.PublicKey))
            {
                _logger?.Info("Found empty WG key");
                return false;
            }

            // The comparison is strict: with an expiry of 10:00 and a current time of 10:00, the
            // key counts as expired.
            if (keys.KeyExpiresAt > _timeProvider.NowUtc())
            {
                _logger?.Info("Found valid WG key");
                return true;
            }

            _logger?.Info("Found expired WG key");
            return false;
        }

        private async Task<Keypair> GenerateNewKeys(
            bool forSelfHeal,
            CancellationToken token)
        {
            try
            {
                var keypair = _wireguardKeysGenerator.GenerateKeyPair();
                // The generator returns invalid pairs without throwing, so this turns that case
                // into an exception, which also triggers the failure event and analytics below.
                if (keypair.IsValid() == false)
                {
                    throw new VpnConnectionException(VpnErrors.Wireguard.KeysGenerationFailed, "Failed to generate keys");
                }

                // The callback logs each failed attempt together with the retry value the client
                // passes in.
                var response = await _wireguardClient.PostPublicKey(keypair.Public,
                    (e, _, retry) => _logger.Error(e, $"Failed to post WG keys, retrying: {retry}."),
                    token);

                // The expiry comes from the API response, not from local time.
                var keyData = new WireGuardKeysData
                {
                    PublicKey = keypair.Public,
                    PrivateKey = keypair.Private,
                    KeyExpiresAt = response.ExpiresAt
                };

                // The pair is persisted only after a successful post, so a failed post leaves the
                // previously stored pair in place.
                await _wireguardRepository.UpdateKeyPair(keyData);
                return keypair;
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                // The event is not awaited and uses CancellationToken.None, so publishing is not
                // tied to the caller's token.
                _eventAggregator.PublishAsync(new WireguardKeysGenerationFailed(), CancellationToken.None).Forget();
                LogErrorOnAllRetriesFailure(e, forSelfHeal);
                throw;
            }
        }

        /// <summary>
        /// Records the failure in NLog and in analytics. Both flags are written as
        /// invariant-culture "True"/"False", and network availability is sampled at the moment of
        /// failure.
        /// </summary>
        private void LogErrorOnAllRetriesFailure(Exception e, bool forSelfHeal)
        {
            _logger?.Error(e, "Failed to post WG keys.");

            var properties = new PropertyDictionary
            {
                { "IsSelfHeal", forSelfHeal.ToString(CultureInfo.InvariantCulture) },
                { "IsNetworkAvailable", _networkAvailabilityChecker.IsAvailable().ToString(CultureInfo.InvariantCulture) }
            };
            _analyticsLogger.Error(e, properties);
        }
    }
}
