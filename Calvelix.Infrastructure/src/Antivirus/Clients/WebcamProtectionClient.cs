/*
 * Passes webcam protection operations straight through to the antivirus hub connection's
 * WebcamProtectionHub. Queries go through Get<T> and yield Result<T>, while commands go through
 * Invoke and yield a plain Result. Each method returns the hub's task without awaiting it, so
 * failures come back in whatever form the hub wrapper reports them. No state is kept between
 * calls.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Hubs;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Models;
using Calvelix.Infrastructure.Antivirus.AntivirusReminder;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class WebcamProtectionClient : IWebcamProtectionClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public WebcamProtectionClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public Task<Result<WebcamProtectionStatus>> GetWebcamProtectionSetupStatus()
    {
        return _antivirusConnection.WebcamProtectionHub.Get<WebcamProtectionStatus>(h =>
            h.GetWebcamProtectionSetupStatus());
    }

    public Task<Result<WebcamDetails>> GetWebcamDetails()
    {
        return _antivirusConnection.WebcamProtectionHub.Get<WebcamDetails>(h => h.GetWebcamDetails());
    }

    public Task<Result<bool>> IsWebcamProtectionOn()
    {
        return _antivirusConnection.WebcamProtectionHub.Get<bool>(h => h.IsWebcamProtectionOn());
    }

    public Task<Result<bool>> IsWebcamProtectionFeatureEnabled()
    {
        return _antivirusConnection.WebcamProtectionHub.Get<bool>(h => h.IsWebcamProtectionFeatureEnabled());
    }

    public Task<Result> StartWebcamProtection()
    {
        return _antivirusConnection.WebcamProtectionHub.Invoke(h => h.StartWebcamProtection());
    }

    public Task<Result> StopWebcamProtection()
    {
        return _antivirusConnection.WebcamProtectionHub.Invoke(h => h.StopWebcamProtection());
    }

    /// <summary>
    /// The app path is forwarded as given, with no check, both here and in ContinueBlocking.
    /// </summary>
    public Task<Result> ApproveAccess(string appPath)
    {
        return _antivirusConnection.WebcamProtectionHub.Invoke(h => h.ApproveAccess(appPath));
    }

    public Task<Result> ContinueBlocking(string appPath)
    {
        return _antivirusConnection.WebcamProtectionHub.Invoke(h => h.ContinueBlocking(appPath));
    }

    public Task<Result> StartInstallation()
    {
        return _antivirusConnection.WebcamProtectionHub.Invoke(h => h.StartInstallation());
    }
}
