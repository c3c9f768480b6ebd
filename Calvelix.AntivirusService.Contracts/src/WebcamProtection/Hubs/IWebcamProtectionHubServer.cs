/*
 * Asynchronous webcam protection contract covering setup status, details, on and feature checks,
 * start and stop, per-app decisions keyed by app path, and starting installation.
 */
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;

namespace Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs;

public interface IWebcamProtectionHubServer {
    Task<WebcamProtectionStatus> GetWebcamProtectionSetupStatus();
    Task<WebcamDetails> GetWebcamDetails();
    Task<bool> IsWebcamProtectionOn();
    Task<bool> IsWebcamProtectionFeatureEnabled();
    Task StartWebcamProtection();
    Task StopWebcamProtection();
    Task ApproveAccess(string appPath);
    Task ContinueBlocking(string appPath);
    Task StartInstallation();
}
