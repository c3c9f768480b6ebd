/*
 * Handles three MediatR requests that log a user in: with username and password, with an
 * authentication hash, or with a two-factor code. Each call creates its own cancellation source,
 * timed by AuthenticationOptions.LoginTimeout, and then calls the authorization client. On success
 * the tokens go to the user login service before being returned. Failed results are logged and
 * mapped to a LoginError, or to false for the two-factor check.
 */
using FluentResults;
using MediatR;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Errors;
using Calvelix.Service.Common.Exceptions;
using Calvelix.Service.Features.Authentication.Commands.Results;
using Calvelix.Service.Features.Authentication.Options;
using Calvelix.Service.Features.Authentication.Services;
using Calvelix.ServiceContracts.Authentication.Models;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers;

public class LoginCommandsHandler(
    IAuthorizationClient authorizationClient,
    IUserLoginService userLoginService,
    AuthenticationOptions authOptions)
    : IRequestHandler<LoginWithCredentialsCommand, LoginResult>,
        IRequestHandler<LoginWithHashCommand, LoginResult>,
        IRequestHandler<VerifyTwoFactorAuthenticationCommand, bool>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IAuthorizationClient _authorizationClient = authorizationClient;
    private readonly IUserLoginService _userLoginService = userLoginService;
    private readonly AuthenticationOptions _authOptions = authOptions;

    /// <summary>
    /// Tokens reach the user login service only after the client succeeds, and the returned result
    /// carries the same tokens with Error set to null.
    /// </summary>
    public async Task<LoginResult> Handle(LoginWithCredentialsCommand request, CancellationToken cancellationToken)
    {
        using var cancellation = CreateCancellationSource();

        var loginResult = await _authorizationClient.Login(
            request.Username,
            request.Password,
            cancellation.Token);

        if (loginResult.IsFailed)
        {
            _logger.Error(
                $"Login with credentials failed with message: {loginResult.GetFirstErrorMessageOrEmpty()}");

            // Only the first error decides the mapped LoginError; a failure with no errors gives
            // null, which falls through to Unknown.
            return MapToResult(loginResult.Errors.FirstOrDefault());
        }

        var tokens = loginResult.Value;
        await _userLoginService.Login(
            tokens.Token,
            tokens.RenewToken);
        
        return new LoginResult
        {
            AuthToken = tokens.Token,
            RenewToken = tokens.RenewToken,
            Error = null
        };
    }

    /// <summary>
    /// Follows the same flow as the credentials login, except that the client receives only the
    /// authentication hash.
    /// </summary>
    public async Task<LoginResult> Handle(LoginWithHashCommand request, CancellationToken cancellationToken)
    {
        using var cancellation = CreateCancellationSource();

        var loginResult = await _authorizationClient.Login(
            request.AuthenticationHash,
            cancellation.Token);

        if (loginResult.IsFailed)
        {
            _logger.Error($"Login with code failed with message: {loginResult.GetFirstErrorMessageOrEmpty()}");
            return MapToResult(loginResult.Errors.FirstOrDefault());
        }

        var tokens = loginResult.Value;
        await _userLoginService.Login(
            tokens.Token,
            tokens.RenewToken);

        return new LoginResult
        {
            AuthToken = tokens.Token,
            RenewToken = tokens.RenewToken,
            Error = null
        };
    }

    /// <summary>
    /// The tokens come from the request, such as the pair MapToResult returns with
    /// TwoFactorAuthenticationRequired. They are handed to the login service only after the code
    /// verifies.
    /// </summary>
    public async Task<bool> Handle(VerifyTwoFactorAuthenticationCommand request, CancellationToken cancellationToken)
    {
        using var cancellation = CreateCancellationSource();

        var twoFactorVerificationResult = await _authorizationClient.VerifyTwoFactorAuthenticationCode(
            request.AuthToken, request.Code,
            cancellation.Token);

        if (twoFactorVerificationResult.IsFailed)
        {
            _logger.Error(
                $"Login 2FA code verification failed with message: {twoFactorVerificationResult.GetFirstErrorMessageOrEmpty()}");
            return false;
        }

        await _userLoginService.Login(
            request.AuthToken,
            request.RenewToken);

        return true;
    }

    /// <summary>
    /// Each request gets a new source that its using statement disposes. The timeout comes from the
    /// options, independent of the request's cancellationToken.
    /// </summary>
    private CancellationTokenSource CreateCancellationSource()
    {
        return new CancellationTokenSource(_authOptions.LoginTimeout);
    }
    
    /// <summary>
    /// A two-factor error keeps its access and renew tokens so the two-factor command can finish
    /// the login. HTTP 429 becomes TooManyAttempts, and an unreachable network becomes
    /// NetworkUnreachable. Anything else, including other HTTP statuses or null, becomes Unknown
    /// with no tokens.
    /// </summary>
    private static LoginResult MapToResult(IError? error)
    {
        return error switch
        {
            TwoFactorAuthRequiredError tfaError => new LoginResult
            {
                AuthToken = tfaError.AccessToken,
                RenewToken = tfaError.RenewToken,
                Error = LoginError.TwoFactorAuthenticationRequired
            },
            HttpError { StatusCode: System.Net.HttpStatusCode.TooManyRequests } => new LoginResult
            {
                AuthToken = null,
                RenewToken = null,
                Error = LoginError.TooManyAttempts
            },
            NetworkUnreachableError _ => new LoginResult
            {
                AuthToken = null,
                RenewToken = null,
                Error = LoginError.NetworkUnreachable
            },
            _ => new LoginResult
            {
                RenewToken = null,
                AuthToken = null,
                Error = LoginError.Unknown
            }
        };
    }
}
