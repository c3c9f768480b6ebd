/*
 * MediatR request with no response value, carrying the VPN adapter address plus the apps and
 * addresses to whitelist when enabling adapter rebinding.
 */
using System.Net;
using MediatR;

namespace Calvelix.Service.Firewall.Features.SharkDivert.Commands;

public record EnableVpnAdapterRebindCommand : IRequest
{
    public required IPAddress VpnAdapterIp { get; init; }
    public required string[] WhitelistedApps { get; init; }
    public required string[] WhitelistedIps { get; init; }
}
