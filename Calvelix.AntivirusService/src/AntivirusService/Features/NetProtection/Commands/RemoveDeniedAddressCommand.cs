/*
 * MediatR request carrying a required address string; its handler returns no value.
 */
using MediatR;
namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record RemoveDeniedAddressCommand : IRequest
{
    public required string Address { get; init; }
}
