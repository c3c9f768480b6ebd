/*
 * Listens for changes to realtime protection, net protection, scheduled scans and protection
 * state, and after any of them republishes a full protection status snapshot. Every handler
 * ignores its message and cancellation token and runs the same routine. That routine sends a
 * parameterless query through the mediator, copies the response into a
 * ProtectionStatusChangedAvRedesign event and publishes it on the same aggregator the instance
 * subscribed to.
 */
using MediatR;
using Calvelix.AntivirusService.Features.ProtectionStatus.Events;
using Calvelix.AntivirusService.Features.ProtectionStatus.Queries;
using Calvelix.Messaging;
using ProtectionStatusChanged_AV_Redesign = Calvelix.AntivirusService.Features.ProtectionStatus.Events.ProtectionStatusChangedAvRedesign;
using ProtectionStatusQuery_AvRedesign = Calvelix.AntivirusService.Features.ProtectionStatus.Queries.ProtectionStatusQueryAvRedesign;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Managers;

public class ProtectionStatusNotificationManagerAvRedesign :
    IHandle<Features.RealtimeProtection.Events.RealtimeProtectionChanged>,
    IHandle<Features.NetProtection.Events.NetProtectionChanged>,
    IHandle<Features.ScheduledScans.Events.ScheduledScanUpdated>,
    IHandle<Events.ProtectionStateChanged>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IMediator _mediator;

    public ProtectionStatusNotificationManagerAvRedesign(IEventAggregator eventAggregator, IMediator requestSender)
    {
        _eventAggregator = eventAggregator;
        _mediator = requestSender;

        // The instance subscribes itself here, so it only reacts to events published after it has
        // been constructed.
        _eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(Features.RealtimeProtection.Events.RealtimeProtectionChanged message, CancellationToken cancellationToken)
        => NotifyProtectionStatusChanged();

    public Task HandleAsync(Features.NetProtection.Events.NetProtectionChanged message, CancellationToken cancellationToken)
        => NotifyProtectionStatusChanged();

    public Task HandleAsync(Features.ScheduledScans.Events.ScheduledScanUpdated message, CancellationToken cancellationToken)
        => NotifyProtectionStatusChanged();

    public Task HandleAsync(Events.ProtectionStateChanged message, CancellationToken cancellationToken)
        => NotifyProtectionStatusChanged();

    private async Task NotifyProtectionStatusChanged()
    {
        // The query carries nothing from the triggering message, so the snapshot reflects whatever
        // state the query's handler reads; no cancellation token is passed, so this send cannot be
        // cancelled by the callers.
        ProtectionStatusQueryResponse protectionStatusQueryResult = await _mediator.Send(new ProtectionStatusQuery_AvRedesign());
        // ProtectionState is converted with an explicit cast; for enum types that cast keeps the
        // underlying number, so the members of both types must line up by value.
        ProtectionStatusChanged_AV_Redesign @event = new()
        {
            IsRealtimeProtectionOn = protectionStatusQueryResult.IsRealtimeProtectionOn,
            IsWebProtectionOn = protectionStatusQueryResult.IsWebProtectionOn,
            IsScheduledQuickScanOn = protectionStatusQueryResult.IsScheduledQuickScanOn,
            IsScheduledFullScanOn = protectionStatusQueryResult.IsScheduledFullScanOn,
            ProtectionState = (Contracts.ProtectionStatus.Models.ProtectionStateAvRedesign)protectionStatusQueryResult.ProtectionState
        };

        await _eventAggregator.PublishAsync(@event);
    }
}
