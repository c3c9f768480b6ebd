/*
 * Exception for WireGuard configuration errors; both constructors pass the error code, message and
 * any inner exception unchanged to the WireGuardException base.
 */
using Calvelix.Service.VPN.Wireguard.Exceptions;

namespace Calvelix.Service.VPN.Wireguard.Configuration.Exceptions;

public class WireGuardConfigurationException : WireGuardException
{
    public WireGuardConfigurationException(int errorCode, string message) : base(errorCode, message)
    {
    }

    public WireGuardConfigurationException(int errorCode, string message, Exception innerException)
        : base(errorCode, message, innerException)
    {
    }
}
