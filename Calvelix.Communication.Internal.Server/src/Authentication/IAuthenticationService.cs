namespace Calvelix.Communication.Internal.Server.Authentication;

/// <summary>
/// Sessions of the clients that passed the pipe handshake, keyed by the client's public key.
/// </summary>
public interface IAuthenticationService
{
    bool AddAuthenticationContext(string publicKey, AuthenticationContext context);

    /// <summary>
    /// Null when no client with this key has passed the handshake.
    /// </summary>
    AuthenticationContext? GetAuthenticationContext(string publicKey);

    void RemoveAuthenticationContext(string publicKey);

    bool ValidateConnection(string? publicKey, string? token);
}
