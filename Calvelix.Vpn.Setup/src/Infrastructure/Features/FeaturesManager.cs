/*
 * Keeps a cached list of the product features the logged-in user may use and raises
 * FeatureAvailabilityChanged whenever that set changes. Login, logout and network-available
 * notifications each take the async lock before touching the cache. On login the user's own
 * feature names are mapped directly when present; otherwise the list is fetched through the user
 * client. Fetches are throttled: one happens only while logged in and only after the check
 * interval has passed since the last check. Logout empties the list and clears the timestamp, so
 * the next check fetches straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Features;
using Calvelix.Domain.Network;
using Calvelix.Utilities;
using User = Calvelix.Domain.Authentication.User;

namespace Calvelix.Infrastructure.Features
{
    public class FeaturesManager : IFeatureAvailabilityProvider, IFeatureAvailabilityNotifier, IListenUserLogin, IListenUserLogout, IListenNetwork
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Lookups ignore case, so "VPN" and "vpn" both give Vpn, and MapFeatures drops any name
        /// not in this table.
        /// </summary>
        private static readonly Dictionary<string, AvailableFeature> _featureNameMapping = new Dictionary<string, AvailableFeature>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"vpn", AvailableFeature.Vpn},
            {"search", AvailableFeature.Search},
            {"alert", AvailableFeature.Alert},
            {"antivirus", AvailableFeature.Antivirus},
            {"dip", AvailableFeature.DedicatedIp},
        };        
        private readonly IUserClient _userClient;
        private readonly TimeSpan _featureCheckInterval;
        private readonly AsyncLock _lock = new AsyncLock();
        private IReadOnlyList<AvailableFeature> _features = Array.Empty<AvailableFeature>();
        /// <summary>
        /// MinValue makes CheckExpired return true on the first check, so that check fetches.
        /// </summary>
        private DateTimeOffset _lastFeaturesCheck = DateTimeOffset.MinValue;
        private bool _isUserLoggedin;

        public event EventHandler<IReadOnlyList<AvailableFeature>> FeatureAvailabilityChanged;

        public FeaturesManager(IUserClient userClient, TimeSpan featureCheckInterval)
        {
            _userClient = userClient;
            _featureCheckInterval = featureCheckInterval;
        }

        /// <summary>
        /// A cached hit returns without a fetch. On a miss the refresh is throttled, so a feature
        /// the server does not grant keeps returning false with no new request until the interval
        /// elapses.
        /// </summary>
        public async Task<bool> IsFeatureAvailable(AvailableFeature feature)
        {
            if (_features.Contains(feature))
            {
                return true;
            }

            await CheckFeatures().ConfigureAwait(false);

            return _features.Contains(feature);
        }

        public async void OnUserLoggedIn(User user)
        {
            _isUserLoggedin = true;

            using (await _lock.LockAsync())
            {
                if (user.AvailableFeatures is null)
                {
                    await CheckFeatures().ConfigureAwait(false);
                }
                else
                {
                    UpdateFeatures(MapFeatures(user.AvailableFeatures));
                    // Stamping the check time here makes any CheckFeatures call within the next
                    // interval skip the fetch.
                    _lastFeaturesCheck = DateTimeOffset.UtcNow;
                }
            }
        }

        public async void OnUserLoggedOut()
        {
            _isUserLoggedin = false;

            using (await _lock.LockAsync())
            {
                ResetFeatures();
            }
        }

        public async void OnNetworkStatusChange(bool isAvailable, bool isReconnect)
        {
            using (await _lock.LockAsync())
            {
                // Only a network that becomes available triggers a check; losing the network
                // leaves the cached list as it is.
                if (isAvailable)
                {
                    await CheckFeatures().ConfigureAwait(false);
                }
            }
        }

        private async Task CheckFeatures()
        {
            // For example, with a five-minute interval and a last check at 10:00, every call
            // before 10:05 returns here without fetching.
            if (!CheckExpired())
            {
                return;
            }

            if (!_isUserLoggedin)
            {
                return;
            }

            await UpdateUserAsync().ConfigureAwait(false);

            // The stamp is set even when UpdateUserAsync caught an exception, so a failed fetch
            // also waits a full interval before the next attempt.
            _lastFeaturesCheck = DateTimeOffset.UtcNow;
        }

        private void UpdateFeatures(IReadOnlyList<AvailableFeature> features)
        {
            // The sets are compared, so order and duplicates are ignored: [Vpn, Search] against
            // [Search, Vpn] raises no event.
            if (IsSame(features))
            {
                return;
            }

            _features = features;

            OnAvailabilityChanged();
        }

        private void ResetFeatures()
        {
            _lastFeaturesCheck = DateTimeOffset.MinValue;
            _features = Array.Empty<AvailableFeature>();
            // The event is raised even if the list was already empty.
            OnAvailabilityChanged();
        }

        private bool CheckExpired()
        {
            return _lastFeaturesCheck.Add(_featureCheckInterval) < DateTimeOffset.UtcNow;
        }

        private async Task UpdateUserAsync()
        {
            // The fetch is cancelled after ten seconds. Cancellation and any other exception are
            // logged and leave the cached features unchanged.
            using var timeoutCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            try
            {
                var user = await _userClient.GetUser(timeoutCancellationTokenSource.Token).ConfigureAwait(false);
                var mappedFeatures = MapFeatures(user.AvailableFeatures);
                UpdateFeatures(mappedFeatures);
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "Invalid API response when checking features");
            }
        }

        private bool IsSame(IEnumerable<AvailableFeature> features)
        {
            var featuresSet = new HashSet<AvailableFeature>(_features);
            var receivedFeatures = new HashSet<AvailableFeature>(features);
            return receivedFeatures.SetEquals(featuresSet);
        }

        private void OnAvailabilityChanged()
        {
            FeatureAvailabilityChanged?.Invoke(this, _features);
        }

        /// <summary>
        /// A null list gives an empty array. For example, ["VPN", "dip", "vpn", "x"] maps to [Vpn,
        /// DedicatedIp].
        /// </summary>
        private static AvailableFeature[] MapFeatures(IEnumerable<string> features) => features
            ?.Where(_featureNameMapping.ContainsKey)
            .Select(x => _featureNameMapping[x])
            .Distinct()
            .ToArray() ?? Array.Empty<AvailableFeature>();
    }
}
