/*
 * Gives hub clients access to protection statistics by forwarding each call to MediatR: a refresh
 * becomes a RefreshProtectionStatisticsCommand, and a read becomes a ProtectionStatisticsQuery
 * whose handler's response is returned unchanged.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Hubs;
using Calvelix.AntivirusService.Contracts.ProtectionStatistics.Models;
using Calvelix.AntivirusService.Features.ProtectionStatistics.Commands;
using Calvelix.AntivirusService.Features.ProtectionStatistics.Queries;

namespace Calvelix.AntivirusService.Features.ProtectionStatistics.Hubs;

public class ProtectionStatisticsHub : IProtectionStatisticsHubServer
{
    private readonly IMediator _mediator;

    public ProtectionStatisticsHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Completes once the command's handler has published its refresh event.
    /// </summary>
    public async Task RefreshStatistics()
    {
        await _mediator.Send(new RefreshProtectionStatisticsCommand());
    }

    public async Task<ProtectionStatisticsResponse> GetCurrentStatistics()
    {
        return await _mediator.Send(new ProtectionStatisticsQuery());
    }
}
