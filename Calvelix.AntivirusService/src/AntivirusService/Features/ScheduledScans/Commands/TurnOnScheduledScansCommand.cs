/*
 * MediatR request with no members and no response, separate from TurnOnAllScheduledScansCommand
 * although both carry no data.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record TurnOnScheduledScansCommand : IRequest;
