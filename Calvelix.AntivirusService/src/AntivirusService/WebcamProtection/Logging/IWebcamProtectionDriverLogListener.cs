/*
 * Starts listening to webcam protection driver logs.
 */
namespace Calvelix.AntivirusService.WebcamProtection.Logging
{
    public interface IWebcamProtectionDriverLogListener
    {
        void TryStart();
    }
}
