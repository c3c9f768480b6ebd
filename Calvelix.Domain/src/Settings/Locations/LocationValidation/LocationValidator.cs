using System.Linq;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Settings.Locations.LocationValidation;

public class LocationValidator : ILocationValidator
{
    private readonly IRestrictedModeState _restrictedModeState;
    private readonly ILocationsManager _locationsManager;
    private readonly IDedicatedIpService _dedicatedIpService;

    public LocationValidator(IRestrictedModeState restrictedModeState, ILocationsManager locationsManager, IDedicatedIpService dedicatedIpService)
    {
        _restrictedModeState = restrictedModeState;
        _locationsManager = locationsManager;
        _dedicatedIpService = dedicatedIpService;
    }

    /// <summary>
    /// Raised synchronously from GetValidatedLocation whenever a WireGuard-keyed location is found,
    /// even when that location is the input itself, and carries the caller's preset type.
    /// </summary>
    public event EventHandler<NewValidatedLocationEventArgs> NeedToSaveNewLocation;

    public async Task<Option<Location>> GetValidatedLocation(Location location, PresetLocationType locationType)
    {
        if (location.IsOptimal)
        {
            return Option<Location>.Some(location);
        }

        var locationsList = await _locationsManager.GetInitialLocationsFromFiles();

        // An unavailable location falls through to None, and nothing is substituted for it.
        if (await IsLocationAvailable(location, locationsList))
        {
            if (location.TransitLocation.HasValue)
            {
                if (location.TransitLocation.Value.IsOptimal)
                {
                    return location;
                }
            }

            // A swap found here returns at once, without the WireGuard key search and without
            // raising the event.
            var match = FindMoreSuitableLocation(locationsList, location);
            if (match.HasValue)
            {
                return match.Value;
            }

            // Needs the user to have at least one dedicated IP location, because First throws on
            // an empty sequence.
            if (location.Type == LocationType.DedicatedIp && _dedicatedIpService.LocationSynchronized)
            {
                var dedicatedIpLocations = await _dedicatedIpService.GetUserDedicatedIpLocations();
                location = dedicatedIpLocations.First();
            }

            var locationWithWgPublicKey = GetLocationWithWireguardPublicKey(location, locationsList);

            // With no keyed match, the location is returned unchanged and no event is raised.
            if (!locationWithWgPublicKey.HasValue)
            {
                return location;
            }

            NeedToSaveNewLocation?.Invoke(this, new NewValidatedLocationEventArgs(locationWithWgPublicKey.Value, locationType));
            return locationWithWgPublicKey.Value;
        }

        return Option<Location>.None;
    }

    private async Task<bool> IsLocationAvailable(Location location, IReadOnlyCollection<Location> locationsList)
    {
        // Dedicated IP locations are matched by DedicatedIpId against the user's list, not against
        // the file list.
        if (location.Type == LocationType.DedicatedIp)
        {
            return LocationWithEqualDipIdExists(await _dedicatedIpService.GetUserDedicatedIpLocations(), location);
        }

        if (location.TransitLocation.HasValue)
        {
            // True when any file entry has the same Id as the location.
            var isTransitLocationEqualsDestination = locationsList.Any(l => l.Id == location.Id);

            return !_restrictedModeState.IsRestricted && isTransitLocationEqualsDestination;
        }

        // && binds tighter than ||. For example, if the Code is present but the location
        // IsCountryUnique and no entry has its ConnectionName, the result is false.
        return location.IsOptimal || LocationWithEqualCodeExists(locationsList, location) && !IsCountryUniqueButNoSuchDestination(locationsList, location);
    }

    private Option<Location> FindMoreSuitableLocation(List<Location> locationsList, Location location)
    {
        var optimizedLocation = OptimizeLocation(locationsList, location);
        if (optimizedLocation.HasValue)
        {
            return optimizedLocation.Value;
        }

        var obfuscatedLocation = FindObfuscatedLocationIfAllPortsBlocked(locationsList, location);

        return obfuscatedLocation.HasValue
            ? obfuscatedLocation.Value
            : Option<Location>.None;
    }

