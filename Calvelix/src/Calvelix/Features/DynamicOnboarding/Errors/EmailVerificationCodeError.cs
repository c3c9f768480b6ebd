/*
 * A FluentResults error that carries which kind of email verification failure happened, fixed when
 * it is constructed.
 */
using FluentResults;
using Calvelix.Features.DynamicOnboarding.Enums;

namespace Calvelix.Features.DynamicOnboarding.Errors;

public class EmailVerificationCodeError : Error
{
    public EmailVerificationCodeErrorType ErrorType { get; set; }

    public EmailVerificationCodeError(EmailVerificationCodeErrorType errorType)
    {
        ErrorType = errorType;
    }
}
