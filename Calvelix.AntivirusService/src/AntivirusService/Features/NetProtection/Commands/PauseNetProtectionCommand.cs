/*
 * MediatR request carrying a required TimeSpan, set once at creation; its handler returns no
 * value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record PauseNetProtectionCommand : IRequest
{
    public required TimeSpan PauseTime { get; init; }
}
