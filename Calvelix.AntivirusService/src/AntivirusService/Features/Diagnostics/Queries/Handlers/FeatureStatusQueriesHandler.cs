/*
 * Builds the diagnostics feature map by running three MediatR queries at the same time: realtime
 * protection, web protection and scan in progress. Each result becomes a boolean keyed by a
 * display label.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.Diagnostics.Models;
using Calvelix.AntivirusService.Features.NetProtection.Queries;
using Calvelix.AntivirusService.Features.RealtimeProtection.Queries;
using Calvelix.AntivirusService.Features.Scanning.Queries;

namespace Calvelix.AntivirusService.Features.Diagnostics.Queries.Handlers;

public class FeatureStatusQueriesHandler : IRequestHandler<FeatureStatusInfoQuery, FeatureStatus>
{
    private readonly IMediator _mediator;

    public FeatureStatusQueriesHandler(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<FeatureStatus> Handle(FeatureStatusInfoQuery request, CancellationToken cancellationToken)
    {
        // Each helper is called while building the array, so all three queries start before any is
        // awaited.
        var tasks = new[]
        {
            ("Realtime protection", GetIsRealtimeProtectionEnabled()),
            ("Web protection", GetIsNetProtectionEnabled()),
            ("Scan in progress", GetIsScanInProgress()),
        };

        // Once WhenAll finishes, every task has completed, so Result below does not block. If any
        // query fails, the exception propagates and no status is returned.
        await Task.WhenAll(tasks.Select(t => t.Item2));

        // Keys are the fixed labels above, for example "Web protection" maps to false unless the
        // status is On.
        return new FeatureStatus
        {
            Features = tasks.ToDictionary(t => t.Item1, t => t.Item2.Result),
        };
    }

    private async Task<bool> GetIsNetProtectionEnabled()
    {
        var result = await _mediator.Send(new NetProtectionStatusQuery());
        // Any status other than On counts as disabled.
        return result == NetProtectionStatus.On;
    }

    private async Task<bool> GetIsRealtimeProtectionEnabled()
    {
        var result = await _mediator.Send(new RealtimeProtectionStatusQuery());
        // As with web protection, only On counts as enabled.
        return result == RealtimeProtectionStatus.On;
    }

    private async Task<bool> GetIsScanInProgress()
    {
        return await _mediator.Send(new IsScanInProgressQuery());
    }
}
