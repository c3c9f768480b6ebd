namespace Calvelix.Anonymous.Authentication.Messages;

/// <summary>
/// A login needs the two-step code: the screen that asks for it verifies these tokens.
/// </summary>
public record ShowTwoFactorAuthenticationScreen(string AuthToken, string RenewToken);
