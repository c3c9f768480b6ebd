/*
 * Holds the header names that carry a connection's token and public key, and the pipe names used
 * for authentication.
 */
namespace Calvelix.Infrastructure.Communication.Authentication
{
    public class AuthConstants
    {
        public const string TokenHeader = "connection-token";
        public const string PublicKeyHeader = "connection-publickey";
        public const string AvPipeName = "av-calvelix-authentication-pipe";
        public const string VpnPipeName = "vpn-calvelix-authentication-pipe";
    }
}
