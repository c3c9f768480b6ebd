using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.External.Exceptions;

/// <summary>
/// The provider's account has no user yet; the registration token creates it (CreateAccount). The
/// app opens its registration screen on CreateAccountUserNotFound.
/// </summary>
public class ExternalAuthenticationRegistrationRequiredException : ExternalAuthenticationException
{
    public ExternalAuthenticationRegistrationRequiredException(string userEmail, string registrationToken)
        : base(ExternalLoginError.CreateAccountUserNotFound)
    {
        UserEmail = userEmail;
        RegistrationToken = registrationToken;
    }

    public string UserEmail { get; }
    public string RegistrationToken { get; }
}
