using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record ConfigureNetProtectionStartupCommand : IRequest
{
    /// <summary>
    /// Required, so the command always states the startup choice explicitly.
    /// </summary>
    public required bool ShouldStartNetProtectionOnStartup { get; init; }
}
