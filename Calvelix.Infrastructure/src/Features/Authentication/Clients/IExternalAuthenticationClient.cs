/*
 * Contract for external sign-in through three providers, each yielding an ExternalLoginResponse
 * result. It also cancels an external login and creates an account from a registration token.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Infrastructure.Features.Authentication.Clients;

public interface IExternalAuthenticationClient
{
    Task<Result<ExternalLoginResponse>> LoginWithGoogle();
    Task<Result<ExternalLoginResponse>> LoginWithMicrosoft();
    Task<Result<ExternalLoginResponse>> LoginWithApple();
    Task<Result> CancelExternalLogin();
    Task<Result> CreateAccount(string registrationToken);
}
