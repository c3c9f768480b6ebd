using System;
using System.Collections.Generic;

namespace Calvelix.ServiceContracts.VPN.Models;

/// <summary>
///     Represents a location for VPN connection.
/// </summary>
public record Location
{
    /// <summary>
    ///     Unique identifier of the location according to the Calvelix API.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    ///     Name of the location.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     Connection name of the location.
    /// </summary>
    public string ConnectionName { get; set; }

    /// <summary>
    ///     A list of IP addresses used to connect to the location.
    /// </summary>
    public List<string> ConnectionIps { get; set; } = [];

    /// <summary>
    ///     A list of connection tags for the location.
    /// </summary>
    public List<string> Tags { get; set; } = [];

    /// <summary>
    ///     Two-character alphanumeric code of the country of the location.
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    ///     Country name of the location.
    /// </summary>
    public string Country { get; set; }

    /// <summary>
    ///     Region name of the location.
    /// </summary>
    public string Region { get; set; }

    /// <summary>
    ///     Server load in percentages of the location.
    /// </summary>
    public int Load { get; set; }

    /// <summary>
    ///     Whether the location represents the only one available server in the country.
    /// </summary>
    public bool IsCountryUnique { get; set; }

    /// <summary>
    ///     Ip address of the location.
    /// </summary>
    public string IpAddress { get; set; }

    /// <summary>
    ///     Entry location for multihop connection.
    /// </summary>
    public MultiHopLocation TransitLocation { get; set; }

    /// <summary>
    ///     Whether the location is an optimal one.
    /// </summary>
    public bool IsOptimal { get; set; }

    /// <summary>
    ///     Optimal location type.
    /// </summary>
    public OptimalLocationType OptimalType { get; set; }

    /// <summary>
    ///     Type of the location (technical, physical).
    /// </summary>
    public LocationType Type { get; set; }

    /// <summary>
    ///     Whether the location has static IP address.
    /// </summary>
    public bool IsStatic { get; set; }

    /// <summary>
    ///     WireGuard server's public key for connections.
    /// </summary>
    public string WireguardPublicKey { get; set; }

    /// <summary>
    ///     Unique identifier of the location according to the orchestration API.
    /// </summary>
    public Guid ExitLocationId { get; set; }

    /// <summary>
    ///     Id of the dedicated ip.
    /// </summary>
    public int? DedicatedIpId { get; set; }

    /// <summary>
    ///     Whether the location is favorite.
    /// </summary>
    public bool IsFavorite { get; set; }
}
