/*
 * MediatR request with no response value, carrying the main and tunnel addresses, app list and
 * reverse flag for enabling per-app split tunneling.
 */
using MediatR;

namespace Calvelix.Service.Firewall.Features.SharkDivert.Commands;

public record EnableAppSplitTunnelCommand: IRequest
{
    public required string MainIp { get; init; }
    public required string TunnelIp { get; init; }
    public required string[] Apps { get; init; }
    public required bool IsReverse { get; init; }
}
