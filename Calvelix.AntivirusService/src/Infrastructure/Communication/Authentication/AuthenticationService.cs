/*
 * Keeps authentication contexts in a thread-safe dictionary keyed by client public key and checks
 * incoming tokens against them. ValidateConnection returns false for empty input or unknown keys,
 * whereas GetAuthenticationContext throws.
 */
using System.Collections.Concurrent;
using System.Security.Authentication;

namespace Calvelix.Infrastructure.Communication.Authentication
{
    /// <summary>
    /// Default implementation of <see cref="IAuthenticationService"/> interface.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// ConcurrentDictionary lets several connections add, look up and remove contexts at once
        /// without a lock. TryAdd returns false for a duplicate key and leaves the first context in
        /// place.
        /// </summary>
        private readonly ConcurrentDictionary<string, AuthenticationContext> authenticationContexts
            = new ConcurrentDictionary<string, AuthenticationContext>();

        /// <inheritdoc />
        public bool AddAuthenticationContext(string publicKey, AuthenticationContext context)
            => authenticationContexts.TryAdd(publicKey, context);

        /// <inheritdoc />
        public AuthenticationContext GetAuthenticationContext(string publicKey)
        {
            if (authenticationContexts.TryGetValue(publicKey, out var context))
            {
                return context;
            }

            // An unknown key is an error here, unlike in ValidateConnection.
            throw new AuthenticationException("Authentication context not found for given client connection.");
        }

        /// <inheritdoc />
        public void RemoveAuthenticationContext(string publicKey)
            => authenticationContexts.TryRemove(publicKey, out _);

        /// <inheritdoc />
        public bool ValidateConnection(string publicKey, string token)
        {
            // Checked before the lookup because the dictionary throws on a null key.
            if (string.IsNullOrEmpty(publicKey))
            {
                return false;
            }

            if (string.IsNullOrEmpty(token))
            {
                return false;
            }

            if (authenticationContexts.TryGetValue(publicKey, out var context))
            {
                // The key only selects the context; the token must still decrypt to the value
                // stored in that context.
                return context.ValidateToken(token);
            }

            return false;
        }
    }
}
