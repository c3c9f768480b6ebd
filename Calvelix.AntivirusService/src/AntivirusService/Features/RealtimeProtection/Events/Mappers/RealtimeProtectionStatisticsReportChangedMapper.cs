/*
 * Converts the internal ProtectionStatisticsReportChanged event into the contract event of the
 * same name, copying the TotalFilesScanned and TotalWebsitesBlocked counts unchanged. The contract
 * type comes from the ProtectionStatus namespace, not RealtimeProtection.
 */
using ContractEvents = Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events.Mappers;

public class RealtimeProtectionStatisticsReportChangedMapper
    : EventMapper<ProtectionStatisticsReportChanged, ContractEvents.ProtectionStatisticsReportChanged>
{
    protected override ContractEvents.ProtectionStatisticsReportChanged MapInternal(ProtectionStatisticsReportChanged @event)
    {
        return new ContractEvents.ProtectionStatisticsReportChanged
        {
            TotalFilesScanned = @event.TotalFilesScanned,
            TotalWebsitesBlocked = @event.TotalWebsitesBlocked
        };
    }
}
