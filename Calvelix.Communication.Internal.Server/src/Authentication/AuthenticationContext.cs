using Calvelix.Communication.Internal.Server.Authorization;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Communication.Internal.Server.Authentication;

/// <summary>
/// One client's session: the token issued at the handshake, the encrypter holding the key shared
/// with that client, and the rights its process was given.
/// </summary>
public class AuthenticationContext
{
    private readonly string _token;
    private readonly IAuthorization _authorization;

    public AuthenticationContext(string token, IConnectionEncrypter connectionEncrypter, IAuthorization authorization)
    {
        _token = token;
        _authorization = authorization;
        ConnectionEncrypter = connectionEncrypter;
    }

    public IConnectionEncrypter ConnectionEncrypter { get; }

    /// <summary>
    /// The client sends the token encrypted; it matches only if it decrypts under the shared key
    /// to the token issued.
    /// </summary>
    public bool ValidateToken(string token)
    {
        return ConnectionEncrypter.DecryptToBase64(token) == _token;
    }

    public bool IsAuthorized(MethodDescriptor method)
    {
        return _authorization.IsAuthorized(method);
    }
}
