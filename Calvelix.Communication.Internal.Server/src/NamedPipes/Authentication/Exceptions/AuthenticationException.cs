namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;

/// <summary>
/// A pipe client failed the handshake; the cause is the inner exception.
/// </summary>
public class AuthenticationException : Exception
{
    public AuthenticationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
