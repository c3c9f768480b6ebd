/*
 * Kinds of failed code submission: incorrect code, failed request, or unknown.
 */
namespace Calvelix.Features.DynamicOnboarding.Enums;

public enum EmailVerificationCodeErrorType
{
    IncorrectCode, FailedRequest, Unknown
}
