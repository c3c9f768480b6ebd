/*
 * Converts the internal ScheduledScanUpdated event into the ScanScheduleUpdated contract message.
 * It copies the scan id, scan type, days, hour, minute and enabled flag one-to-one, with no
 * transformation.
 */
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events.Mappers;

public class ScheduledScanUpdatedMapper : EventMapper<ScheduledScanUpdated, ScanScheduleUpdated>
{
    protected override ScanScheduleUpdated MapInternal(ScheduledScanUpdated @event)
    {
        return new ScanScheduleUpdated
        {
            ScheduledScanId = @event.ScheduledScanId,
            ScanType = @event.ScanType,
            Days = @event.Days,
            Hour = @event.Hour,
            Minute = @event.Minute,
            IsEnabled = @event.IsEnabled
        };
    }
}
