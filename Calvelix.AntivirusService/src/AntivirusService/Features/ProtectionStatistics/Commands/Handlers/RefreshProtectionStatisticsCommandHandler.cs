/*
 * Turns a refresh-statistics command into a ProtectionStatisticsRefreshRequested event on the
 * event aggregator, so the refresh is carried out by whatever subscribes to that event rather than
 * here.
 */
using MediatR;

using Calvelix.Messaging;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;

namespace Calvelix.AntivirusService.Features.ProtectionStatistics.Commands.Handlers;

public class RefreshProtectionStatisticsCommandHandler : IRequestHandler<RefreshProtectionStatisticsCommand>
{
    private readonly IEventAggregator _eventAggregator;

    public RefreshProtectionStatisticsCommandHandler(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(RefreshProtectionStatisticsCommand request, CancellationToken cancellationToken)
    {
        // The command carries nothing that is read, and the handler completes once publishing
        // completes.
        await PublishProtectionStatisticsRefreshRequested();
    }

    private async Task PublishProtectionStatisticsRefreshRequested()
    {
        await _eventAggregator.PublishAsync(new ProtectionStatisticsRefreshRequested());
    }
}
