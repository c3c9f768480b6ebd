/*
 * Keeps the published protection status current. Whenever realtime protection, net protection, a
 * scheduled scan or the overall protection state changes, it queries the full status again and
 * publishes it as a ProtectionStatusChanged event, the type that ProtectionStatusChangedMapper
 * turns into a contract message. The incoming event's content is never read; each event only
 * triggers a fresh query.
 */
using MediatR;

using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.ProtectionStatus.Events;
using Calvelix.AntivirusService.Features.ProtectionStatus.Queries;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Managers;

public class ProtectionStatusNotificationManager :
    IHandle<RealtimeProtectionChanged>,
    IHandle<NetProtectionChanged>,
    IHandle<ScheduledScanUpdated>,
    IHandle<ProtectionStateChanged>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IMediator _mediator;

    public ProtectionStatusNotificationManager(IEventAggregator eventAggregator, IMediator requestSender)
    {
        _eventAggregator = eventAggregator;
        _mediator = requestSender;
        // Subscribing in the constructor means this instance starts receiving the four event types
        // as soon as it is created.
        _eventAggregator.Subscribe(this, true);
    }

    public Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        return NotifyProtectionStatusChanged();
    }

    public Task HandleAsync(NetProtectionChanged message, CancellationToken cancellationToken)
    {
        return NotifyProtectionStatusChanged();
    }

    public Task HandleAsync(ScheduledScanUpdated message, CancellationToken cancellationToken)
    {
        return NotifyProtectionStatusChanged();
    }

    public Task HandleAsync(ProtectionStateChanged message, CancellationToken cancellationToken)
    {
        return NotifyProtectionStatusChanged();
    }

    private async Task NotifyProtectionStatusChanged()
    {
        // The status is read again rather than taken from the event, so the published message
        // reflects every change up to the time of the query, not just the one that triggered it.
        var status = await _mediator.Send(new ProtectionStatusQuery());

        var message = new ProtectionStatusChanged
        {
            IsRealtimeProtectionOn = status.IsRealtimeProtectionOn,
            IsWebProtectionOn = status.IsWebProtectionOn,
            IsScheduledQuickScanOn = status.IsScheduledQuickScanOn,
            IsScheduledFullScanOn = status.IsScheduledFullScanOn,
            ProtectionState = status.ProtectionState,
            RealtimeProtectionStatus = status.RealtimeProtectionStatus,
            IsScanNeeded = status.IsScanNeeded,
            LastCompletedScanEndTime = status.LastCompletedScanEndTime
        };

        await _eventAggregator.PublishAsync(message);
    }
}
