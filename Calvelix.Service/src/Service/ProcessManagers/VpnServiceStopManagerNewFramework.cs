/*
 * Disconnects the VPN when the service stops. The constructor subscribes the instance to the event
 * aggregator. When VpnServiceStopped arrives, it sends a DisconnectCommand through MediatR with a
 * shut-down intent and the regular reason. Any failure is logged and not rethrown.
 */
using JetBrains.Annotations;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Commands;
using Calvelix.ServiceContracts;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.ProcessManagers;

[UsedImplicitly]
public class VpnServiceStopManagerNewFramework : IHandle<VpnServiceStopped>
{
    private readonly IMediator _mediator;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public VpnServiceStopManagerNewFramework(IEventAggregator eventAggregator, IMediator mediator)
    {
        _mediator = mediator;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(VpnServiceStopped message, CancellationToken cancellationToken)
    {
        // The catch also takes OperationCanceledException, so a cancelled stop is logged as a
        // failure rather than propagated.
        try
        {
            await _mediator.Send(new DisconnectCommand
            {
                ConnectionChangeIntent = ConnectionChangeIntent.ShutDown,
                ConnectionReason = ConnectionReason.Regular
            }, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to disconnect from vpn on service stop");
        }
    }
}
