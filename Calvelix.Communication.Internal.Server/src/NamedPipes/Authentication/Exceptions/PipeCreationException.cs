namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication.Exceptions;

/// <summary>
/// The authentication pipe could not be created; the cause is the inner exception.
/// </summary>
public class PipeCreationException : Exception
{
    public PipeCreationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
