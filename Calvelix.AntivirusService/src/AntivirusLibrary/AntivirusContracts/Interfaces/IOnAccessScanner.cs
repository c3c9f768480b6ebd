/*
 * Contract for real-time scanning: start, stop or snooze it, read its current status, and
 * subscribe to events for each scanned file, malicious finds, status changes, snoozes and start
 * failures.
 */
using System;
using System.Threading.Tasks;

using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    public interface IOnAccessScanner
    {
        event EventHandler<OnAccessMaliciousFileInfo> OnMaliciousFileFound;

        event EventHandler<OnFileScanStartedArgs> OnFileScanStarted;

        event EventHandler<OnFileScanFinishedArgs> OnFileScanFinished;

        event EventHandler<RealtimeProtectionStatus> OnRealtimeProtectionChanged;

        event EventHandler<TimeSpan?> OnRealtimeProtectionSnoozed;

        /// <summary>
        /// A plain EventHandler, so a start failure reaches subscribers without any details.
        /// </summary>
        event EventHandler OnRealtimeProtectionStartFailed;

        RealtimeProtectionStatus Status { get; }

        Task StartAsync();

        Task StopAsync();

        Task SnoozeAsync(TimeSpan? snoozeTime);
    }
}
