/*
 * Request to change the expiration date of the stored dedicated-IP record with the given Id.
 */
using MediatR;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record UpdateExpirationDateCommand : IRequest
{
    public required int Id { get; init; }
    public required DateTime ExpirationDate { get; init; }
}
