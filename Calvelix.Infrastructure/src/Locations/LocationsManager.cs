/*
 * Listens for login, logout, dedicated IP, restricted-mode, language, decryption-setting and
 * recent-location messages and turns them into per-category location change events for subscribers
 * of this manager. Each Fire method fetches a fresh list from the gateway and raises the matching
 * event with it. On login the general list is fetched first, then three more categories run
 * concurrently, and only then is LocationsInitialized raised. The only shared state is the
 * _isLoggedIn flag, which the login and logout handlers set and only the restricted-mode handler
 * reads. It also answers direct queries for locations from files, for optimal locations chosen by
 * an experiment flag, and for the lowest-latency city of a general location.
 */
using Caliburn.Micro;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Location = Calvelix.Domain.Locations.Location;

namespace Calvelix.Infrastructure.Locations
{
    public class LocationsManager : ILocationsManager,
        IHandle<UserLoggedIn>,
        IHandle<UserLoggedOut>,
        IHandle<DedicatedIpStatusChanged>,
        IHandle<RestrictedModeStateChanged>,
        IHandle<ShouldDecryptLocationEntriesChanged>,
        IHandle<LanguageChanged>,
        IHandle<RecentLocationsUpdated>
    {
        private readonly LocationsApiGateway _locationsApiGateway;
        private readonly SettingsStorage _settingsStorage;
        private readonly ILocationMetrics _metrics;
        private readonly IExperimentService _experimentService;
        /// <summary>
        /// Restricted-mode changes that arrive before login or after logout trigger no refresh
        /// because of this flag.
        /// </summary>
        private bool _isLoggedIn;

        public LocationsManager(LocationsApiGateway locationsApiGateway, SettingsStorage settingsStorage, ILocationMetrics metrics, IExperimentService experimentService)
        {
            _locationsApiGateway = locationsApiGateway;
            _settingsStorage = settingsStorage;
            _metrics = metrics;
            _experimentService = experimentService;
        }

        public event EventHandler<LocationsChangedEventArgs> DedicatedIpLocationsChanged;
        public event EventHandler<LocationsChangedEventArgs> DoubleLocationsChanged;
        public event EventHandler<LocationsChangedEventArgs> GeneralLocationsChanged;
        /// <summary>
        /// Carries no data and is raised only after the initial round of change events on login has
        /// finished.
        /// </summary>
        public event Action LocationsInitialized;
        public event EventHandler<LocationsChangedEventArgs> ObfuscatedLocationsChanged;
        public event EventHandler<LocationsChangedEventArgs> RecentLocationsChanged;
        public event EventHandler<LocationsChangedEventArgs> StaticLocationsChanged;

        public async Task HandleAsync(DedicatedIpStatusChanged message, CancellationToken cancellationToken)
        {
            // Only the dedicated IP list is refetched and raised, since the other categories are
            // not refreshed by this message.
            await FireDedicatedIpdLocationsChangedEvent();
        }

        public async Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            // Refreshes recent locations and then every category except dedicated IP, the same
            // path a restricted-mode change takes.
            await UpdateLocationsOnEvent();
        }

        public async Task HandleAsync(RecentLocationsUpdated message, CancellationToken cancellationToken)
        {
            // The list from the message goes through the gateway's validation first, so
            // subscribers receive the validated list, not the raw one.
            var recentLocations = await _locationsApiGateway.ValidateRecentLocations(message.RecentLocations);
            NotifyRecentLocationsChangedEvent(recentLocations);
        }

        public async Task HandleAsync(RestrictedModeStateChanged message, CancellationToken cancellationToken)
        {
            if (!_isLoggedIn)
            {
                return;
            }

            await UpdateLocationsOnEvent();
        }

        public async Task HandleAsync(ShouldDecryptLocationEntriesChanged message, CancellationToken cancellationToken)
        {
            // The five categories are refreshed one after another, so each event is raised only
            // after the previous fetch and its handlers have finished; recent locations are not
            // re-raised here.
            await FireGeneralLocationsChangedEvent();
            await FireDoubleLocationsChangedEvent();
            await FireStaticLocationsChangedEvent();
            await FireObfuscatedLocationsChangedEvent();
            await FireDedicatedIpdLocationsChangedEvent();
        }

