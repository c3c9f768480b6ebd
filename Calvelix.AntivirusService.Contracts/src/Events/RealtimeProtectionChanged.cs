/*
 * Event carrying the new realtime protection status: Off, On or Snoozed.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class RealtimeProtectionChanged
    {
        public RealtimeProtectionStatus Status { get; set; }
    }
}
