#region

using System;
using System.Net;
using JetBrains.Annotations;

#endregion

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

/// <summary>
///     Represents the data required for a network adapter's DNS IP addresses.
/// </summary>
[PublicAPI]
public record NetworkAdapterDnsIpAddressesData
{
    /// <summary>
    ///     Gets the ID of the network adapter.
    /// </summary>
    public required Guid NetworkAdapterId { get; init; }

    /// <summary>
    ///     Gets the index of the network adapter.
    /// </summary>
    public required uint NetworkAdapterIndex { get; init; }

    /// <summary>
    ///     Gets the preferred DNS IP address for IPv4.
    /// </summary>
    public required IPAddress PreferredDnsIpAddressIpv4 { get; init; }

    /// <summary>
    ///     Gets the alternative DNS IP address for IPv4.
    /// </summary>
    public required IPAddress AlternativeDnsIpAddressIpv4 { get; init; }

    /// <summary>
    ///     Gets or sets the preferred DNS IP address for IPv6.
    /// </summary>
    public IPAddress? PreferredDnsIpAddressIpv6 { get; set; }

    /// <summary>
    ///     Gets or sets the alternative DNS IP address for IPv6.
    /// </summary>
    public IPAddress? AlternativeDnsIpAddressIpv6 { get; set; }
}
