namespace Calvelix.Communication.Internal.Client.Exceptions;

/// <summary>
/// Exceptions that is thrown if can't start connection due to missing service
/// </summary>
public class ServiceUnavailableException : Exception
{
    /// <summary>
    /// Carries only a message; no inner exception is recorded.
    /// </summary>
    public ServiceUnavailableException(string message) : base(message)
    {
    }
}
