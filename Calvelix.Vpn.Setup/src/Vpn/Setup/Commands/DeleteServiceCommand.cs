/*
 * A MediatR request with no response value, carrying one service name.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record DeleteServiceCommand : IRequest
{
    /// <summary>
    /// `required` makes every object initializer set this, or compilation fails.
    /// </summary>
    public required string ServiceName { get; init; }
}
