/*
 * A MediatR request with no fields, and its sender gets no result.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    public record ResolveMarkedThreatsCommand : IRequest;
}
