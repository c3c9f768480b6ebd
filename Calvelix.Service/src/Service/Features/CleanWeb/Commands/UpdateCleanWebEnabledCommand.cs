/*
 * Request record carrying the clean-web flag to save; the required modifier forces callers to set
 * it.
 */
using MediatR;

namespace Calvelix.Service.Features.CleanWeb.Commands;

public record UpdateCleanWebEnabledCommand : IRequest
{
    public required bool IsCleanWebEnabled { get; init; }
}
