/*
 * Declares starting and cancelling external authentication, and creating an account from a
 * registration token.
 */
namespace Calvelix.Domain.ExternalAuthentication;

public interface IExternalAuthentication
{
    Task Cancel();
    Task Authenticate();
    Task CreateAccount(string registrationToken);
}
