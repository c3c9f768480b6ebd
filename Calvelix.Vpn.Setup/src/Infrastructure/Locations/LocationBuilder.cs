/*
 * Turns API location models into domain Location objects for the client and checks domain
 * locations against the current app state. Build and BuildOptimalLocations first drop API entries
 * that lack a connection name, code or name. They then read connection IPs either as plain values
 * or, when the app state is restricted, through Aes256Cbc decryption. BuildMultiHopLocations pairs
 * entry and exit locations taken from an already built generic list into DoubleLocation objects.
 * Favourite and recent flags come from SettingsStorage. The validation methods add the restricted
 * and all-ports-blocked checks from AppState on top of the basic field check.
 */
using Calvelix.API.Models;
using Calvelix.Domain.Deciphering;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Encryption.Decryptors;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Models = Calvelix.API.Models;
using LocationType = Calvelix.Domain.Locations.LocationType;
using Location = Calvelix.Domain.Locations.Location;

namespace Calvelix.Infrastructure.Locations
{
    /// <summary>
    /// Keeps no state of its own between calls, but its results depend on the AppState flags read
    /// at each call, so the same input can yield different IPs or validity after those flags
    /// change.
    /// </summary>
    public class LocationBuilder : ILocationBuilder
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Used only by GetDecryptedValue, which runs only while the app state is restricted.
        /// </summary>
        private readonly Aes256Cbc _aes256;
        private readonly AppState _appState;
        private readonly IDecipherManager _decipher;
        /// <summary>
        /// Supplies favourite ids and recent locations, fetched once per Build or
        /// BuildMultiHopLocations call and not cached here.
        /// </summary>
        private readonly SettingsStorage _settingsStorage;

        public LocationBuilder(IDecipherManager decipher, Aes256Cbc aes256, AppState appState, SettingsStorage settingsStorage)
        {
            _decipher = decipher;
            _aes256 = aes256;
            _appState = appState;
            _settingsStorage = settingsStorage;
        }
        
        /// <summary>
        /// Fastest entries come first in the result, followed by Nearest ones. Invalid entries are
        /// dropped from each bundle before building. Each built entry searches the whole
        /// `locations` sequence, so a sequence that is not a List is copied once per entry.
        /// </summary>
        public List<Location> BuildOptimalLocations(OptimalLocationBundle optimalLocationBundle, IEnumerable<Models.Location> locations)
        {
            var optimalLocations =
                optimalLocationBundle.Optimal
                    .Where(IsApiLocationValid)
                    .Select(x => BuildOptimalLocation(OptimalLocationType.Fastest, x, locations));

            var optimalForeign =
                optimalLocationBundle.Foreign
                    .Where(IsApiLocationValid)
                    .Select(x => BuildOptimalLocation(OptimalLocationType.Nearest, x, locations));

            return optimalLocations.Concat(optimalForeign).ToList();
        }
        
        /// <summary>
        /// The result takes its Id from the first regular location with the same connection name,
        /// or Guid.Empty when none matches.
        /// </summary>
        public Location BuildOptimalLocation(OptimalLocationType type, Models.Location location, IEnumerable<Models.Location> locations)
        {
            // only report one location connection. This way we will be able to reuse connectivity event between
            // regular location and optimal location association.
            // for example if user fastest optimal location connects to DE-FRA-BG-WG
            // and user has DE-FRA-BG-WG as a regular location
            // then connection event for those locations will be the same wth type - BG-WG
            var connectionName = location.ConnectionName;

            // Reuses a List as it is and copies any other sequence, so the lookup and the count
            // below do not enumerate the input twice.
            var locationsList = locations as List<Models.Location> ?? locations.ToList();
            var basicLocation = locationsList.FirstOrDefault(x => x.ConnectionName == connectionName);
            var basicLocationId = basicLocation?.Id ?? Guid.Empty;

            // Country uniqueness counts valid regular locations with the same code and no transit
            // location, so two such "DE" entries give 2 and false, while zero or one gives true.
            // optimalSecure is always true here.
            return new OptimalLocation
            (
                basicLocationId,
                location.Name,
                location.ConnectionName,
                GetConnectionIps(location),
                location.Code,
                location.Country,
                location.Region,
                location.Load,
                locationsList.Where(IsApiLocationValid).Count(x => x.Code == location.Code && x.TransitLocation == null) <= 1,
                optimalSecure: true,
                location.Tags,
                GetType(location.Type),
                type,
                location.WireguardPublicKey
            );
        }

