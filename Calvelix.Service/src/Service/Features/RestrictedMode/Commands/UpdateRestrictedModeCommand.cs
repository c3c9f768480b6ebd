/*
 * Command carrying the new no-borders flag; it must be set when the command is created.
 */
using MediatR;

namespace Calvelix.Service.Features.RestrictedMode.Commands;

public record UpdateRestrictedModeCommand : IRequest
{
    public required bool IsNoBordersEnabled { get; init; }
}
