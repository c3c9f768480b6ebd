namespace Calvelix.Anonymous.Authentication.Messages;

/// <summary>
/// An external login found no account for its email: the registration screen finishes the sign-up
/// with the registration token.
/// </summary>
public record ShowRegisterAccountScreen(string EmailAddress, string RegistrationToken, ExternalLogin ExternalLogin);
