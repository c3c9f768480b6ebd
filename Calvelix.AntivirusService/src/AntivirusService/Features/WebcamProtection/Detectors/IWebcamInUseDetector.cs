/*
 * Lists the processes that are using the webcam at the moment of the call.
 */
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Detectors
{
    public interface IWebcamInUseDetector
    {
        ProcessDetails[] GetProcessesCurrentlyUsingWebcam();
    }
}
