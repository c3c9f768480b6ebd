using MediatR;
using Calvelix.Service.Features.Authentication.Commands;
using Calvelix.Service.Features.Authentication.Queries;
using Calvelix.ServiceContracts.Authentication.Hubs;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Service.Features.Authentication.Hubs;

/// <summary>
/// Hands each call of the client to its MediatR command or query under Features/Authentication.
/// </summary>
public class AuthenticationHub : IAuthenticationHub
{
    private readonly IMediator _mediator;

    public AuthenticationHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public Task SynchronizeTokens(string authToken, string renewToken)
    {
        return _mediator.Send(new SynchronizeTokensCommand { AuthToken = authToken, RenewToken = renewToken });
    }

    public async Task<LoginResponse> LoginWithCredentials(string username, string password)
    {
        // Both login calls return the same response shape through ToResponse.
        var result = await _mediator.Send(new LoginWithCredentialsCommand { Username = username, Password = password });
        return ToResponse(result);
    }

    public async Task<LoginResponse> LoginWithHash(string authenticationHash)
    {
        var result = await _mediator.Send(new LoginWithHashCommand { AuthenticationHash = authenticationHash });
        return ToResponse(result);
    }

    /// <summary>
    /// The client's renewalToken is passed on as the command's RenewToken.
    /// </summary>
    public Task<bool> VerifyTwoFactorAuthentication(string authToken, string renewalToken, string code)
    {
        return _mediator.Send(new VerifyTwoFactorAuthenticationCommand { AuthToken = authToken, RenewToken = renewalToken, Code = code });
    }

    public Task<string> RenewToken(string currentAuthToken)
    {
        return _mediator.Send(new RenewTokenCommand { CurrentAuthToken = currentAuthToken });
    }

    public Task Logout()
    {
        return _mediator.Send(new LogoutCommand());
    }

    public Task<string> GetAuthToken()
    {
        return _mediator.Send(new GetAuthTokenQuery());
    }

    public Task<ChangePasswordResponse> ChangePassword(string oldPassword, string newPassword)
    {
        return _mediator.Send(new ChangePasswordCommand { OldPassword = oldPassword, NewPassword = newPassword });
    }

    /// <summary>
    /// The ! operators do not check for null; whatever the result holds is passed on, with Error
    /// beside it.
    /// </summary>
    private static LoginResponse ToResponse(Commands.Results.LoginResult result)
    {
        return new LoginResponse
        {
            AuthToken = result.AuthToken!,
            RenewToken = result.RenewToken!,
            Error = result.Error
        };
    }
}
