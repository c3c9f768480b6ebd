/*
 * Renews the auth token through the token renewal service and returns the new token. Any failed
 * result becomes a TokenRenewalException.
 */
using FluentResults;
using MediatR;
using Calvelix.Service.Features.Authentication.Exceptions;
using Calvelix.Service.Features.Authentication.Services;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers;

public class RenewTokenCommandHandler(ITokenRenewalService tokenRenewalService)
    : IRequestHandler<RenewTokenCommand, string>
{
    private readonly ITokenRenewalService _tokenRenewalService = tokenRenewalService;

    public async Task<string> Handle(RenewTokenCommand request, CancellationToken cancellationToken)
    {
        var result = await _tokenRenewalService.RenewToken(request.CurrentAuthToken);
        EnsureResultIsSuccess(result);

        return result.Value;
    }

    /// <summary>
    /// The first error decides the exception. An ExceptionalError passes its inner exception along
    /// as the cause; otherwise only the message is kept. With no errors at all, the reason reads
    /// "Unknown".
    /// </summary>
    private static void EnsureResultIsSuccess(Result<string> result)
    {
        if (result.IsSuccess)
        {
            return;
        }

        var error = result.Errors.FirstOrDefault();
        if (error is ExceptionalError exceptionalError)
        {
            throw new TokenRenewalException(GetErrorMessage(exceptionalError), exceptionalError.Exception);
        }

        throw new TokenRenewalException(GetErrorMessage(error));
    }

    private static string GetErrorMessage(IError? error)
    {
        return $"Token renewal failed, reason: {error?.Message ?? "Unknown"}";
    }
}
