/*
 * Fixed OpenVPN ports: UDP has a main port and a Crypt port, and TCP has a main port, a Crypt port
 * and two alternatives, 443 and 80.
 */
namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Constants
{
    public static class OpenVpnPortConstants
    {
        public const int OpenVpnUdp = 1194;

        public const int OpenVpnTcp = 1443;

        public const int OpenVpnUdpCrypt = 2433;

        public const int OpenVpnTcpCrypt = 7443;

        public const int OpenVpnTcpAlternative1 = 443;

        public const int OpenVpnTcpAlternative2 = 80;
    }
}