        public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            _isLoggedIn = true;
            // The flag is set before any awaiting, so a restricted-mode message handled during
            // initialization already counts as logged in. Initialize and the storage's
            // recent-locations event run concurrently, and WhenAll completes only when both do,
            // surfacing an exception from either.
            await Task.WhenAll(Initialize(), _settingsStorage.InvokeRecentLocationsChangedEvent());
        }

        public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
        {
            // Logout only clears the flag; no event is raised and nothing already published is
            // withdrawn.
            _isLoggedIn = false;
            return Task.CompletedTask;
        }

        public async Task<List<Location>> GetInitialLocationsFromFiles()
        {
            return await _locationsApiGateway.GetInitialLocationsFromFiles();
        }

        public async Task<Location> GetFastestGeneralLocation(GeneralLocation generalLocation, CancellationToken token = default)
        {
            // Null, or a general location without available cities, is returned unchanged, so null
            // input gives a null result.
            if (generalLocation == null || !generalLocation.AreCitiesAvailable)
            {
                return generalLocation;
            }

            var locationsWithLatency = new List<Location>();

            // Only the first three cities are measured and nulls among them are skipped; for
            // cities A, null, B, C, Take(3) yields A, null, B and only A and B are probed, one
            // after another.
            foreach (var location in generalLocation.Cities.Take(3).Where(location => location != null))
            {
                var latency = await _metrics.GetLatencyAsync(location.ConnectionName, token, isFastestLocationWithCity: true);

                locationsWithLatency.Add(new Location(location, latency));
            }

            // Reached when all of the first three cities were null, so the general location itself
            // is the answer.
            if (!locationsWithLatency.Any())
            {
                return generalLocation;
            }

            var minLatency = locationsWithLatency.Min(x => x.Latency);

            // Ties go to the earliest measured city: latencies 40, 25, 25 return the second city.
            return locationsWithLatency.First(x => x.Latency == minLatency);
        }

        public async Task<List<Location>> GetOptimalLocations()
        {
            const string experimentName = "feature_use_optimal_locations_v5_endpoint_windows";
            // The flag picks which gateway endpoint is used and is read again on every call.
            var useV5CallForOptimalLocations = await _experimentService.IsExperimentEnabled(experimentName);

            // The 60-second timeout covers only the gateway call, not the experiment lookup above
            // it.
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));

            return await _locationsApiGateway.GetOptimalLocations(useV5CallForOptimalLocations, cancellationTokenSource.Token);
        }

        public async Task FireGeneralLocationsChangedEvent()
        {
            GeneralLocationsChanged?.Invoke(this, new LocationsChangedEventArgs(await GetGeneralLocations()));
        }

        public async Task FireDoubleLocationsChangedEvent()
        {
            DoubleLocationsChanged?.Invoke(this, new LocationsChangedEventArgs(await GetDoubleLocations()));
        }

        public async Task FireStaticLocationsChangedEvent()
        {
            StaticLocationsChanged?.Invoke(this, new LocationsChangedEventArgs(await GetStaticLocations()));
        }

        public async Task FireObfuscatedLocationsChangedEvent()
        {
            ObfuscatedLocationsChanged?.Invoke(this, new LocationsChangedEventArgs(await GetObfuscatedLocations()));
        }

        public async Task FireDedicatedIpdLocationsChangedEvent()
        {
            DedicatedIpLocationsChanged?.Invoke(this, new LocationsChangedEventArgs(await GetDedicatedIpLocations()));
        }

        private void NotifyRecentLocationsChangedEvent(List<Location> recentLocations)
        {
            RecentLocationsChanged?.Invoke(this, new LocationsChangedEventArgs(recentLocations));
        }

        private async Task Initialize()
        {
            // If any fetch throws, the exception propagates and LocationsInitialized is not
            // raised.
            await FireLocationsChangedEvents();
            LocationsInitialized?.Invoke();
        }


        private async Task FireLocationsChangedEvents()
        {
            // General locations are raised and awaited before the other three start; those three
            // run concurrently, so their events can arrive in any order.
            await FireGeneralLocationsChangedEvent();
            await Task.WhenAll(FireDoubleLocationsChangedEvent(), FireStaticLocationsChangedEvent(), FireObfuscatedLocationsChangedEvent());
        }

        private async Task<List<Location>> GetGeneralLocations()
        {
            // Each getter that takes a token makes its own 60-second timeout; the double and
            // dedicated IP getters pass none.
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));

            return await _locationsApiGateway.GetGeneralLocations(cancellationTokenSource.Token);
        }

        private async Task<List<Location>> GetDoubleLocations()
        {
            return await _locationsApiGateway.GetDoubleLocations();
        }

        private async Task<List<Location>> GetStaticLocations()
        {
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));

            return await _locationsApiGateway.GetStaticLocations(cancellationTokenSource.Token);
        }

        private async Task<List<Location>> GetObfuscatedLocations()
        {
            using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));

            return await _locationsApiGateway.GetObfuscatedLocations(cancellationTokenSource.Token);
        }

        private async Task<List<Location>> GetDedicatedIpLocations()
        {
            return await _locationsApiGateway.GetDedicatedIpLocations();
        }

        private async Task UpdateLocationsOnEvent()
        {
            // Stored recent locations are read, validated and raised before the category refresh
            // starts, so subscribers see recent locations first.
            var recentLocations = await _locationsApiGateway.ValidateRecentLocations(await _settingsStorage.GetRecentLocations());
            NotifyRecentLocationsChangedEvent(recentLocations);
            await FireLocationsChangedEvents();
        }
    }
}
