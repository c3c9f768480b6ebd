using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    /// <summary>
    /// A MediatR request with no fields, and sending it yields no result.
    /// </summary>
    public record UnmarkAllThreatsForDeletionCommand : IRequest;
}
