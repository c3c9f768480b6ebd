using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    /// <summary>
    /// A MediatR request with no fields, and its handler returns nothing.
    /// </summary>
    public record StopAutoDeleteCommand : IRequest;
}
