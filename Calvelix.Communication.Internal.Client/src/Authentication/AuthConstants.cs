/*
 * Holds the shared string constants for the authentication header names and the two authentication
 * pipe names.
 */
namespace Calvelix.Communication.Internal.Client.Authentication;

public class AuthConstants
{
    public const string TokenHeader           = "connection-token";
    public const string PublicKeyHeader       = "connection-publickey";

    public const string AvPipeName  = "av-calvelix-authentication-pipe";
    public const string VpnPipeName = "vpn-calvelix-authentication-pipe";
}
