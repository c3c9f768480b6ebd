using MediatR;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Sends the user a two-step code for the given purpose.
/// </summary>
public record TriggerTwoFactorAuthenticationCommand : IRequest
{
    public required TwoFactorAuthenticationRequestPurpose Purpose { get; init; }
}
