/*
 * Maps public-key strings to authentication contexts. Callers can add, fetch and remove a context,
 * and can check whether a token is valid for a given key.
 */
namespace Calvelix.Infrastructure.Communication.Authentication
{
    public interface IAuthenticationService
    {
        bool AddAuthenticationContext(string publicKey, AuthenticationContext context);

        AuthenticationContext GetAuthenticationContext(string publicKey);

        void RemoveAuthenticationContext(string publicKey);

        bool ValidateConnection(string publicKey, string token);
    }
}
