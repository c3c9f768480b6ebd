using System.Collections.Concurrent;

namespace Calvelix.Communication.Internal.Server.Authentication;

public class AuthenticationService : IAuthenticationService
{
    private readonly ConcurrentDictionary<string, AuthenticationContext> _authenticationContexts = new();

    /// <summary>
    /// Returns false and keeps the existing context when the key is already registered.
    /// </summary>
    public bool AddAuthenticationContext(string publicKey, AuthenticationContext context)
    {
        return _authenticationContexts.TryAdd(publicKey, context);
    }

    public AuthenticationContext? GetAuthenticationContext(string publicKey)
    {
        return _authenticationContexts.TryGetValue(publicKey, out var context) ? context : null;
    }

    public void RemoveAuthenticationContext(string publicKey)
    {
        _authenticationContexts.TryRemove(publicKey, out _);
    }

    /// <summary>
    /// A null or empty key or token, or an unknown key, gives false without any decryption.
    /// </summary>
    public bool ValidateConnection(string? publicKey, string? token)
    {
        if (string.IsNullOrEmpty(publicKey) || string.IsNullOrEmpty(token))
        {
            return false;
        }

        return _authenticationContexts.TryGetValue(publicKey, out var context) && context.ValidateToken(token);
    }
}
