/*
 * MediatR request with no members and no response; the request type itself is the whole message.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record TurnOnAllScheduledScansCommand : IRequest;
