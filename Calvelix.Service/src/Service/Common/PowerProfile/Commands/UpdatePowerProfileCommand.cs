/*
 * Mediator command carrying an internal power state, sent by PowerStateHub.
 */
using MediatR;

namespace Calvelix.Service.Common.PowerProfile.Commands;

public record UpdatePowerProfileCommand : IRequest
{
    public required Models.PowerState State { get; init; }
}
