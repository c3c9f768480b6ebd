using System.Diagnostics.CodeAnalysis;
using Calvelix.SplitTunnel.Models;

namespace Calvelix.Service.Firewall.Features.SharkDivert;

/// <summary>
///     Encapsulates arguments for enabling virtual private network adapter rebinding.
/// </summary>
internal sealed record EnableVpnAdapterRebindArguments
{
    /// <summary>
    ///     Gets the IP Address of the original VPN Adapter.
    /// </summary>
    /// <value>The IP Address that refers to the VPN Adapter.</value>
    public required AdapterIpAddress TunnelAdapterIpAddress { get; init; }

    /// <summary>
    ///     Gets the ApplicationInfo of the whitelisted applications that are streamed
    ///     over a Split Tunnel connection only.
    /// </summary>
    /// <value>
    ///     The apps info related to the whitelisted applications in the original VPN Adapter.
    /// </value>
    public required IEnumerable<ApplicationInfo> WhitelistedAppsInfo { get; init; }

    /// <summary>
    ///     Gets the IP Addresses of the whitelisted applications that are streamed over a Split Tunnel connection only.
    /// </summary>
    /// <value>A list of IP addresses related to whitelisted applications in the original VPN Adapter.</value>
    public required IEnumerable<SharkDivertIpAddress> WhitelistedIpAddresses { get; init; }
}
