/*
 * Exception raised by the WireGuard Windows service management code, carrying a numeric error code
 * and a message.
 */
using Calvelix.Service.VPN.Wireguard.Exceptions;

namespace Calvelix.Service.VPN.Wireguard.Service.Exceptions
{
    public class WireGuardServiceException : WireGuardException
    {
        public WireGuardServiceException(int errorCode, string message) : base(errorCode, message)
        {

        }
    }
}
