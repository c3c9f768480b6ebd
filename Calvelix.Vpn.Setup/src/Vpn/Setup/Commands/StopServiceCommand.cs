/*
 * MediatR request carrying one service name to its handler, returning nothing.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record StopServiceCommand : IRequest
{
    /// <summary>
    /// Required and init-only, so every sender must set it at construction.
    /// </summary>
    public required string ServiceName { get; init; }
}
