/*
 * Starts and stops webcam activity detection, and maps a hardware ID to a process ID, which may be
 * null.
 */
namespace TelleRen.Core.Contracts.WebcamProtection
{
    public interface IWebcamActivityDetector
    {
        void Start();
        void Stop();
        int? GetProcessId(string hardwareId);
    }
}
