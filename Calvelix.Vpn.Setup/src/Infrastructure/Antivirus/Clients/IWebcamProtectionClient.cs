/*
 * Declares asynchronous webcam protection calls. They read the setup status, device details and
 * the on and feature-enabled flags, start or stop protection, and enable or disable the feature.
 * For a given app path, callers can approve access or keep blocking it, and they can start the
 * installation.
 */
using Calvelix.AntivirusService.Contracts.Models.WebcamProtection;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IWebcamProtectionClient
    {
        Task<WebcamProtectionStatus> GetWebcamProtectionSetupStatus();
        Task<WebcamDetails> GetWebcamDetails();
        Task<bool> IsWebcamProtectionOn();
        Task<bool> IsWebcamProtectionFeatureEnabled();
        Task StartWebcamProtection();
        Task StopWebcamProtection();
        Task EnableWebcamProtectionFeature();
        Task DisableWebcamProtectionFeature();
        Task ApproveAccess(string appPath);
        Task ContinueBlocking(string appPath);
        Task StartInstallation();
    }
}