        /// <summary>
        /// Builds one DoubleLocation per data entry. Entries whose locations cannot be found are
        /// logged and skipped, so the result can be shorter than the input.
        /// </summary>
        public async Task<List<Location>> BuildMultiHopLocations(List<MultiHopLocationData> multiHopData, List<Location> genericLocations)
        {
            // Both settings are read once before the loop, and every entry is checked against the
            // same snapshot.
            var favoriteLocations = await _settingsStorage.GetFavoriteLocations();
            var recentLocations = await _settingsStorage.GetRecentLocations();
            
            var result = new List<Location>();

            foreach (var multiHopLocationData in multiHopData)
            {
                // With type None, the entry location is looked up by id among the generic
                // locations. Any other type gives an OptimalLocation of that type, so only the
                // None branch can produce null.
                Location entryLocation = multiHopLocationData.EntryLocationType == OptimalLocationType.None ?
                    genericLocations.FirstOrDefault(x => x.Id == multiHopLocationData.EntryLocationId)
                    : (Location) new OptimalLocation(multiHopLocationData.EntryLocationType);
                // The exit location is always looked up by id, whatever the entry type.
                var exitLocation = genericLocations.FirstOrDefault(x => x.Id == multiHopLocationData.ExitLocationId);

                if (entryLocation == null || exitLocation == null)
                {
                    Logger.Error($"MultihopLocationData cant be created because locations are missing. EntryLocationId: {multiHopLocationData.EntryLocationId}, ExitLocationId: {multiHopLocationData.ExitLocationId}");
                    continue;
                }

                // Recent is matched on the entry location's connection name, and favourite on the
                // multi-hop entry's own id, not on either location's id.
                var location = BuildMultiHopLocation(
                    entryLocation,
                    exitLocation,
                    multiHopLocationData.Id,
                    recentLocations.Any(x => x.ConnectionName == entryLocation.ConnectionName),
                    favoriteLocations.Contains(multiHopLocationData.Id)
                );
                result.Add(location);
            }

            return result;
        }

        /// <summary>
        /// Copies the entry location's fields into a MultiHopLocation. A null id gets a fresh Guid,
        /// so two calls without an id yield different ids for the same pair.
        /// </summary>
        public Location BuildMultiHopLocation(Location entryLocation, Location exitLocation, Guid? id = default, bool isRecent = false, bool isFavourite = false)
        {
            var entryLocationMultiHop = new MultiHopLocation(
                entryLocation.Id,
                entryLocation.Name,
                entryLocation.Code,
                entryLocation.Country,
                entryLocation.ConnectionName,
                entryLocation.IsCountryUnique,
                entryLocation.ConnectionIps,
                entryLocation.IsOptimal,
                entryLocation.OptimalType,
                entryLocation.OptimalCode,
                entryLocation.WireguardPublicKey);
            
            return new DoubleLocation(
                id ?? Guid.NewGuid(),
                entryLocationMultiHop,
                exitLocation,
                isRecent,
                isFavourite);
        }

        /// <summary>
        /// Always creates a new id and marks the pair as neither recent nor favourite.
        /// </summary>
        public Location BuildMultiHopLocation(MultiHopLocation entryLocation, Location exitLocation)
        {
            return new DoubleLocation(
                Guid.NewGuid(),
                entryLocation,
                exitLocation,
                false,
                false);
        }

        /// <summary>
        /// isStatic is passed to every built location unchanged. Recent is matched by connection
        /// name and favourite by location Id.
        /// </summary>
        public async Task<List<Location>> Build(IEnumerable<Models.Location> locations, bool isStatic = false)
        {
            var favoriteLocations = await _settingsStorage.GetFavoriteLocations();
            var recentLocations = await _settingsStorage.GetRecentLocations();
            var validLocations = locations.Where(IsApiLocationValid).ToList();
            // Duplicates are counted among valid locations only, grouped by code. For example,
            // codes DE, DE and FR give [DE], so both DE entries are not country-unique and FR is.
            // Unlike the optimal count, transit locations are not excluded here.
            var duplicates = validLocations
                .GroupBy(x => x.Code)
                .Where(x => x.Count() > 1)
                .Select(x => x.Key)
                .ToList();
            
            return validLocations.Select(x => new Location
            (
                x.Id,
                x.Name,
                x.ConnectionName,
                GetConnectionIps(x),
                x.Code,
                x.Country,
                x.Region,
                x.Load,
                !duplicates.Contains(x.Code),
                x.Tags,
                GetType(x.Type),
                isStatic,
                x.WireguardPublicKey,
                Guid.Empty,
                recentLocations.Any(y => y.ConnectionName == x.ConnectionName),
                favoriteLocations.Contains(x.Id)
            )).ToList();
        }

        /// <summary>
        /// Only null or empty values fail the check; whitespace-only strings pass.
        /// </summary>
        public bool IsApiLocationValid(Models.Location location)
        {
            return !string.IsNullOrEmpty(location.ConnectionName) &&
                   !string.IsNullOrEmpty(location.Code) &&
                   !string.IsNullOrEmpty(location.Name);
        }

        /// <summary>
        /// Starts from the basic field check and ANDs in one extra check per active flag. With both
        /// flags set, both checks must pass.
        /// </summary>
        public bool IsDomainLocationValid(Location location)
        {
            var result = IsLocationValid(location);

            if (_appState.IsRestricted)
            {
                result &= IsObfuscationLocation(location);
            }

            if (_appState.IsAllPortsBlocked)
            {
                result &= IsLocationStatic(location);
            }

            return result;
        }

