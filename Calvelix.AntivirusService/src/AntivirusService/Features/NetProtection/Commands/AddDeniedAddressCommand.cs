using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record AddDeniedAddressCommand : IRequest
{
    /// <summary>
    /// Required, so every command names the address to deny.
    /// </summary>
    public required string Address { get; init; }
}
