/*
 * A MediatR request with no response value, carrying one process name.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record KillProcessCommand : IRequest
{
    /// <summary>
    /// `required` makes every object initializer set this, or compilation fails.
    /// </summary>
    public required string ProcessName { get; init; }
}
