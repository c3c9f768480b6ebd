/*
 * Keeps a cache of optimal VPN locations filled by a background fetch from the locations manager,
 * saved through the network profile manager, and serves lookups from that cache or from a
 * fallback. VPN disconnects, logins, app-state changes and network-profile changes try to start a
 * fetch; the last two first cancel and wait out any running one. Lookups try to start a fetch,
 * wait for any running fetch, then under the async lock return cached entries only while the
 * prefetch interval has not elapsed. A fetch starts only when a user is logged in and the VPN is
 * disconnected or connecting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Application;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Locations
{
    public class OptimalLocationManager : IOptimalLocationManager, IListenVpnStateChange, IListenUserLogin, IListenAppStateChanged, IListenNetworkProfileChanged
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ITimeProvider _time;
        private readonly IUserManager _userManager;
        /// <summary>
        /// Resolved on first read of the VPN state, inside IsVpnDisconnected.
        /// </summary>
        private readonly Lazy<IVpnConnectionManager> _vpnConnectionManager;
        private readonly ILocationsManager _locationsManager;
        private readonly ILocationBuilder _locationBuilder;
        private readonly INetworkProfileManager _networkProfiles;
        private readonly IOptimalLocationFallback _locationFallback;
        /// <summary>
        /// In seconds; CanStartPrefetch compares against it with a strict greater-than.
        /// </summary>
        private readonly int _locationPrefetchInterval;
        /// <summary>
        /// Serializes creation of the fetch task and the cache-or-fallback choice in GetAll.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        private CancellationTokenSource _locationPrefetchCts;
        /// <summary>
        /// Starts as a completed task so IsPrefetching is false and awaiting it returns at once
        /// before any fetch has run.
        /// </summary>
        private Task _locationPrefetchTask = Task.CompletedTask;
        /// <summary>
        /// This flag and the next hold the last seen app state, so OnAppStateChanged reacts only
        /// when one of them flips; both start false.
        /// </summary>
        private bool _isAppRestricted;
        private bool _isAllPortsBlocked;

        public OptimalLocationManager(
            ITimeProvider time,
            IUserManager userManager,
            Lazy<IVpnConnectionManager> vpnConnectionManager,
            ILocationsManager locationsManager,
            ILocationBuilder locationBuilder,
            INetworkProfileManager networkProfiles,
            IOptimalLocationFallback locationFallback,
            AppOptions appOptions)
        {
            _time = time;
            _userManager = userManager;
            _vpnConnectionManager = vpnConnectionManager;
            _locationsManager = locationsManager;
            _locationBuilder = locationBuilder;
            _networkProfiles = networkProfiles;
            _locationFallback = locationFallback;
            _locationPrefetchInterval = appOptions.OptimalLocationPrefetchIntervalInSeconds;
        }

        public bool IsPrefetching => !_locationPrefetchTask.IsCompleted;

        public async Task<Location> GetPrefetchedOrUnresolvedOptimal(OptimalLocationType type)
        {
            // Takes the first cached match, or forces a fetch and falls back with the
            // UnresolvedOptimal kind.
            return await TryGetExistingOrCached(type, c => c.First(), LocationFallbackType.UnresolvedOptimal);
        }

        public async Task<Location> TryGetExistingOrCached(OptimalLocationType type,
            Func<IEnumerable<Location>, Location> filter,
            LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom)
        {
            var cached = GetCached(type);
            // Cached entries are returned here whatever their age; only an empty cache leads to a
            // forced fetch.
            if (cached.Any())
            {
                return filter(cached);
            }

            return await Get(type, filter, fallbackType, forcePrefetch: true);
        }

        public async Task<Location> Get(OptimalLocationType type, Func<IEnumerable<Location>, Location> filter, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom,
            bool forcePrefetch = false)
        {
            var locations = await GetAll(type, fallbackType, forcePrefetch);
            return filter(locations);
        }

        public async Task<IEnumerable<Location>> GetAll(OptimalLocationType type, LocationFallbackType fallbackType = LocationFallbackType.AlreadyPrefetchedOrRandom,
            bool forcePrefetch = false)
        {
            // Starting before awaiting lets this call wait for the fetch it may have just
            // launched.
            await TryStartPrefetch(forcePrefetch);
            await AwaitPrefetch();

            using (await _lock.LockAsync())
            {
                // With an interval of 300 and a last prefetch 120 seconds ago, 120 is not above
                // 300, so the cache is used; at 400 seconds the fallback is used even if the cache
                // holds entries.
                if (!CanStartPrefetch())
                {
                    var optimalLocations = GetCached(type);
                    if (optimalLocations.Any())
                    {
                        return optimalLocations;
                    }
                }

                // The fallback list holds zero or one location.
                return await CreateFallback(fallbackType, type);
            }
        }

        public async void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            // Only a full disconnect tries a fetch, and it still honours the interval.
            if (args.State == VpnState.Disconnected)
            {
                await TryStartPrefetch();
            }
        }

        public async void OnUserLoggedIn(User user)
        {
            await TryStartPrefetch();
        }

        public async void OnAppStateChanged(AppState state)
        {
            if ((state.IsRestricted != _isAppRestricted) || (state.IsAllPortsBlocked != _isAllPortsBlocked))
            {
                _isAppRestricted = state.IsRestricted;
                _isAllPortsBlocked = state.IsAllPortsBlocked;

                // Cancelling and awaiting first makes IsPrefetching false, so the forced start
                // below is not skipped.
                await ClearUnresolvedOptimalLocations();
                await TryStartPrefetch(force: true);
            }
        }

        public async void OnNetworkProfileChanged()
        {
            // Not forced, so a new fetch starts only once the interval has elapsed.
            await ClearUnresolvedOptimalLocations();
            await TryStartPrefetch();
        }

        private async Task TryStartPrefetch(bool force = false)
        {
            var userLoggedIn = _userManager.IsUserLoggedIn();
            if (!userLoggedIn || !IsVpnDisconnected())
            {
                return;
            }

            // Cheap check outside the lock; it is repeated under the lock so two concurrent
            // callers cannot both create a fetch.
            if (IsPrefetching)
            {
                return;
            }

            if (!CanStartPrefetch() && !force)
            {
                return;
            }

            using (await _lock.LockAsync())
            {
                if (!IsPrefetching)
                {
                    _locationPrefetchCts = new CancellationTokenSource();
                    _locationPrefetchTask = StartPrefetch(_locationPrefetchCts.Token);
                }
            }
        }

        private bool IsVpnDisconnected()
        {
            try
            {
                var vpnState = GetVpnManager().VpnState;
                // Connecting counts as disconnected for prefetch purposes.
                return vpnState == VpnState.Disconnected || vpnState == VpnState.Connecting;
            }
            catch
            {
                Logger.Error($"{nameof(OptimalLocationManager)}.TryStartPrefetch: Failed to resolve VPN State");

                // Any failure while resolving the state blocks the fetch.
                return false;
            }
        }

        private bool CanStartPrefetch()
        {
            var lastPrefetchTime = _networkProfiles.GetLastLocationPrefetchTime();
            var diff = _time.NowUtcWithOffset() - lastPrefetchTime;
            // TotalSeconds is fractional, so 300.5 seconds passes an interval of 300.
            return diff.TotalSeconds > _locationPrefetchInterval;
        }

        private List<Location> GetCached(OptimalLocationType type)
        {
            // Keeps only entries of the requested type that the location builder accepts as valid.
            return _networkProfiles.GetOptimalLocations()
                                   .Where(l => l.OptimalType == type && _locationBuilder.IsDomainLocationValid(l))
                                   .ToList();
        }

        private IVpnConnectionManager GetVpnManager() => _vpnConnectionManager.Value;

        private async Task<List<Location>> CreateFallback(LocationFallbackType fallbackType, OptimalLocationType type)
        {
            var optimalLocations = new List<Location>();
            var cached = GetCached(type);
            var location = await _locationFallback.Get(type, fallbackType, cached);
            if (location.HasValue)
            {
                optimalLocations.Add(location.Value);
            }

            return optimalLocations;
        }

        private async Task StartPrefetch(CancellationToken ct)
        {
            try
            {
                var locations = await _locationsManager.GetOptimalLocations();
                // A cancel during the remote call discards its result; the exception lands in the
                // catch below and is logged.
                ct.ThrowIfCancellationRequested();

                // An empty result leaves previously saved locations untouched.
                if (locations.Any())
                {
                    await _networkProfiles.SaveOptimalLocations(locations);
                }
            }
            catch
            {
                // Every failure is swallowed, so awaiting the fetch task in GetAll or
                // ClearUnresolvedOptimalLocations never throws from the fetch itself.
                Logger.Error($"{nameof(OptimalLocationManager)}.StartPrefetch: Prefetch failed on remote optimal search");
            }
        }

        private async Task ClearUnresolvedOptimalLocations()
        {
            // Null before the first fetch, so the cancel is skipped.
            _locationPrefetchCts?.Cancel();
            await AwaitPrefetch();
        }

        private async Task AwaitPrefetch()
        {
            // Returns at once when no fetch is running.
            await _locationPrefetchTask;
        }
    }
}
