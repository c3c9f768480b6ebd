/*
 * Decides whether a saved location can still be used and, if so, which location to connect with.
 * GetValidatedLocation loads the available list from files and rejects locations missing from it.
 * It may then swap in a port-compatible replacement based on AppState's all-ports-blocked flag,
 * and otherwise looks for a variant that has a Wireguard public key. When that search yields a
 * location, NeedToSaveNewLocation is raised with it and the caller's preset type. A required
 * replacement that cannot be found surfaces as a DomainException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;

namespace Calvelix.Domain.Settings.Locations.LocationValidation {
    public class LocationValidator : ILocationValidator {
        public event EventHandler<NewValidatedLocationEventArgs> NeedToSaveNewLocation;

        private readonly AppState _appState;
        private readonly ILocationsManager _locationsManager;

        public LocationValidator(AppState appState, ILocationsManager locationsManager) {
            _appState = appState;
            _locationsManager = locationsManager;
        }

        /// <summary>
        /// Returns None only when the location is unavailable. A DomainException from the
        /// replacement helpers propagates to the caller.
        /// </summary>
        public async Task<Option<Location>> GetValidatedLocation(Location location, PresetLocationType locationType) {
            // Optimal locations skip the file load and every later check.
            if (location.IsOptimal) {
                return Option<Location>.Some(location);
            }

            var availableLocations = await _locationsManager.GetInitialLocationsFromFiles();

            if (!IsLocationAvailable(location, availableLocations)) {
                return Option<Location>.None;
            }

            // A transit whose own location is optimal is accepted as it is, with no replacement or
            // key lookup.
            if (location.TransitLocation.HasValue && location.TransitLocation.Value.IsOptimal) {
                return Option<Location>.Some(location);
            }

            // A port-compatible replacement is returned without raising the event.
            var option = GetPortCompatibleLocation(availableLocations, location);
            if (option.HasValue) {
                return option.Value;
            }

            var validatedLocation = GetLocationWithWireguardKey(location, availableLocations);
            // When no keyed variant is found, the original location is returned unchanged and
            // nothing is saved.
            if (!validatedLocation.HasValue) {
                return location;
            }

            // Fires even when the input already had a key and is returned itself, so subscribers
            // may save an unchanged location.
            NeedToSaveNewLocation?.Invoke(this, new NewValidatedLocationEventArgs(validatedLocation.Value, locationType));

            return validatedLocation.Value;
        }

        private bool IsLocationAvailable(Location location, List<Location> availableLocations) {
            var flag = location.TransitLocation.HasValue;

            // Transit locations are matched by Id, and they are always unavailable while the app
            // state is restricted.
            if (flag) {
                if (!_appState.IsRestricted) {
                    return availableLocations.Any(g => g.Id == location.Id);
                }

                return false;
            }

            if (location.IsOptimal) {
                return true;
            }

            // Example: the code matches and the location is country-unique, but no available entry
            // has its ConnectionName, so the location is unavailable.
            if (HasLocationWithSameCode(availableLocations, location)) {
                return !IsUniqueConnectionUnavailable(availableLocations, location);
            }

            return false;
        }

        private Option<Location> GetPortCompatibleLocation(List<Location> availableLocations, Location location) {
            var option = GetRegularReplacement(availableLocations, location);
            if (option.HasValue) {
                return option.Value;
            }

            var option2 = GetObfuscatedReplacement(availableLocations, location);
            if (option2.HasValue) {
                return option2.Value;
            }

            return Option<Location>.None;
        }

        /// <summary>
        /// Returns the location itself when it already has a key. Otherwise it returns the first
        /// available entry with a non-empty key that shares its Id (transit) or its ConnectionName
        /// (non-transit), or None if there is no such entry.
        /// </summary>
        private static Option<Location> GetLocationWithWireguardKey(Location location, List<Location> availableLocations) {
            if (location.TransitLocation.HasValue) {
                var val = location.TransitLocation.Value;
                var transitFlag = !string.IsNullOrEmpty(val.WireguardPublicKey);

                if (transitFlag) {
                    return location;
                }

                var transitLocation = availableLocations.FirstOrDefault(g =>
                    g.Id == location.Id &&
                    !string.IsNullOrEmpty(g.TransitLocation.Value.WireguardPublicKey));

                if (transitLocation == null) {
                    return Option<Location>.None;
                }

                return transitLocation;
            }

            var hasWireguardKey = !string.IsNullOrEmpty(location.WireguardPublicKey);

            if (hasWireguardKey) {
                return location;
            }

            var secondLocation = availableLocations.FirstOrDefault(g =>
                g.ConnectionName == location.ConnectionName &&
                !string.IsNullOrEmpty(g.WireguardPublicKey));

            if (secondLocation == null) {
                return Option<Location>.None;
            }

            return secondLocation;
        }

        private static bool HasLocationWithSameCode(IEnumerable<Location> locations, Location location) {
            return locations.Any(g => g.Code == location.Code);
        }

        /// <summary>
        /// Both this helper and IsSharedConnectionUnavailable test whether the ConnectionName is
        /// absent. They differ only in which IsCountryUnique value lets them return true.
        /// </summary>
        private static bool IsUniqueConnectionUnavailable(IEnumerable<Location> locations, Location location) {
            if (location.IsCountryUnique) {
                return locations.All(g => g.ConnectionName != location.ConnectionName);
            }

            return false;
        }

        private static bool IsSharedConnectionUnavailable(IEnumerable<Location> locations, Location location) {
            if (!location.IsCountryUnique) {
                return locations.All(g => g.ConnectionName != location.ConnectionName);
            }

            return false;
        }

        private bool IsObfuscatedNotNeeded(Location location) {
            if (location.Type == LocationType.Obfuscated) {
                return !_appState.IsAllPortsBlocked;
            }

            return false;
        }

        private bool IsObfuscatedNeeded(Location location) {
            if (location.Type != LocationType.Obfuscated) {
                return _appState.IsAllPortsBlocked;
            }

            return false;
        }

        private Option<Location> GetRegularReplacement(IReadOnlyCollection<Location> locations, Location location) {
            bool num = IsSharedConnectionUnavailable(locations, location);
            if (num || IsObfuscatedNotNeeded(location)) {
                Location replacement = locations.FirstOrDefault(g => g.Code == location.Code && g.Type != LocationType.Obfuscated);

                if (replacement == null) {
                    throw new DomainException(DomainExceptionTypes.InvalidLocation);
                }

                return replacement;
            }

            return Option<Location>.None;
        }

        private Option<Location> GetObfuscatedReplacement(IEnumerable<Location> locations, Location location) {
            bool flag = IsObfuscatedNeeded(location);
            if (flag) {
                Location replacement = locations.FirstOrDefault(gf => gf.Type == LocationType.Obfuscated);
                if (replacement == null) {
                    throw new DomainException(DomainExceptionTypes.InvalidLocation);
                }

                return replacement;
            }

            return Option<Location>.None;
        }
    }
}
