/*
 * Copies the file name, number and percentage from the internal scan-statistics event into the
 * contract event of the same name, field by field.
 */
using Calvelix.AntivirusService.Messaging;
using ScanStatisticsChangedEvent = Calvelix.AntivirusService.Contracts.Scanning.Events.ScanStatisticsChanged;

namespace Calvelix.AntivirusService.Features.Scanning.Events.Mappers;

public class ScanStatisticsChangedMapper : EventMapper<ScanStatisticsChanged, ScanStatisticsChangedEvent>
{
    protected override ScanStatisticsChangedEvent MapInternal(ScanStatisticsChanged @event)
    {
        return new ScanStatisticsChangedEvent()
        {
            FileName = @event.FileName,
            Number = @event.Number,
            Percentage = @event.Percentage
        };
    }
}
