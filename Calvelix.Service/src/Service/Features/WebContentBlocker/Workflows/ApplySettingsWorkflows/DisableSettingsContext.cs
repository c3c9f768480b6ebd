/*
 * Carries the same shared values as the apply context, but lists adapters to restore instead of
 * update and omits the DNS resolution check interface.
 */
using System.Net;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;

public record DisableSettingsContext :
    IRestoreNetworkAdapterConfiguration,
    IDnsFilterSettings,
    ISettings,
    ISyncSettings,
    ILeakProtectionReconfigurationSettings,
    IIPv6Settings
{
    public required WebContentBlockerSettings Settings { get; init; }
    public required IpEndpoint ListenerEndpointIpv4 { get; init; }
    public required IPAddress[] Allowlist { get; init; }
    public required List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; init; }
    /// <summary>
    /// Settable unlike its siblings, so the list can be swapped after the context exists; every
    /// property still must be set when it is created.
    /// </summary>
    public required List<NetworkAdapterConfiguration> NetworkAdaptersToSynchronize { get; set; }
    public required string Code { get; init; }
}
