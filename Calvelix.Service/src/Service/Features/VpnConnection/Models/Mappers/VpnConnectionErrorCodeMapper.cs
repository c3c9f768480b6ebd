/*
 * Maps an exception to an integer error code for reporting.
 */
using System;

using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.VPN.Wireguard.Service.Exceptions;

namespace Calvelix.Service.Features.VpnConnection.Models.Mappers;

public static class VpnConnectionErrorCodeMapper
{
    private const Int32 DefaultErrorCode = 1000;

    public static Int32 ToVpnConnectionErrorCode(this Exception e)
    {
        // A connection exception with no code, and any other exception type, fall back to 1000. A
        // WireGuard service exception always supplies its own code.
        return e switch
        {
            VpnConnectionException vpnConnectionException => vpnConnectionException.ErrorCode ?? DefaultErrorCode,
            WireGuardServiceException wireGuardException => wireGuardException.ErrorCode,
            _ => DefaultErrorCode,
        };
    }
}
