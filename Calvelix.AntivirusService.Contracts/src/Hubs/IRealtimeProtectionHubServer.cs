/*
 * Server calls to read realtime protection status; to start, stop or snooze on-access scanning,
 * where the snooze duration is nullable; and to read the remaining snooze time.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IRealtimeProtectionHubServer
    {
        Task<RealtimeProtectionStatus> GetRealtimeProtectionStatus();
        Task StartOnAccessScanning();
        Task StopOnAccessScanning();
        Task SnoozeOnAccessScanning(TimeSpan? snoozeTime);
        Task<TimeSpan> GetRemainingSnoozeTime();
    }
}
