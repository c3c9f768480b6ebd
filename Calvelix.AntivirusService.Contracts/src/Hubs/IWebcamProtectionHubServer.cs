/*
 * Server calls for webcam protection: read setup status, device details and on or feature-enabled
 * flags; start or stop protection; enable or disable the feature; and start installation.
 */
using Calvelix.AntivirusService.Contracts.Models.WebcamProtection;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IWebcamProtectionHubServer
    {
        Task<WebcamProtectionStatus> GetWebcamProtectionSetupStatus();
        Task<WebcamDetails> GetWebcamDetails();
        Task<bool> IsWebcamProtectionOn();
        Task<bool> IsWebcamProtectionFeatureEnabled();
        Task StartWebcamProtection();
        Task StopWebcamProtection();
        Task EnableWebcamProtectionFeature();
        Task DisableWebcamProtectionFeature();
        /// <summary>
        /// Both calls take the app path, the same key that WebcamAccessRequested and
        /// WebcamAccessApproved carry.
        /// </summary>
        Task ApproveAccess(string appPath);
        Task ContinueBlocking(string appPath);
        Task StartInstallation();
    }
}
