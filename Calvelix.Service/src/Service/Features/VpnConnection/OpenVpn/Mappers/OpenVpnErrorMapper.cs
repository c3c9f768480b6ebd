/*
 * Translates OpenVPN error types into numeric VPN error codes: auth failures reuse the shared
 * RejectedServiceCredentials code, no server response becomes 1001, abort and TLS or tunnel
 * failures get 2000 to 2005, and every other value falls back to 1000.
 */
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Vpn;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Mappers;

#pragma warning disable SA1600 // Don't care about doc comments in internal mappers.

public static class OpenVpnErrorMapper
{
    public static int ToVpnErrorCode(this OpenVpnErrorType error)
    {
        return error switch
        {
            OpenVpnErrorType.Abort => 2000,
            OpenVpnErrorType.NoResponseFromServer => 1001,
            OpenVpnErrorType.AuthFailed => VpnConnectionErrorCode.RejectedServiceCredentials,
            OpenVpnErrorType.TlsHandshakeFailed => 2002,
            OpenVpnErrorType.TlsHandshakeTimeout => 2003,
            OpenVpnErrorType.SessionKeysMatchingFailed => 2004,
            OpenVpnErrorType.TunnelConfigurationFailed => 2005,
            _ => 1000
        };
    }
}
