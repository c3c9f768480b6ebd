using System;
using System.Collections.Generic;
using System.Net;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Enums;

namespace Calvelix.Infrastructure.Networking.NetworkAdapters.Models;

/// <summary>
/// The DNS settings of one network adapter: its adapter-level servers and those of each of its
/// profiles, as saved before they are changed and restored later.
/// </summary>
public record NetworkAdapterConfiguration
{
    public required Guid NetworkAdapterId { get; init; }

    public required string NetworkAdapterName { get; init; }

    public required NetworkAdapterTypes NetworkAdapterType { get; init; }

    public required IPAddress? PreferredDnsIpAddressIpv4 { get; init; }

    public required IPAddress? AlternativeDnsIpAddressIpv4 { get; init; }

    public required IPAddress[]? DnsAddressesFromDhcp { get; init; }

    public required List<NetworkAdapterProfileConfiguration> ProfilesConfigurations { get; init; } = [];
}
