using FluentResults;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.API.Models.PasswordChange;
using Calvelix.API.NotificationCenter.Models;

namespace Calvelix.API.Clients;

public interface IAuthorizationClient
{
    /// <summary>
    /// The Login overloads differ only in the credentials: user name and password, an authorization
    /// hash, or external provider parameters.
    /// </summary>
    Task<Result<AuthenticationTokenPair>> Login(string username, string password, CancellationToken cancellationToken);

    Task<Result<AuthenticationTokenPair>> Login(string authorizationHash, CancellationToken cancellationToken);

    Task<Result<AuthenticationTokenPair>> Login(ExternalAuthenticationParameters externalAuthenticationParameters,
        CancellationToken cancellationToken = default);

    Task<Result<AuthenticationTokenPair>> CreateAccount(string registrationToken, CancellationToken cancellationToken = default);

    /// <summary>
    /// Answers a success flag together with the response that describes the failure.
    /// </summary>
    Task<(bool isSuccess, PasswordChangeResponse error)> ChangePassword(string oldPassword, string newPassword,
        CancellationToken cancellationToken = default);

    Task<AuthorizationHash> PostAuthorizationHash(CancellationToken cancellationToken = default);

    Task<Result> VerifyTwoFactorAuthenticationCode(string authToken, string otp, CancellationToken cancellationToken = default);

    Task<NotificationCenterAuthorizationInfo> GetNotificationCenterAuthorizationInfo(CancellationToken cancellationToken = default);

    Task<LoginCode> PostLoginCode(CancellationToken cancellationToken = default);

    Task<bool> PostLoginCodeForValidation(string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// codeChallenge, platform and randomPort describe the external login. The returned string is
    /// the state to log in with.
    /// </summary>
    Task<Result<string>> GetState(string codeChallenge, string platform, int randomPort,
        CancellationToken cancellationToken = default);
}
