/*
 * On VpnServiceStopped, sends a disconnect command through MediatR so an active VPN connection is
 * torn down when the service stops. A failed disconnect is logged and not rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.ServiceContracts;
using Calvelix.Service.Features.VpnConnection.Commands;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.ProcessManagers;

public class VpnServiceStopManager : IHandle<VpnServiceStopped>
{
    private readonly IMediator _mediator;

    public VpnServiceStopManager(IEventAggregator eventAggregator, IMediator mediator)
    {
        _mediator = mediator;
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(VpnServiceStopped message, CancellationToken cancellationToken)
    {
        try
        {
            // The intent combines two flags with bitwise OR, so the command carries both the
            // reconnect-after-protocol-change and shutdown intents at once.
            await _mediator.Send(new DisconnectCommand
            {
                ConnectionChangeIntent = ConnectionChangeIntent.ReconnectAfterProtocolChange | ConnectionChangeIntent.ShutDown,
                ConnectionReason = ConnectionReason.Regular
            }, cancellationToken);
        }
        catch(Exception ex)
        {
            _logger.Error(ex, "Failed to disconnect from vpn on service stop");
        }
    }

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
}
