/*
 * Carries the data that the VPN state change workflow steps share: blocker settings, the DNS
 * resolver and listener endpoints, an IP allowlist and two adapter lists. Steps reach it through
 * the three interfaces it implements.
 */
using System.Net;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplyVpnStateChanges;

public class ApplyVpnStateChangesContext : ILeakProtectionReconfigurationSettings, IUpdateNetworkAdapterConfiguration,
    IDnsFilterSettings
{
    public required WebContentBlockerSettings Settings { get; init; }
    public required IpEndpoint DnsResolverIpAddress { get; init; }
    public required IPAddress[] Allowlist { get; init; }
    public required List<NetworkAdapterConfiguration> NetworkAdaptersToUpdate { get; init; }
    public required IpEndpoint ListenerEndpointIpv4 { get; init; }
    /// <summary>
    /// This is the only property with a setter, so the list can be replaced after the context is
    /// built.
    /// </summary>
    public required List<NetworkAdapterConfiguration> NetworkAdaptersToSynchronize { get; set; }
}
