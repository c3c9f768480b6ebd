namespace Calvelix.Communication.Internal.Client.Exceptions;

/// <summary>
/// Exceptions that is thrown if connection and authentication fail at start
/// </summary>
public class ConnectionException : Exception
{
    public ConnectionException(string message) : base(message)
    {
    }

    /// <summary>
    /// Connect uses this form and keeps the authentication or start failure as the inner exception.
    /// </summary>
    public ConnectionException(string message, Exception inner) : base(message, inner)
    {
    }
}
