using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Protects the settings with the two-step check, confirmed with its code.
/// </summary>
public record EnableTwoFactorAuthenticationCommand : IRequest
{
    public required string Code { get; init; }
}