    /// <summary>
    /// A transit location is judged by its transit's WireguardPublicKey and matched by Id, and any
    /// other location by its own key, matched by ConnectionName. A location that already has a key
    /// comes back unchanged.
    /// </summary>
    private static Option<Location> GetLocationWithWireguardPublicKey(Location location, List<Location> locationsList)
    {
        if (location.TransitLocation.HasValue)
        {
            if (!string.IsNullOrEmpty(location.TransitLocation.Value.WireguardPublicKey))
            {
                return location;
            }

            var locationWithWireguardKey = locationsList.FirstOrDefault(x => x.Id == location.Id && !string.IsNullOrEmpty(x.TransitLocation.Value.WireguardPublicKey));

            return locationWithWireguardKey is not null ? locationWithWireguardKey : Option<Location>.None;
        }

        if (!string.IsNullOrEmpty(location.WireguardPublicKey))
        {
            return location;
        }

        var locationWithWgPubKey = locationsList.FirstOrDefault(x => x.ConnectionName == location.ConnectionName && !string.IsNullOrEmpty(x.WireguardPublicKey));

        return locationWithWgPubKey is not null ? locationWithWgPubKey : Option<Location>.None;
    }

    private static bool LocationWithEqualCodeExists(IEnumerable<Location> locationsList, Location location)
    {
        return locationsList.Any(x => x.Code == location.Code);
    }

    private static bool LocationWithEqualDipIdExists(IEnumerable<Location> locationsList, Location location)
    {
        return locationsList.Any(x => x.DedicatedIpId == location.DedicatedIpId);
    }

    /// <summary>
    /// True for a country-unique location whose ConnectionName no file entry has; such a location
    /// counts as unavailable.
    /// </summary>
    private static bool IsCountryUniqueButNoSuchDestination(IEnumerable<Location> locationsList, Location location)
    {
        return location.IsCountryUnique && locationsList.All(x => x.ConnectionName != location.ConnectionName);
    }

    /// <summary>
    /// Unlike the helper above, this needs IsCountryUnique to be false; OptimizeLocation uses it.
    /// </summary>
    private static bool IsCountryUniqueAndNoSuchDestination(IEnumerable<Location> locationsList, Location location)
    {
        return !location.IsCountryUnique && locationsList.All(x => x.ConnectionName != location.ConnectionName);
    }

    private bool IsObfuscatedLocationAndAllPortsNotBlocked(Location location)
    {
        return location.Type == LocationType.Obfuscated && !_restrictedModeState.AreAllDefaultVpnPortsBlocked;
    }

    private bool IsLocationNotObfuscatedAndAllPortsBlocked(Location location)
    {
        return location.Type != LocationType.Obfuscated && _restrictedModeState.AreAllDefaultVpnPortsBlocked;
    }

    private Option<Location> OptimizeLocation(IReadOnlyCollection<Location> locationsList, Location location)
    {
        return IsCountryUniqueAndNoSuchDestination(locationsList, location) || IsObfuscatedLocationAndAllPortsNotBlocked(location)
            ? locationsList.FirstOrDefault(x => x.Code == location.Code && x.Type != LocationType.Obfuscated) ??
              throw new DomainException(DomainExceptionTypes.InvalidLocation)
            : Option<Location>.None;
    }

    private Option<Location> FindObfuscatedLocationIfAllPortsBlocked(IEnumerable<Location> locationsList, Location location)
    {
        return IsLocationNotObfuscatedAndAllPortsBlocked(location) ? locationsList.FirstOrDefault(x => x.Type == LocationType.Obfuscated) ?? throw new DomainException(DomainExceptionTypes.InvalidLocation) : Option<Location>.None;
    }
}
