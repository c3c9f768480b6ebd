using System;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Models;

/// <summary>
/// Represents the details of a VPN connection.
/// </summary>
public record VpnConnectionDetails
{
    /// <summary>
    /// The unique identifier of the VPN connection.
    /// </summary>
    public required Guid ConnectionId { get; init; }

    /// <summary>
    /// The VPN protocol used for the connection.
    /// </summary>
    public required VpnProtocol Protocol { get; init; }

    /// <summary>
    /// The location (server) to which the connection is made.
    /// </summary>
    public required Calvelix.ServiceContracts.VPN.Models.Location Location { get; init; }

    /// <summary>
    /// The duration of the connection.
    /// </summary>
    public required TimeSpan ConnectionDuration { get; init; }
}
