/*
 * Defines an exception that carries only a message, with no error code.
 */
namespace Calvelix.Service.Features.VpnConnection.Exceptions;

public class ConnectionRecoveryException : Exception
{
    public ConnectionRecoveryException(string message) : base(message)
    {
    }
}
