namespace Calvelix.Features.WebContentBlocker.Events;

/// <summary>
/// The user closed the two-step code prompt without a code.
/// </summary>
public record TwoFactorAuthenticationCanceled;
