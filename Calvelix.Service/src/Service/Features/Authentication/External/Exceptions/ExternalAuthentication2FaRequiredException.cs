using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.External.Exceptions;

/// <summary>
/// The provider's login succeeded but the account waits for its two-factor code; the tokens are
/// the ones the code is verified with.
/// </summary>
public class ExternalAuthentication2FaRequiredException : ExternalAuthenticationException
{
    public ExternalAuthentication2FaRequiredException(string authToken, string renewToken)
        : base(ExternalLoginError.TwoFactorAuthenticationRequired)
    {
        AuthToken = authToken;
        RenewToken = renewToken;
    }

    public string AuthToken { get; }
    public string RenewToken { get; }
}
