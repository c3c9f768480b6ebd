/*
 * Adds NLog helpers that write one Info entry about a webcam access request. The WebcamRequest
 * overload passes its ProcessId and AccessId to the general overload. That overload appends each
 * non-null value as a " - name: value" suffix, always in the order requestId, processId, appPath.
 */
using System.Text;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace Calvelix.AntivirusService.Features.WebcamProtection
{
    public static class LoggerExtensions
    {
        public static void WebcamRequestInfo(this ILogger logger, string logMessage, WebcamRequest request, string? appPath = null)
        {
            // AccessId is logged under the requestId label.
            WebcamRequestInfo(logger, logMessage,
                processId: request.ProcessId,
                requestId: request.AccessId,
                appPath);
        }

        public static void WebcamRequestInfo(this ILogger logger, string logMessage, int? processId = null, ulong? requestId = null, string? appPath = null)
        {
            var logMessageBuilder = new StringBuilder(logMessage);

            // Example: requestId 7 and appPath "a.exe" with no processId give "msg - requestId: 7
            // - appPath: a.exe".
            if (requestId != null)
            {
                logMessageBuilder.Append($" - requestId: {requestId}");
            }

            if (processId != null)
            {
                logMessageBuilder.Append($" - processId: {processId}");
            }

            if(appPath != null)
            {
                logMessageBuilder.Append($" - appPath: {appPath}");
            }

            logger.Info(logMessageBuilder.ToString());
        }
    }
}
