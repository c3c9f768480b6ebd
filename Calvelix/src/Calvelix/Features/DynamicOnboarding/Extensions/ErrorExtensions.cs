/*
 * Turns an HTTP error from the API into an email verification failure kind, based only on its
 * status code.
 */
using System.Net;
using Calvelix.API.Errors;
using Calvelix.Features.DynamicOnboarding.Enums;

namespace Calvelix.Features.DynamicOnboarding.Extensions;

public static class ErrorExtensions
{
    public static EmailVerificationCodeErrorType MapToVerificationErrorType(this HttpError error)
    {
        // For example, 400 means a wrong code, 404 and 403 both count as a failed request, and 500
        // falls through to Unknown.
        return error.StatusCode switch
        {
            HttpStatusCode.BadRequest => EmailVerificationCodeErrorType.IncorrectCode,
            HttpStatusCode.NotFound => EmailVerificationCodeErrorType.FailedRequest,
            HttpStatusCode.Forbidden => EmailVerificationCodeErrorType.FailedRequest,
            _ => EmailVerificationCodeErrorType.Unknown
        };
    }
}
