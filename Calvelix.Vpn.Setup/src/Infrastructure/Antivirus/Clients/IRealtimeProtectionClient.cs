/*
 * Asynchronous contract that starts and stops scanning, snoozes for an optional TimeSpan, and
 * reads the remaining snooze time and a RealtimeProtectionStatus.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IRealtimeProtectionClient
    {
        Task StartScanning();

        Task StopScanning();

        Task Snooze(TimeSpan? snoozeTime);

        Task<TimeSpan> GetRemainingSnoozeTime();
        
        Task<RealtimeProtectionStatus> GetRealtimeProtectionStatus();
    }
}
