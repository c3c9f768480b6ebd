using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Utilities;
using Location = Calvelix.API.Models.Location;
using LocationType = Calvelix.Domain.Locations.LocationType;

namespace Calvelix.Infrastructure.Locations
{
    public class LocationsApiGateway
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly ILocationBuilder _builder;

        private readonly IDedicatedIpService _dedicatedIpService;

        private readonly IRestrictedModeState _restrictedModeState;

        private readonly ILocationFile _file;

        private readonly ILocationsClient _locationsClient;
        private readonly IMultiHopLocationRepository _multiHopLocationRepository;

        public LocationsApiGateway(
            ILocationsClient locationsClient,
            ILocationBuilder builder,
            ILocationFile file,
            IMultiHopLocationRepository multiHopLocationRepository,
            IDedicatedIpService dedicatedIpService,
            IRestrictedModeState restrictedModeState
        )
        {
            _locationsClient = locationsClient;
            _builder = builder;
            _file = file;
            _multiHopLocationRepository = multiHopLocationRepository;
            _dedicatedIpService = dedicatedIpService;
            _restrictedModeState = restrictedModeState;
        }

        public async Task<List<Domain.Locations.Location>> GetInitialLocationsFromFiles()
        {
            try
            {
                // All lists here come from local sources: the cached files, the multi-hop
                // repository and the dedicated-IP service. No API call is made.
                var genericList = await _file.GetValidGenericLocationsFromFile();
                var staticList = await _file.GetValidStaticLocationsFromFile();
                var obfuscatedList = await _file.GetValidObfuscatedLocationsFromFile();
                var doubleList = await GetDoubleLocations();
                var dedicatedIpList = await GetDedicatedIpLocations();
                return genericList.Concat(doubleList).Concat(staticList).Concat(obfuscatedList)
                    .Concat(dedicatedIpList).ToList();
            }
            catch (ArgumentNullException ex)
            {
                _logger.Error(ex, "No locations files");
                return new List<Domain.Locations.Location>();
            }
        }

        public async Task<List<Domain.Locations.Location>> GetOptimalLocations(
            bool shouldFetchNotEncryptedLocations,
            CancellationToken cancellationToken)
        {
            try
            {
                // The two restricted flags are read straight from the state properties, not from a
                // GetState snapshot.
                var locationBundle = await _locationsClient.GetOptimalLocations(
                    _restrictedModeState.IsDefaultDomainBlocked,
                    _restrictedModeState.AreAllDefaultVpnPortsBlocked,
                    shouldFetchNotEncryptedLocations,
                    cancellationToken);
                // The cached generic list holds only available entries. It goes to the builder
                // together with the API bundle.
                var generic = await _file.RetrieveLocationsFromFile();
                return _builder.BuildOptimalLocations(locationBundle, generic);
            }
            catch (Exception ex) when (ex.IsApiException())
            {
                // No file fallback here. Any API exception gives an empty list.
                _logger.Warn("Couldn't get optimal location from API.");
                return new List<Domain.Locations.Location>();
            }
        }

        public async Task<List<Domain.Locations.Location>> GetGeneralLocations(CancellationToken cancellationToken)
        {
            try
            {
                // Read before the API call, including unavailable entries, so locations dropped
                // earlier stay in the cache with IsAvailable false.
                var storedLocations = await _file.RetrieveAllLocationsFromFile();
                // One snapshot is used both for the request and for the validity filter, so the
                // two agree.
                var restrictedState = _restrictedModeState.GetState();
                var availableLocations = await _locationsClient.GetGeneralLocations(
                    restrictedState.IsDefaultDomainBlocked,
                    cancellationToken);
                // Built before the unavailable entries are appended, so those entries never appear
                // in the returned list.
                var result = await _builder.BuildGeneralLocations(availableLocations);
                // Example: the cache holds codes A, B and C, and the API returns A and B. C is
                // marked unavailable and appended, so the file stores A, B and C with C flagged.
                // Later generic reads then skip C.
                var locationsNotAvailableInApi = UpdateGeneralLocationsCache(storedLocations, availableLocations);
                availableLocations.AddRange(locationsNotAvailableInApi);

                // An empty build result leaves the cache untouched, so an empty answer cannot wipe
                // the stored locations.
                if (result.Count <= 0) return new List<Domain.Locations.Location>();

                await _file.StoreLocationsToFile(availableLocations);
                return result.Where(l => _builder.IsDomainLocationValid(l, restrictedState)).ToList();
            }
            catch (Exception ex) when (ex.IsApiException())
            {
                _logger.Info("Couldn't get general locations from API, will try to get from file cache");
                // The fallback returns available generic entries checked with the single-argument
                // validity overload, without the restricted state.
                return await _file.GetValidGenericLocationsFromFile();
            }
        }

