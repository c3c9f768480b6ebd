/*
 * An immutable bundle of a webcam request, the details of the requesting process (which may be
 * null) and three flags fixed at construction; nothing here computes those flags, so callers
 * supply them.
 */
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using Calvelix.Utilities.SystemProcesses;

namespace TelleRen.DeviceCommunication.Webcam.Contexts;

public class WebcamRequestContext(
    WebcamRequest request,
    ProcessDetails? requestingProcess,
    bool isAppUnknown,
    bool isApprovalRequired,
    bool isValid)
{
    public WebcamRequest Request { get; } = request;
    public ProcessDetails? RequestingProcess { get; } = requestingProcess;
    public bool IsAppUnknown { get; } = isAppUnknown;
    public bool IsApprovalRequired { get; } = isApprovalRequired;
    public bool IsValid { get; } = isValid;
}
