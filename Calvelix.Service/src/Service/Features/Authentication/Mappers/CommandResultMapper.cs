/*
 * Converts external login outcomes into the contract response and turns exceptions raised during
 * external login into failed results. ToResponse copies every result field into the response
 * unchanged. ToResult picks a CreateFailedResult overload by the exception's runtime type. The
 * overloads differ only in which extra fields they carry along with the error.
 */
using Calvelix.Service.Features.Authentication.Commands.Results;
using Calvelix.Service.Features.Authentication.External.Exceptions;
using Calvelix.ServiceContracts.Authentication.Models;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Service.Features.Authentication.Mappers;

public static class CommandResultMapper
{
    public static ExternalLoginResponse ToResponse(this ExternalLoginResult result)
    {
        return new ExternalLoginResponse
        {
            AuthToken = result.AuthToken,
            RenewToken = result.RenewToken,
            UserEmail = result.UserEmail,
            RegistrationToken = result.RegistrationToken,
            Error = result.Error,
        };
    }

    /// <summary>
    /// Switch arms are tested top to bottom, so the two specific exception types are matched before
    /// the general ExternalAuthenticationException arm. Cancellation maps to Cancelled, and any
    /// other exception maps to Unknown.
    /// </summary>
    public static ExternalLoginResult ToResult(this Exception exception)
    {
        return exception switch
        {
            ExternalAuthentication2FaRequiredException ex => CreateFailedResult(ex),
            ExternalAuthenticationRegistrationRequiredException ex => CreateFailedResult(ex),
            ExternalAuthenticationException ex => CreateFailedResult(ex.Error),
            OperationCanceledException => CreateFailedResult(ExternalLoginError.Cancelled),
            _ => CreateFailedResult(ExternalLoginError.Unknown)
        };
    }

    /// <summary>
    /// Only Error is set; the token, email and registration fields keep their defaults.
    /// </summary>
    private static ExternalLoginResult CreateFailedResult(ExternalLoginError error)
    {
        return new ExternalLoginResult
        {
            Error = error
        };
    }

    /// <summary>
    /// Keeps the auth and renew tokens carried by the exception alongside its error.
    /// </summary>
    private static ExternalLoginResult CreateFailedResult(ExternalAuthentication2FaRequiredException exception)
    {
        return new ExternalLoginResult
        {
            AuthToken = exception.AuthToken,
            RenewToken = exception.RenewToken,
            Error = exception.Error
        };
    }

    /// <summary>
    /// Keeps the user's email and the registration token carried by the exception alongside its
    /// error.
    /// </summary>
    private static ExternalLoginResult CreateFailedResult(ExternalAuthenticationRegistrationRequiredException exception)
    {
        return new ExternalLoginResult
        {
            UserEmail = exception.UserEmail,
            RegistrationToken = exception.RegistrationToken,
            Error = exception.Error,
        };
    }
}
