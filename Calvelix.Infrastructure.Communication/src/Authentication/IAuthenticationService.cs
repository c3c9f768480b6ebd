/*
 * Declares a store of AuthenticationContext entries keyed by a public key string, with add, lookup
 * and removal, and a check of a token against a key.
 */
namespace Calvelix.Infrastructure.Communication.Authentication
{
    public interface IAuthenticationService
    {
        bool AddAuthenticationContext(string publicKey, AuthenticationContext context);

        AuthenticationContext GetAuthenticationContext(string publicKey);

        void RemoveAuthenticationContext(string publicKey);

        bool ValidateConnection( string publicKey, string token);
    }
}
