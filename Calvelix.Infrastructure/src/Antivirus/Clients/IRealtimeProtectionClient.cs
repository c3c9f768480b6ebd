/*
 * Controls real-time protection: reading its status, starting and stopping scanning, a timed pause
 * and startup behaviour; StartScanning also returns a bool.
 */
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IRealtimeProtectionClient
{
    Task<Result<RealtimeProtectionStatus>> GetRealtimeProtectionStatus();
    Task<Result<bool>> StartScanning();
    Task<Result> StopScanning();
    Task<Result> Pause(TimeSpan pauseTime);
    Task<Result> ConfigureStartup(bool shouldStartOnStartup);
}
