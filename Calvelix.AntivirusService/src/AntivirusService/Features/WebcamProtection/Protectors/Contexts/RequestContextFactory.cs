/*
 * Turns a raw webcam request from the driver into a WebcamRequestContext. The context says whether
 * the requesting app is known, whether the user must approve it, and whether the request is valid.
 * The requesting process is looked up by id. When it is the frame server, the activity detector's
 * hardware-id mapping is used to find the app actually using the camera, falling back to the frame
 * server itself. The resolved process is then classified: lookup failure gives an invalid context,
 * System Idle or Windows Hello needs no approval, a service host is an unknown app needing
 * approval, and anything else is a known app needing approval.
 */
using TelleRen.Core.Contracts.WebcamProtection;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.SystemProcesses;
using NLog;
using FluentResults;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Contexts
{
    public class RequestContextFactory : IRequestContextFactory
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IProcessProvider _processProvider;
        private readonly IWebcamActivityDetector _activityDetector;

        public RequestContextFactory(
            IProcessProvider processProvider,
            IWebcamActivityDetector activityDetector)
        {
            _processProvider = processProvider;
            _activityDetector = activityDetector;
        }

        public WebcamRequestContext CreateForRequest(WebcamRequest request)
        {
            var processResult = GetRequestingProcess(request);

            return CreateWebcamRequestContext(request, processResult);
        }

        private static WebcamRequestContext CreateWebcamRequestContext(
            WebcamRequest request,
            Result<ProcessDetails> processResult)
        {
            // This fails only when the first lookup of the request's process id failed. A failed
            // frame server redirect still arrives here as a success.
            if (processResult.IsFailed)
            {
                _logger.Info($"Process {request.ProcessId} not found, creating invalid request context for request {request.AccessId}");

                return CreateInvalidWebcamRequestContext(request);
            }

            var process = processResult.Value;
            _logger.Info($"Creating request context for request id {request.AccessId}, device id: {request.DeviceId}, process id: {process.Id}, path: {process.Path}, command line: {process.CommandLine}.");

            // The first matching branch wins, so a process that passes the system check is never
            // tested as a service host.
            if (IsAllowedSystemProcess(process))
            {
                return CreateSystemWebcamRequestContext(request, process);
            }
            else if (process.IsServiceHostProcess())
            {
                return CreateUnknownAppWebcamRequestContext(request, process);
            }
            else
            {
                return CreateAppWebcamRequestContext(request, process);
            }
        }

        private static bool IsAllowedSystemProcess(ProcessDetails process)
        {
            if (process.IsSystemIdleProcess())
            {
                _logger.Info("System Idle process detected");

                return true;
            }

            if (process.IsWindowsBiometricProcess())
            {
                _logger.Info("Windows Hello process detected");

                return true;
            }

            // A frame server process is only logged here. It still returns false and falls through
            // to the service host or ordinary app branch.
            if (process.IsFrameServerProcess())
            {
                _logger.Warn($"Frame server process detected");
            }

            return false;
        }

        private Result<ProcessDetails> GetRequestingProcess(WebcamRequest request)
        {
            var requestingProcess = _processProvider.GetProcessDetailsById(request.ProcessId);
            if (requestingProcess.IsFailed)
            {
                _logger.Info($"Process with id {request.ProcessId} not found");

                return Result.Fail(string.Empty);
            }

            // Only frame server requests are redirected. A direct request is classified by its own
            // process.
            if (!requestingProcess.Value.IsFrameServerProcess())
            {
                _logger.Info("App is requesting access directly");

                return requestingProcess;
            }

            _logger.Info("App is requesting access through frame server");
            var appUsingWebcam = GetProcessFromActivityReport(request.HardwareId);
            // If the activity lookup fails, the frame server's own details are returned, so the
            // context describes the frame server and not the app behind it.
            if (!appUsingWebcam.IsFailed)
            {
                return appUsingWebcam;
            }

            return requestingProcess;
        }

        private Result<ProcessDetails> GetProcessFromActivityReport(string hardwareId)
        {
            // Each of the three failure cases in this method makes GetRequestingProcess fall back
            // to the frame server process.
            if (string.IsNullOrEmpty(hardwareId))
            {
                _logger.Info("Hardware id is not set");

                return Result.Fail(string.Empty);
            }

            var processId = _activityDetector.GetProcessId(hardwareId);
            if (!processId.HasValue)
            {
                _logger.Info($"Could not retrieve process for {hardwareId} hardware id");

                return Result.Fail(string.Empty);
            }

            var process = _processProvider.GetProcessDetailsById(processId.Value);
            if (process.IsFailed)
            {
                _logger.Info($"Process with id {processId} not found");

                return Result.Fail(string.Empty);
            }

            return process;
        }

        private static WebcamRequestContext CreateSystemWebcamRequestContext(WebcamRequest request, ProcessDetails processDetails)
        {
            // System contexts are the only ones that skip approval.
            return new WebcamRequestContext(request, processDetails, isAppUnknown: false, isApprovalRequired: false, isValid: true);
        }

        private static WebcamRequestContext CreateUnknownAppWebcamRequestContext(WebcamRequest request, ProcessDetails processDetails)
        {
            return new WebcamRequestContext(request, processDetails, isAppUnknown: true, isApprovalRequired: true, isValid: true);
        }

        private static WebcamRequestContext CreateAppWebcamRequestContext(WebcamRequest request, ProcessDetails processDetails)
        {
            return new WebcamRequestContext(request, processDetails, isAppUnknown: false, isApprovalRequired: true, isValid: true);
        }

        private static WebcamRequestContext CreateInvalidWebcamRequestContext(WebcamRequest request)
        {
            // Invalid contexts still mark the app unknown and approval required, with process
            // details built from fixed values rather than from any process.
            return new WebcamRequestContext(request, new ProcessDetails(-1, string.Empty, string.Empty), isAppUnknown: true, isApprovalRequired: true, isValid: false);
        }
    }
}
