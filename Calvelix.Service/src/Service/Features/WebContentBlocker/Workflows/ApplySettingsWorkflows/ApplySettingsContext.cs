/*
 * Gathers everything needed to apply web content blocker settings into one record, which
 * implements several step interfaces so code written against any one of them can take the same
 * object. Every property is required, so an initializer must set each.
 */
using System.Net;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;

public record ApplySettingsContext :
    IUpdateNetworkAdapterConfiguration,
    IDnsFilterSettings,
    ISettings,
    ISyncSettings,
    ILeakProtectionReconfigurationSettings,
    IIPv6Settings,
    ICheckDnsResolutionSettings
{
    public required WebContentBlockerSettings Settings { get; init; }
    public required IPAddress[] Allowlist { get; init; }
    public required string Code { get; init; }
    public required List<NetworkAdapterConfiguration> NetworkAdaptersToUpdate { get; init; }
    public required IpEndpoint ListenerEndpointIpv4 { get; init; }
    /// <summary>
    /// The only settable property, so this list can be replaced after construction; the others
    /// change only through a with-expression copy.
    /// </summary>
    public required List<NetworkAdapterConfiguration> NetworkAdaptersToSynchronize { get; set; }
}
