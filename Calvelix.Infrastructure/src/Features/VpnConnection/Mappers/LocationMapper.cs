using Contract = Calvelix.ServiceContracts.VPN.Models;
using DomainLocations = Calvelix.Domain.Locations;

namespace Calvelix.Infrastructure.Features.VpnConnection.Mappers;

/// <summary>
/// Maps locations between the client's domain and the VPN service contract.
/// </summary>
public static class LocationMapper
{
    /// <summary>
    /// The service connects to serverEndpoint, which is sent as the location's IP address.
    /// </summary>
    public static Contract.Location ToContract(DomainLocations.Location location, string serverEndpoint) => new()
    {
        Id = location.Id,
        Name = location.Name,
        ConnectionName = location.ConnectionName,
        ConnectionIps = location.ConnectionIps ?? [],
        Tags = location.Tags ?? [],
        Code = location.Code,
        Country = location.Country,
        Region = location.Region,
        Load = location.Load,
        IsCountryUnique = location.IsCountryUnique,
        IpAddress = serverEndpoint,
        TransitLocation = location.TransitLocation.HasValue ? ToContract(location.TransitLocation.Value) : null,
        IsOptimal = location.IsOptimal,
        OptimalType = location.OptimalType.ToContract(),
        Type = location.Type.ToContract(),
        IsStatic = location.IsStatic,
        WireguardPublicKey = location.WireguardPublicKey,
        ExitLocationId = location.ExitLocationId,
        DedicatedIpId = location.DedicatedIpId,
        IsFavorite = location.IsFavorite,
    };

    /// <summary>
    /// A contract type without a same-named domain member becomes the domain enum's zero value.
    /// </summary>
    public static DomainLocations.LocationType ToDomain(this Contract.LocationType type) =>
        EnumMapper.MapByName(type, default(DomainLocations.LocationType));

    /// <summary>
    /// An unmatched contract optimal type becomes None.
    /// </summary>
    public static DomainLocations.OptimalLocationType ToDomain(this Contract.OptimalLocationType type) =>
        EnumMapper.MapByName(type, DomainLocations.OptimalLocationType.None);

    /// <summary>
    /// Falls back to the contract enum's zero value, as does the optimal-type mapping below.
    /// </summary>
    public static Contract.LocationType ToContract(this DomainLocations.LocationType type) =>
        EnumMapper.MapByName(type, default(Contract.LocationType));

    public static Contract.OptimalLocationType ToContract(this DomainLocations.OptimalLocationType type) =>
        EnumMapper.MapByName(type, default(Contract.OptimalLocationType));

    /// <summary>
    /// Unlike the top-level mapping, ConnectionIps is copied as is, so null stays null, and
    /// OptimalType goes over as its number, not by name.
    /// </summary>
    private static Contract.MultiHopLocation ToContract(DomainLocations.MultiHopLocation location) => new()
    {
        Id = location.Id,
        Name = location.Name,
        Code = location.Code,
        Country = location.Country,
        ConnectionName = location.ConnectionName,
        IsCountryUnique = location.IsCountryUnique,
        IsOptimal = location.IsOptimal,
        OptimalType = (int)location.OptimalType,
        OptimalCode = location.OptimalCode,
        WireguardPublicKey = location.WireguardPublicKey,
        ConnectionIps = location.ConnectionIps,
    };
}
