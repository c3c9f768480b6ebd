/*
 * Keeps a thread-safe map from each client's public key to its authentication context and checks
 * connections against it. A context is added once per key and removed when the client disconnects.
 * It is looked up either to validate a token or to fetch the context for later authorization
 * checks.
 */
using System.Collections.Concurrent;
using System.Security.Authentication;

namespace Calvelix.Infrastructure.Communication.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly ConcurrentDictionary<string, AuthenticationContext> _authenticationContexts = new ConcurrentDictionary<string, AuthenticationContext>();

        public bool AddAuthenticationContext(string publicKey, AuthenticationContext context)
        {
            // Returns false and keeps the existing entry if the key is already present, so a
            // second context for the same key is rejected.
            return _authenticationContexts.TryAdd(publicKey, context);
        }

        public AuthenticationContext GetAuthenticationContext(string publicKey)
        {
            if (_authenticationContexts.TryGetValue(publicKey, out var authContext))
            {
                return authContext;
            }

            // An unknown key throws rather than returning null, so callers need not null-check.
            throw new AuthenticationException("User for provided env has not been authenticated");
        }

        public void RemoveAuthenticationContext(string publicKey)
        {
            // Removing a key that is absent does nothing.
            _authenticationContexts.TryRemove(publicKey, out _);
        }

        public bool ValidateConnection(string publicKey, string token)
        {
            // Null or empty inputs fail before any lookup, so a null key never reaches the
            // dictionary.
            if (string.IsNullOrEmpty(publicKey))
            {
                return false;
            }

            if (string.IsNullOrEmpty(token))
            {
                return false;
            }

            if (_authenticationContexts.TryGetValue(publicKey, out var authContext))
            {
                return authContext.ValidateToken(token);
            }

            return false;
        }
    }
}
