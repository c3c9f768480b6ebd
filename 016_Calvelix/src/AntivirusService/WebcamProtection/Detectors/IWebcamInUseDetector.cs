using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.AntivirusService.WebcamProtection.Detectors
{
    public interface IWebcamInUseDetector
    {
        ProcessDetails[] GetProcessesCurrentlyUsingWebcam();
    }
}
