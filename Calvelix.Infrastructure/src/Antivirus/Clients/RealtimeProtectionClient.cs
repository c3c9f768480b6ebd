/*
 * Controls realtime protection through the realtime protection hub: reading its status, starting
 * and stopping on-access scanning, pausing it, and setting whether it starts on startup. Each
 * method makes one awaited hub call and returns its Result unchanged.
 */
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Hubs;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class RealtimeProtectionClient : IRealtimeProtectionClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public RealtimeProtectionClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<RealtimeProtectionStatus>> GetRealtimeProtectionStatus()
    {
        return await _antivirusConnection.RealtimeProtectionHub.Get(h => h.GetRealtimeProtectionStatus());
    }

    /// <summary>
    /// Maps to the hub's StartOnAccessScanning through Get, so a bool comes back inside the Result.
    /// StopScanning, by contrast, returns only success or failure.
    /// </summary>
    public async Task<Result<bool>> StartScanning()
    {
        return await _antivirusConnection.RealtimeProtectionHub.Get(h => h.StartOnAccessScanning());
    }

    public async Task<Result> StopScanning()
    {
        return await _antivirusConnection.RealtimeProtectionHub.Invoke(h => h.StopOnAccessScanning());
    }

    public async Task<Result> Pause(TimeSpan pauseTime)
    {
        return await _antivirusConnection.RealtimeProtectionHub.Invoke(h => h.Pause(pauseTime));
    }

    public async Task<Result> ConfigureStartup(bool shouldStartOnStartup)
    {
        return await _antivirusConnection.RealtimeProtectionHub.Invoke(h => h.ConfigureStartup(shouldStartOnStartup));
    }
}
