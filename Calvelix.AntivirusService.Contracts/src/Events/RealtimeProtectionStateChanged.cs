/*
 * Event carrying the on-access state: NotInitialized, Initializing or Initialized.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class RealtimeProtectionStateChanged
    {
        public OnAccessState State { get; set; }
    }
}
