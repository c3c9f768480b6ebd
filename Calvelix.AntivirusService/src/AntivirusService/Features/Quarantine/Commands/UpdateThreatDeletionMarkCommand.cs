/*
 * A MediatR request with no reply, carrying a threat id and boolean mark that object initializers
 * must set.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    public record UpdateThreatDeletionMarkCommand : IRequest
    {
        public required int ThreatId { get; init; }
        public required bool Mark { get; init; }
    }
}
