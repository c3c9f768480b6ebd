/*
 * Request to set the anonymity flag of the dedicated-IP record with the given Id.
 */
using MediatR;

namespace Calvelix.Service.Features.DedicatedIp.Commands;

public record UpdateIsAnonymousCommand : IRequest
{
    public required int Id { get; init; }
    public required bool IsAnonymous { get; init; }
}
