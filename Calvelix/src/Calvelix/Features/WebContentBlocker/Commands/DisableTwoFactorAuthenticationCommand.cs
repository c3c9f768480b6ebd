using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Removes the two-step check from the settings, confirmed with its code.
/// </summary>
public record DisableTwoFactorAuthenticationCommand : IRequest
{
    public required string Code { get; init; }
}
