using MediatR;

namespace Calvelix.AntivirusService.Features.Quarantine.Commands
{
    /// <summary>
    /// A MediatR request with no fields, and awaiting it returns no value.
    /// </summary>
    public record StartAutoDeleteCommand : IRequest;
}
