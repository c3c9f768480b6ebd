/*
 * Constant automation ID strings for three login error cases: missing input, wrong credentials and
 * too many attempts.
 */
namespace Calvelix.Anonymous.Authentication.Constants;

public static class AuthenticationErrorsAutomationIds
{
    public const string EmailAndPasswordRequired = "emailAndPasswordRequired";

    public const string WrongCredentials = "wrongCredentials";

    public const string TooManyAttempts = "tooManyAttempts";
}
