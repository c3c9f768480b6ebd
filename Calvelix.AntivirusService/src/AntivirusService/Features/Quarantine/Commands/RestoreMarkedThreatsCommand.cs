/*
 * A MediatR request with no data, and sending it yields no value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    public record RestoreMarkedThreatsCommand : IRequest;
}
