using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record TwoFactorAuthenticationRequired
{
    public required TwoFactorAuthenticationRequestPurpose Purpose { get; init; }
}
