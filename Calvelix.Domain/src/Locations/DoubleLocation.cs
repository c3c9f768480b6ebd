/*
 * Models a multi-hop location that joins the exit server's details with a transit (entry)
 * MultiHopLocation. It has four constructors: from raw fields, from another Location with a new
 * resolved IP, from separate entry and exit locations, or by copying an existing one with an
 * optimal entry swapped in. Equality and hashing use only Id, so two instances with different
 * transit hops compare equal.
 */
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Locations;

public class DoubleLocation : Location
{
    /// <summary>
    /// Here isCountryUnique comes before region, but the base call takes region, load,
    /// isCountryUnique in that order. Tags are always empty and isStatic is false.
    /// </summary>
    public DoubleLocation(
        Guid id,
        string name,
        string connectionName,
        List<string> connectionIps,
        string code,
        string country,
        bool isCountryUnique,
        string region,
        int load,

        MultiHopLocation transitLocation,
        string wireguardPublicKey,
        Guid exitLocationId,
        bool isRecent = false,
        bool isFavorite = false,
        string resolvedIp = ""
    ) : base(
        id,
        name,
        connectionName,
        connectionIps,
        code,
        country,
        region,
        load,
        isCountryUnique,
        [],
        LocationType.MultiHop,
        isStatic: false,
        wireguardPublicKey: wireguardPublicKey,
        exitLocationId: exitLocationId,
        isRecent: isRecent,
        isFavorite: isFavorite,
        resolvedIp: resolvedIp
    )
    {
        // The transit hop is required here, because TransitLocation exposes it as an Option and
        // other code reads its value.
        Guard.NotNull(transitLocation, nameof(transitLocation));

        TransitLocation = transitLocation;
    }

    /// <summary>
    /// Copies a Location that already has a transit hop, replacing only the resolved IP. It goes
    /// through the raw-field constructor, so tags are reset to empty and latency is not passed on.
    /// </summary>
    public DoubleLocation(
        Location location,
        string resolvedIp) : this(
        location.Id,
        location.Name,
        location.ConnectionName,
        location.ConnectionIps,
        location.Code,
        location.Country,
        location.IsCountryUnique,
        location.Region,
        location.Load,
        
        location.TransitLocation.Value,
        location.WireguardPublicKey,
        location.ExitLocationId,
        location.IsRecent,
        location.IsFavorite,
        resolvedIp)
    {
    }

    /// <summary>
    /// The exit location supplies the name, IPs, key and resolved IP, and its Id becomes
    /// ExitLocationId, while the caller's id becomes the new Id. For example, entry A and exit B
    /// give Name = B.Name, ExitLocationId = B.Id and TransitLocation = A.
    /// </summary>
    public DoubleLocation(
        Guid id,
        MultiHopLocation entryLocation,
        Location exitLocation,
        bool isRecent,
        bool isFavorite) : this(
        id,
        exitLocation.Name,
        exitLocation.ConnectionName,
        exitLocation.ConnectionIps,
        exitLocation.Code,
        exitLocation.Country,
        exitLocation.IsCountryUnique,
        exitLocation.Region,
        exitLocation.Load,
        entryLocation,
        exitLocation.WireguardPublicKey,
        exitLocation.Id,
        isRecent,
        isFavorite,
        exitLocation.ResolvedIp)
    {
    }

    /// <summary>
    /// Calls base directly, so tags, static flag and latency are kept from the existing instance.
    /// Only the transit hop is rebuilt, from the OptimalLocation. ToList gives the new hop its own
    /// IP list.
    /// </summary>
    public DoubleLocation(
        DoubleLocation doubleLocation,
        OptimalLocation optimalEntryLocation) : base(
        doubleLocation.Id,
        doubleLocation.Name,
        doubleLocation.ConnectionName,
        doubleLocation.ConnectionIps,
        doubleLocation.Code,
        doubleLocation.Country,
        doubleLocation.Region,
        doubleLocation.Load,
        doubleLocation.IsCountryUnique,
        doubleLocation.Tags,
        doubleLocation.Type,
        doubleLocation.IsStatic,
        doubleLocation.WireguardPublicKey,
        doubleLocation.ExitLocationId,
        doubleLocation.IsRecent,
        doubleLocation.IsFavorite,
        doubleLocation.ResolvedIp,
        doubleLocation.Latency
    )
    {
        this.TransitLocation = new MultiHopLocation(
            optimalEntryLocation.Id,
            optimalEntryLocation.Name,
            optimalEntryLocation.Code,
            optimalEntryLocation.Country,
            optimalEntryLocation.ConnectionName,
            optimalEntryLocation.IsCountryUnique,
            optimalEntryLocation.ConnectionIps.ToList(),
            optimalEntryLocation.IsOptimal,
            optimalEntryLocation.OptimalType,
            optimalEntryLocation.OptimalCode,
            optimalEntryLocation.WireguardPublicKey
        );
    }

    /// <summary>
    /// Set only by constructors and never changed afterwards.
    /// </summary>
    public override Option<MultiHopLocation> TransitLocation { get; }

    /// <summary>
    /// Always MultiHop, even when a different Type was passed to base.
    /// </summary>
    public override LocationType Type => LocationType.MultiHop;

    public override int GetHashCode() => Id.GetHashCode();

    public override bool Equals(object? obj)
    {
        if (obj is not DoubleLocation doubleLocation)
        {
            return false;
        }

        return Id.Equals(doubleLocation.Id);
    }
}