        public async Task<List<Domain.Locations.Location>> GetDoubleLocations() =>
            await _multiHopLocationRepository.GetAll();

        public async Task<List<Domain.Locations.Location>> GetStaticLocations(CancellationToken cancellationToken)
        {
            try
            {
                var restrictedState = _restrictedModeState.GetState();
                var locations = await _locationsClient.GetStaticLocations(
                    restrictedState.IsDefaultDomainBlocked,
                    cancellationToken);
                var result = await _builder.BuildGeneralLocations(locations, true);

                if (result.Count <= 0) return new List<Domain.Locations.Location>();

                // Started without awaiting, so the method returns before the write finishes. The
                // write still waits for the file's lock.
                _file.StoreLocationsToFile(locations, LocationType.Static).Forget();
                return result.Where(l => _builder.IsDomainLocationValid(l, restrictedState)).ToList();
            }
            catch (Exception ex) when (ex.IsApiException())
            {
                _logger.Info("Couldn't get static locations from API, will try to get from file cache");
                return await _file.GetValidStaticLocationsFromFile();
            }
        }

        public async Task<List<Domain.Locations.Location>> GetObfuscatedLocations(CancellationToken cancellationToken)
        {
            try
            {
                var restrictedState = _restrictedModeState.GetState();
                var locations = await _locationsClient.GetObfuscatedLocations(
                    restrictedState.IsDefaultDomainBlocked,
                    cancellationToken);
                var result = await _builder.BuildGeneralLocations(locations);

                if (result.Count <= 0) return new List<Domain.Locations.Location>();

                _file.StoreLocationsToFile(locations, LocationType.Obfuscated).Forget();
                return result.Where(l => _builder.IsDomainLocationValid(l, restrictedState)).ToList();
            }
            catch (Exception ex) when (ex.IsApiException())
            {
                _logger.Info("Couldn't get obfuscates locations from API, will try to get from file cache");
                return await _file.GetValidObfuscatedLocationsFromFile();
            }
        }

        public async Task<List<Domain.Locations.Location>> GetDedicatedIpLocations() =>
            await _dedicatedIpService.GetUserDedicatedIpLocations();

        public async Task<List<Domain.Locations.Location>> ValidateRecentLocations(
            IEnumerable<Domain.Locations.Location> recent)
        {
            // Recent locations are checked against cached and local lists only, never against
            // fresh API data.
            var generic = await _file.GetValidGenericLocationsFromFile();
            var multiHop = await _multiHopLocationRepository.GetAll();
            var staticLoc = await _file.GetValidStaticLocationsFromFile();
            var obfuscated = await _file.GetValidObfuscatedLocationsFromFile();
            var dedicatedIpList = await GetDedicatedIpLocations();

            return recent
                .Where(loc => _builder.IsRecentLocationValid(loc, generic, multiHop, staticLoc, obfuscated,
                    dedicatedIpList)).ToList();
        }

        /// <summary>
        /// Returns stored entries whose Code matches none of the API entries. Every stored entry is
        /// compared with every API entry.
        /// </summary>
        private static IEnumerable<Location> UpdateGeneralLocationsCache(
            IEnumerable<Location> storedLocations,
            IReadOnlyCollection<Location> availableLocations)
        {
            var locationsNotAvailableInApi =
                storedLocations
                    .Where(x => availableLocations.All(y => x.Code != y.Code))
                    .ToList();

            // Mutates the stored objects in place. Once the caller appends them to the API list,
            // they are written back with IsAvailable false.
            locationsNotAvailableInApi.ForEach(x => x.IsAvailable = false);

            return locationsNotAvailableInApi;
        }
    }
}
