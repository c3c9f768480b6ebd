/*
 * Converts internal realtime-protection events into the types of the same name under
 * Contracts.Events, one mapper class per event. Each class overrides MapInternal from EventMapper
 * and copies the event's fields into a new contract object. The internal event is only read, and
 * every call returns a fresh contract instance.
 */
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.RealtimeProtection.Events.Mappers
{
    public class RealtimeProtectionStatisticsReportChangedMapper : EventMapper<RealtimeProtectionStatisticsReportChanged, Contracts.Events.RealtimeProtectionStatisticsReportChanged>
    {
        /// <summary>
        /// Only TotalFilesScanned is carried over into the contract event.
        /// </summary>
        protected override Contracts.Events.RealtimeProtectionStatisticsReportChanged MapInternal(RealtimeProtectionStatisticsReportChanged @event)
        {
            return new Contracts.Events.RealtimeProtectionStatisticsReportChanged()
            {
                TotalFilesScanned = @event.TotalFilesScanned
            };
        }
    }
    public class RealtimeProtectionStartFailedMapper : EventMapper<RealtimeProtectionStartFailed, Contracts.Events.RealtimeProtectionStartFailed>
    {
        protected override Contracts.Events.RealtimeProtectionStartFailed MapInternal(RealtimeProtectionStartFailed @event)
        {
            // The internal start-failure event has no fields, so the contract object comes back
            // with no properties set.
            return new Contracts.Events.RealtimeProtectionStartFailed()
            {
            };
        }
    }
    public class RealtimeProtectionStateChangedMapper : EventMapper<RealtimeProtectionStateChanged, Contracts.Events.RealtimeProtectionStateChanged>
    {
        protected override Contracts.Events.RealtimeProtectionStateChanged MapInternal(RealtimeProtectionStateChanged @event)
        {
            // The OnAccessState value is assigned as is, with no conversion between the two event
            // types.
            return new Contracts.Events.RealtimeProtectionStateChanged()
            {
                State = @event.State
            };
        }
    }

    public class RealtimeProtectionChangedMapper : EventMapper<RealtimeProtectionChanged, Contracts.Events.RealtimeProtectionChanged>
    {
        protected override Contracts.Events.RealtimeProtectionChanged MapInternal(RealtimeProtectionChanged @event)
        {
            // Status is copied directly, so the contract's Status must accept
            // RealtimeProtectionStatus.
            return new Contracts.Events.RealtimeProtectionChanged()
            {
                Status = @event.Status
            };
        }
    }
}
