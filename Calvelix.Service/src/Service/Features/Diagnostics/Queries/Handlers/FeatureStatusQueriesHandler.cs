/*
 * Answers the diagnostics status query by sending four separate mediator queries and folding their
 * yes/no answers into a dictionary keyed by display label. Each private helper turns one query's
 * reply into a boolean: the VPN and web content blocker replies are reduced to a single state
 * check, and the other two are passed through as they are.
 */
using MediatR;
using Calvelix.Service.Features.CleanWeb.Queries;
using Calvelix.Service.Features.Diagnostics.Models;
using Calvelix.Service.Features.KillSwitch.Queries;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Queries;
using Calvelix.Service.Features.WebContentBlocker.Queries;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.Features.Diagnostics.Queries.Handlers;

public class FeatureStatusQueriesHandler(IMediator mediator)
    : IRequestHandler<FeatureStatusInfoQuery, FeatureStatus>
{
    private readonly IMediator _mediator = mediator;

    public async Task<FeatureStatus> Handle(FeatureStatusInfoQuery request, CancellationToken cancellationToken)
    {
        // Each helper is called here before anything is awaited, so all four queries are started
        // up front and none waits for another to finish.
        var tasks = new (string, Task<bool>)[]
        {
            ("Vpn connection", IsVpnConnectionEnabled()),
            ("Kill switch", IsKillSwitchEnabled()),
            ("Clean web", IsCleanWebEnabled()),
            ("Web content blocker", IsWcbEnabled()),
        };

        // If any query throws, awaiting WhenAll rethrows and no status is built. Reading Result
        // below does not block, because every task has completed by this point.
        await Task.WhenAll(tasks.Select(a => a.Item2));

        return new FeatureStatus
        {
            Features = tasks.ToDictionary(a => a.Item1, a => a.Item2.Result)
        };
    }
    
    private async Task<bool> IsVpnConnectionEnabled()
    {
        var state = await _mediator.Send(new VpnConnectionStateQuery());
        // Only VpnState.Connected counts as enabled. Every other state yields false.
        return state.VpnState == VpnState.Connected;
    }
    
    private async Task<bool> IsKillSwitchEnabled()
    {
        return await _mediator.Send(new IsKillSwitchEnabledQuery());
    }
        
    private async Task<bool> IsCleanWebEnabled()
    {
        return await _mediator.Send(new CleanWebEnabledQuery());
    }
    
    private async Task<bool> IsWcbEnabled()
    {
        var state = await _mediator.Send(new WebContentBlockerStateQuery());
        return state.IsEnabled;
    }
}
