/*
 * Immutable event that carries a RealtimeProtectionStatus, set once in the constructor and exposed
 * read-only; RealtimeProtectionChangedMapper copies Status into the contract event.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionChanged : IEvent
    {
        private readonly RealtimeProtectionStatus _status;

        public RealtimeProtectionChanged(RealtimeProtectionStatus status)
        {
            _status = status;
        }

        public RealtimeProtectionStatus Status => _status;
    }
}
