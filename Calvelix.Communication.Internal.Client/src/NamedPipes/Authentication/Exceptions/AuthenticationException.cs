namespace Calvelix.Communication.Internal.Client.NamedPipes.Authentication.Exceptions;

/// <summary>
///     Exceptions that is thrown if authentication fails
/// </summary>
public class AuthenticationException : Exception
{
    /// <summary>
    /// ClientConnectionAuthenticator wraps every handshake failure in this; ServiceHubConnection
    /// maps it to AuthFailed.
    /// </summary>
    public AuthenticationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
