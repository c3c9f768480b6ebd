/*
 * Sets up and controls webcam protection and records per-app access decisions; ApproveAccess and
 * ContinueBlocking both identify the app by its path string.
 */
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IWebcamProtectionClient
{
    Task<Result<WebcamProtectionStatus>> GetWebcamProtectionSetupStatus();
    Task<Result<WebcamDetails>> GetWebcamDetails();
    Task<Result<bool>> IsWebcamProtectionOn();
    Task<Result<bool>> IsWebcamProtectionFeatureEnabled();
    Task<Result> StartWebcamProtection();
    Task<Result> StopWebcamProtection();
    Task<Result> ApproveAccess(string appPath);
    Task<Result> ContinueBlocking(string appPath);
    Task<Result> StartInstallation();
}
