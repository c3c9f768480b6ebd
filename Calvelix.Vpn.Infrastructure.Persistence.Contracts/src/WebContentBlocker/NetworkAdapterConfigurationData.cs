/*
 * Immutable record of one network adapter's DNS setup: its id, name, numeric type, preferred and
 * alternative IPv4 DNS servers, the DNS addresses received from DHCP, and name servers per
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public record NetworkAdapterConfigurationData
{
    public required Guid NetworkAdapterId { get; init; }
   
    public required string NetworkAdapterName { get; init; }

    public required int NetworkAdapterType { get; init; }

    public required IPAddress PreferredDnsIpAddressIpv4 { get; init; }

    public required IPAddress AlternativeDnsIpAddressIpv4 { get; init; }

    public required IPAddress[] DnsAddressesFromDhcp { get; init; }

    /// <summary>
    /// Each entry pairs a profile id with that profile's name servers.
    /// </summary>
    public required List<NetworkAdapterProfileConfiguration> ProfilesConfigurations { get; init; } = [];
}
