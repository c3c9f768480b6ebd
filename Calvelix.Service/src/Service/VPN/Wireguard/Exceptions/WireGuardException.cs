/*
 * Abstract base for WireGuard exceptions that adds a numeric ErrorCode to the message and optional
 * inner exception; derived types pass both through.
 */
namespace Calvelix.Service.VPN.Wireguard.Exceptions;

public abstract class WireGuardException : Exception
{
    protected WireGuardException(int errorCode, string message) : this(errorCode, message, null)
    {
    }

    protected WireGuardException(int errorCode, string message, Exception? innerException)
        : base(message, innerException)
    {
        ErrorCode = errorCode;
    }

    public int ErrorCode { get; }
}
