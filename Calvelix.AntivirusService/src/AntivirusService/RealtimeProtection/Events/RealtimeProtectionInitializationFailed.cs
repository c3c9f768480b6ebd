/*
 * Immutable event for a realtime protection initialization failure, carrying a single flag,
 * MissingDrivers, that is fixed at construction.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events
{
    public class RealtimeProtectionInitializationFailed : IEvent
    {
        private readonly bool _missingDrivers;
        public RealtimeProtectionInitializationFailed(bool missingDrivers)
        {
            _missingDrivers = missingDrivers;
        }
        public bool MissingDrivers => _missingDrivers;
    }
}
