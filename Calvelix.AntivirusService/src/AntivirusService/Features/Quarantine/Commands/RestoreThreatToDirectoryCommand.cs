/*
 * A MediatR request with no reply, carrying a threat id and directory that object initializers
 * must set.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    public record RestoreThreatToDirectoryCommand : IRequest
    {
        public required int ThreatId { get; init; }
        public required string Directory { get; init; }
    }
}
