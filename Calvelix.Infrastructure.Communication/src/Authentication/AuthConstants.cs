/*
 * String constants naming the token and public-key header keys and the names of the two
 * authentication pipes.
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
