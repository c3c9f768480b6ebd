using NLog;
using Calvelix.API.Models;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Models;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Infrastructure.Encryption.Decryptors;
using Calvelix.Utilities;
using System.Security.Cryptography;
using Location = Calvelix.Domain.Locations.Location;
using OptimalLocation = Calvelix.Domain.Locations.OptimalLocation;

namespace Calvelix.Infrastructure.Locations;

public class LocationBuilder : ILocationBuilder
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Read by the validity checks to learn whether the default domain or the default VPN ports are
    /// blocked.
    /// </summary>
    private readonly IRestrictedModeState _restrictedModeState;
    /// <summary>
    /// Supplies the current host name and the cached host names that serve as candidate IP
    /// decryption keys.
    /// </summary>
    private readonly IAvailableDomainProvider _availableDomainProvider;
    /// <summary>
    /// Source of the favorite and recent lists, which are read afresh on every build call.
    /// </summary>
    private readonly SettingsStorage _settingsStorage;

    public LocationBuilder(
        IAvailableDomainProvider availableDomainProvider,
        IRestrictedModeState restrictedModeState,
        SettingsStorage settingsStorage)
    {
        _availableDomainProvider = availableDomainProvider;
        _restrictedModeState = restrictedModeState;
        _settingsStorage = settingsStorage;
    }

    /// <summary>
    /// Fastest entries come first, then nearest ones, and invalid records are dropped from both.
    /// The query is deferred until ToList, so BuildOptimalLocation runs once per kept record. For
    /// example, two valid optimal records and one valid foreign one give three locations: Fastest,
    /// Fastest, Nearest.
    /// </summary>
    public List<Location> BuildOptimalLocations(OptimalLocationBundle optimalLocationBundle, IEnumerable<Calvelix.API.Models.Location> locations)
    {
        var optimalLocations = optimalLocationBundle.Optimal
            .Where(IsApiLocationValid)
            .Select(l => BuildOptimalLocation(OptimalLocationType.Fastest, l, locations));

        var foreignLocations = optimalLocationBundle.Foreign
            .Where(IsApiLocationValid);

        var locationList = optimalLocations
            .Concat(foreignLocations.Select(l => BuildOptimalLocation(OptimalLocationType.Nearest, l, locations)));

        return locationList
            .ToList();
    }

    public Location BuildOptimalLocation(OptimalLocationType type, Calvelix.API.Models.Location location, IEnumerable<Calvelix.API.Models.Location> locations)
    {
        // Materialized once because the list is walked twice below, for the id lookup and for the
        // country count.
        var locationList = locations.ToList();
        // The id comes from the full list entry with the same connection name; with no match the
        // location gets Guid.Empty.
        var optimalId = locationList.FirstOrDefault(l => l.ConnectionName == location.ConnectionName)?.Id;
        // Each optimal location gets its own key search, based on its own first connection IP.
        var decryptionKey = GetDecryptionKey(location, _availableDomainProvider.HostName, _availableDomainProvider.HostNameCache);

        // The country-unique flag counts valid direct (no transit) records sharing this code. Two
        // valid "DE" records make it false. A code found once, or not at all, makes it true.
        return new OptimalLocation(
            optimalId ?? Guid.Empty,
            location.Name,
            location.ConnectionName,
            GetRestrictedIps(location, decryptionKey),
            location.Code,
            location.Country,
            location.Region,
            location.Load,
            locationList.Where(IsApiLocationValid).Count(l => l.Code == location.Code && l.TransitLocation == null) <= 1,
            true,
            location.Tags,
            BuildLocationType(location.Type),
            type,
            location.WireguardPublicKey,
            "");
    }

    /// <summary>
    /// Favorites and recents are loaded once, before the loop, and shared by every entry.
    /// </summary>
    public async Task<List<Location>> BuildMultiHopLocations(List<MultiHopLocationData> multiHopData, List<Location> genericLocations)
    {
        var favoriteList = await _settingsStorage.GetFavoriteLocations();
        var recent = await _settingsStorage.GetRecentLocations();
        var locations = new List<Location>();

        foreach (var data in multiHopData)
        {
            // We only want to use entry static location if it's currently available.
            // Otherwise we want to use entry location type.
            Location? entryLocation = data.EntryLocationType == OptimalLocationType.None
                ? genericLocations.FirstOrDefault(l => l.Id == data.EntryLocationId)
                : new OptimalLocation(data.EntryLocationType);

            // The exit must exist in genericLocations, which the caller must already have built.
            var exitLocation = genericLocations.FirstOrDefault(l => l.Id == data.ExitLocationId);

            // A missing entry or exit is logged and skipped, so the result can be shorter than
            // multiHopData.
            if (entryLocation is null || exitLocation is null)
            {
                _logger.Error(
                    $"Failed to initialize Multi-hop location because entry or exit location is currently unavailable. Entry location id: {data.EntryLocationId}, exit location id: {data.ExitLocationId}.");
                continue;
            }

            // Recency is judged by the entry's connection name, while favorite status is judged by
            // the multi-hop id itself.
            var multiHopLocation = BuildMultiHopLocation(
                entryLocation,
                exitLocation,
                data.Id,
                recent.Any(r => r.ConnectionName == entryLocation.ConnectionName),
                favoriteList.Any(x => x.LocationGuid.Equals(data.Id)));

            locations.Add(multiHopLocation);
        }

        return locations;
    }


    /// <summary>
    ///     Initializes multi-hop location from entry and exit locations.
    /// </summary>
    /// <param name="entryLocation">Entry location (location that will establish first VPN connection)</param>
    /// <param name="exitLocation">Exit location (location that will establish second VPN connection)</param>
    /// <param name="id">Multi-hop connection id, if not provided, then random Guid is generated</param>
    /// <param name="isRecent">Optional multi-hop setting</param>
    /// <param name="isFavorite">Optional multi-hop setting</param>
    public Location BuildMultiHopLocation(Location entryLocation, Location exitLocation, Guid? id = default, bool isRecent = false, bool isFavorite = false)
    {
        // Copies the entry's fields into a MultiHopLocation so the pair can be wrapped as one
        // DoubleLocation.
        var multiHopLocation = new MultiHopLocation(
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

        // With no id, a fresh Guid is made on every call, so callers needing a stable id across
        // rebuilds must pass one.
        return new DoubleLocation(
            id ?? Guid.NewGuid(),
            multiHopLocation,
            exitLocation,
            isRecent,
            isFavorite);
    }

    /// <summary>
    ///     Initializes multi-hop location from entry and exit locations.
    /// </summary>
    /// <param name="entryLocation">Entry location (location that will establish first VPN connection)</param>
    /// <param name="exitLocation">Exit location (location that will establish second VPN connection)</param>
    public Location BuildMultiHopLocation(MultiHopLocation entryLocation, Location exitLocation)
    {
        // Overload for an already built entry: it always gets a new id and is neither recent nor
        // favorite.
        return new DoubleLocation(
            Guid.NewGuid(),
            entryLocation,
            exitLocation,
            false,
            false);
    }

    /// <summary>
    ///     Builds general locations from merging same general locations with different cities
    /// </summary>
    /// <param name="locations">Generic api locations (cities from one country)</param>
    /// <param name="isStatic">If build is called for static locations cities will not be merged</param>
    public async Task<List<Location>> BuildGeneralLocations(IEnumerable<Calvelix.API.Models.Location> locations, bool isStatic = false)
    {
        // Loaded before the branch so the static path can reuse it; Build reads its own copy.
        var favoriteList = await _settingsStorage.GetFavoriteLocations();

        if (isStatic)
        {
            return await BuildStaticGeneralLocations(locations, favoriteList);
        }

        // Cities are grouped by country, and each group yields one country entry.
        var cities = await Build(locations);
        var cityList = cities
            .GroupBy(x => x.Country);

        var generalLocations = new List<Location>();

        foreach (var group in cityList)
        {
            // A single-city country keeps its city's name.
            var name = group.FirstOrDefault()?.Name;
            var locationCities = new List<Location>();

            // Each city becomes its own entry, added both to the country's city list and to the
            // flat result. A country with three cities therefore adds four entries: three cities,
            // then the country itself.
            if (group.Count() > 1)
            {
                // A multi-city country entry is named "Optimal" rather than after a city.
                name = "Optimal";
                foreach (var city in group.ToList())
                {
                    var c = new GeneralLocation(city, city.Name, new List<Location>(), false, true, city.IsFavorite);
                    locationCities.Add(c);
                    generalLocations.Add(c);
                }
            }

            // Matches favorites stored with metadata (city id, false). Build marks a city favorite
            // with the flag true, so these are separate favorite kinds.
            var favoriteCity = group
                .IntersectBy(favoriteList, city => new FavoriteLocationMetadata(city.Id, false))
                .FirstOrDefault();

            // A favorite city, if any, stands for the country. Otherwise the first city in the
            // group stands for it.
            var representativeLocation = favoriteCity ?? group.FirstOrDefault();
            var isFavorite = favoriteCity is not null;

            generalLocations.Add(new GeneralLocation(representativeLocation, name, locationCities, false, false, isFavorite));
        }

        return generalLocations;
    }
    
    /// <summary>
    /// With isStatic false this feeds BuildGeneralLocations; with true it feeds
    /// BuildStaticGeneralLocations.
    /// </summary>
    public async Task<List<Location>> Build(IEnumerable<Calvelix.API.Models.Location> locations, bool isStatic = false)
    {
        var favoriteList = await _settingsStorage.GetFavoriteLocations();
        var recent = await _settingsStorage.GetRecentLocations();

        var apiLocations = locations
            .Where(IsApiLocationValid).ToList();

        // Codes held by more than one valid record. With two "US" and one "CH" this yields ["US"],
        // so the US entries are marked not unique and CH unique.
        var duplicates = apiLocations.GroupBy(l => l.Code)
            .Where(i => i.Count() > 1)
            .Select(m => m.Key)
            .ToList();

        // One key serves the whole batch, found from the first record with any connection IP. It
        // is empty when no such record exists or when no candidate decrypts.
        var decryptionKey = GetDecryptionKey(apiLocations.FirstOrDefault(x => x.ConnectionIps.Any()), _availableDomainProvider.HostName, _availableDomainProvider.HostNameCache);

        return apiLocations
            .Select(x => new Location(
                x.Id,
                x.Name,
                x.ConnectionName,
                GetRestrictedIps(x, decryptionKey),
                x.Code,
                x.Country,
                x.Region,
                x.Load,
                !duplicates.Contains(x.Code),
                x.Tags,
                BuildLocationType(x.Type),
                isStatic,
                x.WireguardPublicKey,
                Guid.Empty,
                recent.Any(y => y.ConnectionName == x.ConnectionName),
                favoriteList.Any(y => y.Equals(new FavoriteLocationMetadata(x.Id, true))),
                "",
                0L))
            .ToList();
    }

    /// <summary>
    /// The candidate set is the host name plus every cached host name, with duplicates removed by
    /// the set. A null cache leaves only the host name.
    /// </summary>
    private static HashSet<string> GetPossibleDecryptionKeys(string hostName, HashSet<string> hostNameCache)
    {
        HashSet<string> possibleDecryptionKeys = new HashSet<string> { hostName };

        if (hostNameCache is null)
        {
            return possibleDecryptionKeys;
        }

        foreach (string domainHostName in hostNameCache)
        {
            possibleDecryptionKeys.Add(domainHostName);
        }

        return possibleDecryptionKeys;
    }

    /// <summary>
    /// Returns the first candidate that decrypts without a CryptographicException, or an empty
    /// string.
    /// </summary>
    private static string GetDecryptionKey(Calvelix.API.Models.Location locationForDecryption, string hostName, HashSet<string> hostNameCache)
    {
        if (locationForDecryption is null || !locationForDecryption.ConnectionIps.Any())
        {
            return string.Empty;
        }

        // Because some domain names can be found in API response and some in hostName cache in local files.
        // Let's put them together to start IP decryption with the key.
        var possibleDecryptionKeys = GetPossibleDecryptionKeys(hostName, hostNameCache);
        // Only the entry value of the first connection IP is used to test each candidate.
        var encryptedValue = locationForDecryption.ConnectionIps.First().Entry?.Value;

        foreach (string possibleDecryptionKey in possibleDecryptionKeys)
        {
            // A CryptographicException marks the candidate as wrong, and the next one is tried.
            // Candidates come in set enumeration order, so when several work the chosen one
            // depends on that order. Other exception types leave this method.
            try
            {
                // Prevents wrong decryption key being returned
                Aes256Cbc.Decrypt(encryptedValue, possibleDecryptionKey, true);
                return possibleDecryptionKey;
            }
            catch (CryptographicException)
            {
                _logger.Info("Wrong decryption key");
            }
        }

        // An empty key makes GetRestrictedIps keep the raw entry values that already look like IP
        // addresses.
        return string.Empty;
    }

    /// <summary>
    /// Static locations are not merged: each city becomes its own entry with an empty city list.
    /// </summary>
    private async Task<List<Location>> BuildStaticGeneralLocations(IEnumerable<API.Models.Location> locations, IReadOnlyCollection<FavoriteLocationMetadata> favoriteLocations)
    {
        var cities = await Build(locations, true);
        var generalLocations = new List<Location>();

        foreach (var staticApiLocation in cities)
        {
            // Favorite status here matches on the id alone, whatever the metadata flag.
            var isFavorite = favoriteLocations.Any(x => x.LocationGuid == staticApiLocation.Id);
            generalLocations.Add(new GeneralLocation(staticApiLocation, staticApiLocation.Name, new List<Location>(), false, false, isFavorite));
        }

        return generalLocations;
    }

    /// <summary>
    /// Decrypts restricted IPs with specified decryption key
    /// </summary>
    /// <param name="location">Response from API for each server location</param>
    /// <param name="decryptionKey">Key used for IP decryption</param>
    private static List<string> GetRestrictedIps(Calvelix.API.Models.Location location, string decryptionKey) => string.IsNullOrEmpty(decryptionKey)
        ? location.ConnectionIps.Select(x => x?.Entry?.Value).Where(x => x.IsIpAddress()).ToList()
        : location.ConnectionIps.Select(x => Aes256Cbc.Decrypt(x?.Entry?.Value, decryptionKey, false)).Where(x => x.IsIpAddress()).ToList();

    /// <summary>
    /// Any unknown or null type string maps to Generic.
    /// </summary>
    private static LocationType BuildLocationType(string type)
    {
        return type switch
        {
            "double" => LocationType.MultiHop,
            "static" => LocationType.Static,
            "obfuscated" => LocationType.Obfuscated,
            _ => LocationType.Generic,
        };
    }

    /// <summary>
    /// Same three checks as IsApiLocationValid, applied to a domain location.
    /// </summary>
    private static bool IsDomainLocationNotEmpty(Location location)
    {
        return !string.IsNullOrEmpty(location.ConnectionName) && !string.IsNullOrEmpty(location.Code) && !string.IsNullOrEmpty(location.Name);
    }

    /// <summary>
    /// A recent location stays only while it still exists in one of the current lists.
    /// </summary>
    private static bool IsValidRecentLocation(Location location, ICollection<Location> generalLocations, ICollection<Location> doubleLocations, ICollection<Location> staticLocations, ICollection<Location> obfuscatedLocations, ICollection<Location> dedicatedIpLocations)
    {
        var isLocationValid = doubleLocations.Any(l => l.Id.Equals(location.Id)) ||
                              generalLocations.Any(x => x.Id == location.Id && x.Type.Equals(location.Type)) ||
                              generalLocations.Any(x => ((GeneralLocation)x).Cities.Contains(location)) ||
                              staticLocations.Any(x => x.Id == location.Id && x.Type.Equals(location.Type)) ||
                              obfuscatedLocations.Contains(location) ||
                              dedicatedIpLocations.Contains(location);

        // Optimal locations response is limited, so the list does not contain all locations
        // We do not want to hide the optimal locations from recent locations list
        if (!isLocationValid && location.IsOptimal)
        {
            // Optimal recents fall back to an id-only match across all lists, ignoring type and
            // equality.
            isLocationValid = doubleLocations.Any(l => l.Id.Equals(location.Id)) ||
                              generalLocations.Any(l => l.Id.Equals(location.Id)) ||
                              staticLocations.Any(l => l.Id.Equals(location.Id)) ||
                              obfuscatedLocations.Any(l => l.Id.Equals(location.Id)) ||
                              dedicatedIpLocations.Any(l => l.Id.Equals(location.Id));
        }

        return isLocationValid;
    }

    /// <summary>
    /// Checks if api location has a connection name, code and name
    /// </summary>
    public bool IsApiLocationValid(Calvelix.API.Models.Location location)
        => !string.IsNullOrEmpty(location.ConnectionName) && !string.IsNullOrEmpty(location.Code) && !string.IsNullOrEmpty(location.Name);

    /// <summary>
    /// Takes a fresh restricted mode snapshot, then delegates to the overload.
    /// </summary>
    public bool IsDomainLocationValid(Location location)
    {
        var restrictedState = _restrictedModeState.GetState();
        return IsDomainLocationValid(location, restrictedState);
    }

    public bool IsDomainLocationValid(Location location, RestrictedModeStateModel restrictedState)
    {
        var isLocationValid = IsDomainLocationNotEmpty(location);

        // With the default domain blocked, only locations with a decrypted IP and no transit
        // location pass.
        if (restrictedState.IsDefaultDomainBlocked)
        {
            isLocationValid = isLocationValid && IsLocationWithDecryptedConnectionIp(location);
        }

        if (restrictedState.AreAllDefaultVpnPortsBlocked && !restrictedState.Is443PortBlocked)
        {
            isLocationValid = isLocationValid && IsObfuscatedLocation(location);
        }

        return isLocationValid;
    }

    public bool IsRecentLocationValid(Location location, List<Location> generalLocations, List<Location> doubleLocations, List<Location> staticLocations, List<Location> obfuscatedLocations, List<Location> dedicatedIpLocations)
    {
        // A transit location passes if it has a public key or is optimal; with no transit location
        // this check passes.
        var isLocationValid = IsDomainLocationNotEmpty(location)
            && !string.IsNullOrEmpty(location.WireguardPublicKey)
            // We check if transit location has a public key if transit location is set
            && (!location.TransitLocation.HasValue || (!string.IsNullOrEmpty(location.TransitLocation.Value.WireguardPublicKey) || location.TransitLocation.Value.IsOptimal))
            && IsValidRecentLocation(location, generalLocations, doubleLocations, staticLocations, obfuscatedLocations, dedicatedIpLocations);

        // A blocked default domain takes precedence and skips the port rule. The port rule here
        // ignores port 443.
        if (_restrictedModeState.IsDefaultDomainBlocked)
        {
            return isLocationValid && IsLocationWithDecryptedConnectionIp(location);
        }

        if (_restrictedModeState.AreAllDefaultVpnPortsBlocked)
        {
            return isLocationValid && IsObfuscatedLocation(location);
        }

        return isLocationValid && !IsObfuscatedLocation(location);
    }

    /// <summary>
    /// Needs at least one non-blank IP and no transit location, so multi-hop locations never pass.
    /// </summary>
    private static bool IsLocationWithDecryptedConnectionIp(Location location)
    {
        return location.ConnectionIps.Any(ci => !string.IsNullOrWhiteSpace(ci)) && !location.TransitLocation.HasValue;
    }

    private static bool IsObfuscatedLocation(Location location)
    {
        return location.Type == LocationType.Obfuscated;
    }
}
