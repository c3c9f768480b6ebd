/*
 * Snapshot of split-tunnelling settings that is fixed after initialisation, made of three on/off
 * flags plus the app, reverse-app, website and bypassed-IP lists.
 */
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Service.SplitTunneling;

namespace Calvelix.Service.Persistence;

public class SplitTunnelingSettings
{
    public bool IsSplitTunnelingEnabled { get; init; }

    public bool IsReverseAppSplitTunnelingEnabled { get; init; }

    public bool IsIpSplitTunnelingEnabled { get; init; }

    public List<UserApplication> SplitTunnelingApplications { get; init; } = null!;

    public List<UserApplication> ReverseSplitTunnelingApplications { get; init; } = null!;

    public List<string> SplitTunnelingWebsites { get; init; } = null!;

    /// <summary>
    /// Unlike the lists above, which start as null, this defaults to an empty sequence, so reading
    /// it unset enumerates nothing.
    /// </summary>
    public IEnumerable<BypassedIp> BypassedIps { get; init; } = Enumerable.Empty<BypassedIp>();
}
