/*
 * Writes VPN session start and end lines at Info level, wrapped in #### markers so they stand out
 * in the log, for example "#### VPN session ended - OpenVpnTcp ID - <guid> ####".
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Logging;

public static class LoggerExtensions
{
    public static void LogSessionStarted(this NLog.ILogger logger, VpnProtocol protocol, Guid connectionId)
    {
        logger.Info($"VPN session started - {protocol} ID - {connectionId}".WithStartEndSymbols());
    }

    public static void LogSessionEnded(this NLog.ILogger logger, VpnProtocol protocol, Guid connectionId)
    {
        logger.Info($"VPN session ended - {protocol} ID - {connectionId}".WithStartEndSymbols());
    }

    private static string WithStartEndSymbols(this string text)
    {
        return $"#### {text} ####";
    }
}