        /// <summary>
        /// Checks run in this order: basic fields, a WireGuard key, then the transit location,
        /// which must be absent, have its own key, or be optimal. After that the location must
        /// appear in one of the lists.
        /// </summary>
        public bool IsRecentLocationValid(
            Location location,
            List<Location> generalLocations,
            List<Location> doubleLocations,
            List<Location> staticLocations,
            List<Location> obfuscatedLocations,
            List<Location> dedicatedIpLocations)
        {
            if (!IsLocationValid(location))
            {
                return false;
            }

            var hasWireguardKey = !string.IsNullOrEmpty(location.WireguardPublicKey);
            var hasValidTransit =
                !location.TransitLocation.HasValue ||
                !string.IsNullOrEmpty(location.TransitLocation.Value.WireguardPublicKey) ||
                location.TransitLocation.Value.IsOptimal;

            var valid =
                hasWireguardKey && hasValidTransit
                && IsLocationInAnyList(location, generalLocations, doubleLocations, staticLocations, obfuscatedLocations, dedicatedIpLocations);

            // Restricted mode takes precedence over all-ports-blocked. When neither flag is set,
            // locations that pass IsLocationStatic are rejected.
            if (_appState.IsRestricted)
            {
                return valid && IsObfuscationLocation(location);
            }
            if (_appState.IsAllPortsBlocked)
            {
                return valid && IsLocationStatic(location);
            }

            return valid && !IsLocationStatic(location);
        }

        /// <summary>
        /// Tries Contains first, which uses Location's own equality, while double locations are
        /// always matched by Id. A non-optimal location that is not found returns false at once. An
        /// optimal one gets a second pass over every list by Id.
        /// </summary>
        private static bool IsLocationInAnyList(
            Location location,
            ICollection<Location> generalLocations,
            ICollection<Location> doubleLocations,
            ICollection<Location> staticLocations,
            ICollection<Location> obfuscatedLocations,
            ICollection<Location> dedicatedIpLocations)
        {
            var isInList = doubleLocations.Any(x => x.Id.Equals(location.Id))
                || generalLocations.Contains(location)
                || staticLocations.Contains(location)
                || obfuscatedLocations.Contains(location)
                || dedicatedIpLocations.Contains(location);

            if (isInList || !location.IsOptimal)
            {
                return isInList;
            }

            return doubleLocations.Any(x => x.Id.Equals(location.Id))
                || generalLocations.Any(x => x.Id.Equals(location.Id))
                || staticLocations.Any(x => x.Id.Equals(location.Id))
                || obfuscatedLocations.Any(x => x.Id.Equals(location.Id))
                || dedicatedIpLocations.Any(x => x.Id.Equals(location.Id));
        }

        private static bool IsLocationValid(Location location)
        {
            return !string.IsNullOrEmpty(location.ConnectionName) &&
                   !string.IsNullOrEmpty(location.Code) &&
                   !string.IsNullOrEmpty(location.Name);
        }

        /// <summary>
        /// True when at least one connection IP is non-blank and there is no transit location.
        /// </summary>
        private static bool IsObfuscationLocation(Location location)
        {
            return location.ConnectionIps.Any(x => !string.IsNullOrWhiteSpace(x)) &&
                   !location.TransitLocation.HasValue;
        }

        private static bool IsLocationStatic(Location location)
        {
            return location.Type == Domain.Locations.LocationType.Obfuscated;
        }

        /// <summary>
        /// Builds a new list on every call. Blank results are dropped in both branches, so the list
        /// can be empty even when the API sent entries.
        /// </summary>
        private List<string> GetConnectionIps(Models.Location xr)
        {
            var locationIpList = new List<string>();
            if (_appState.IsRestricted)
            {
                // Each IP entry is decrypted first, and blanks are filtered after decryption.
                locationIpList.AddRange(xr.ConnectionIps
                    .Select(GetDecryptedValue)
                    .Where(v => !string.IsNullOrWhiteSpace(v)));
            }
            else
            {
                // Null entries or null inner values become null through the null-conditional
                // access and are then filtered out.
                locationIpList.AddRange(xr.ConnectionIps
                    .Select(x => x?.Entry?.Value)
                    .Where(v => !string.IsNullOrWhiteSpace(v)));
            }

            return locationIpList;
        }

        private string GetDecryptedValue(LocationIp localLocationIp)
        {
            // A null entry passes a null value to Decrypt, together with the key from the decipher
            // manager.
            return _aes256.Decrypt(localLocationIp?.Entry?.Value, _decipher.GetPtrEntry());
        }

        private static LocationType GetType(string type)
        {
            // Matches exact, case-sensitive strings. Any other value, including null, maps to
            // Generic.
            return type switch
            {
                "multihop" => LocationType.MultiHop,
                "static" => LocationType.Static,
                "obfuscated" => LocationType.Obfuscated,
                _ =>  LocationType.Generic
            };
        }
    }
}
