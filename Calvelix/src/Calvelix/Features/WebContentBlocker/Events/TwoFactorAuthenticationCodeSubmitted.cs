using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Events;

/// <summary>
/// The user entered the two-step code that was sent for this purpose.
/// </summary>
public record TwoFactorAuthenticationCodeSubmitted
{
    public required string Code { get; init; }
    public required TwoFactorAuthenticationRequestPurpose Purpose { get; init; }
}
