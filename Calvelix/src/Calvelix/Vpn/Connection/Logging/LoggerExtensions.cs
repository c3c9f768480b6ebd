/*
 * Logger extensions that write VPN session start and end lines at Info level. Each line carries
 * the protocol and connection ID and is wrapped in "#### " markers, for example "#### VPN session
 * started - {protocol} ID - {id} ####".
 */
using System;
using NLog;
using Calvelix.Domain.VPN;

namespace Calvelix.Vpn.Connection.Logging;

public static class LoggerExtensions
{
    public static void LogSessionStarted(this ILogger logger, VpnProtocol protocol, Guid connectionId)
    {
        var message = $"VPN session started - {protocol} ID - {connectionId}";
        logger.Info(message.WithStartEndSymbols());
    }

    public static void LogSessionEnded(this ILogger logger, VpnProtocol protocol, Guid connectionId)
    {
        var message = $"VPN session ended - {protocol} ID - {connectionId}";
        logger.Info(message.WithStartEndSymbols());
    }

    /// <summary>
    /// Private helper, so only these two log methods add the markers.
    /// </summary>
    private static string WithStartEndSymbols(this string message)
    {
        return $"#### {message} ####";
    }
}
