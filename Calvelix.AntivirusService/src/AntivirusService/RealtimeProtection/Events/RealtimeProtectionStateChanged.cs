/*
 * Immutable event that holds the new OnAccessState, fixed at construction;
 * RealtimeProtectionStateChangedMapper copies it unchanged into the contract event's State.
 */
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionStateChanged: IEvent
    {
        private readonly OnAccessState _state;

        public RealtimeProtectionStateChanged(OnAccessState state)
        {
            _state = state;
        }

        public OnAccessState State => _state;
    }
}
