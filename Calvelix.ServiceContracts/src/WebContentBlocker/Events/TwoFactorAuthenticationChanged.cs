namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record TwoFactorAuthenticationChanged
{
    public required bool IsProtected { get; init; }
}
