/*
 * Defines the argument objects handed to the web content blocker workflows, one type per workflow.
 * Each type carries only the adapter lists, listener endpoint, settings or code that workflow
 * needs. Each also implements several interfaces, so a single instance can be passed to any
 * consumer typed against one of them. Required members must be set in the object initializer, or
 * the code does not compile.
 */
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.WebContentBlocker.Models;
using System.Net;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common
{
    /// <summary>
    /// This is a class rather than a record, so two instances with the same list compare unequal,
    /// unlike the record contexts below.
    /// </summary>
    public class CleanUpContext : ICleanUpSettings, IRestoreNetworkAdapterConfiguration
    {
        public required List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; init; }
    }

    /// <summary>
    /// This has the same shape as CleanUpContext but implements only the shutdown restore
    /// interface.
    /// </summary>
    public class CleanUpOnShutdownContext : IRestoreNetworkAdapterOnShutdownConfiguration
    {
        public required List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; init; }
    }

    public record ReconfigureForConnectedVpnContext : ILeakProtectionReconfigurationSettings, IUpdateNetworkAdapterConfiguration, IUpdateDnsResolverSettings
    {
        public required IPAddress[] Allowlist { get; init; }
        public required List<NetworkAdapterConfiguration> NetworkAdaptersToUpdate { get; init; }
        public required IpEndpoint ListenerEndpointIpv4 { get; init; }
    }

    public record ReconfigureForDisconnectedVpnContext : IRestoreNetworkAdapterConfiguration, IIPv6Settings, IUpdateDnsResolverSettings, IUpdateNetworkAdapterConfiguration, IUpdateNetworkAdapterProfilesStep
    {
        /// <summary>
        /// These lists use set rather than init, so unlike the connected-VPN context they can be
        /// reassigned after the object is built.
        /// </summary>
        public required List<NetworkAdapterConfiguration> NetworkAdaptersToRestore { get; set; }
        public required List<NetworkAdapterConfiguration> NetworkAdaptersToUpdate { get; set; }
        public required NetworkAdapterConfiguration NetworkAdapterToUpdateProfiles { get; init; }
        public required IpEndpoint ListenerEndpointIpv4 { get; init; }
    }

    public record ReconfigureForNetworkChangesContext : IUpdateNetworkAdapterConfiguration, IUpdateDnsResolverSettings, IUpdateNetworkAdapterProfilesStep, IRestoreNetworkAdapterConfiguration
    {
        public required IpEndpoint ListenerEndpointIpv4 { get; init; }
        public required NetworkAdapterConfiguration NetworkAdapterToUpdateProfiles { get; init; }
        /// <summary>
        /// These lists are not required and start empty, so a caller may omit them. Being nullable,
        /// they can still be set to null explicitly.
        /// </summary>
        public List<NetworkAdapterConfiguration>? NetworkAdaptersToRestore { get; set; } = new List<NetworkAdapterConfiguration>();
        public List<NetworkAdapterConfiguration>? NetworkAdaptersToUpdate { get; set; } = new List<NetworkAdapterConfiguration>();
    }

    /// <summary>
    /// These two records hold the same members. Record equality compares Settings and Code member
    /// by member.
    /// </summary>
    public record ReconfigureSettingsContext : ISettings, ISyncSettings
    {
        public required WebContentBlockerSettings Settings { get; init; }
        public required string Code { get; init; }
    }

    public record SyncReconfiguredSettingsContext : ISyncSettings
    {
        public required WebContentBlockerSettings Settings { get; init; }
        public required string Code { get; init; }
    }
}
