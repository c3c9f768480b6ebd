/*
 * Asynchronous contract for on-access scanning with a status query, a start that returns a bool, a
 * stop, a pause for a TimeSpan and a startup setting.
 */
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;

namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Hubs;

public interface IRealtimeProtectionHubServer {
    Task<RealtimeProtectionStatus> GetRealtimeProtectionStatus();
    Task<bool> StartOnAccessScanning();
    Task StopOnAccessScanning();
    Task Pause(TimeSpan pauseTime);
    Task ConfigureStartup(bool shouldStartOnStartup);
}
