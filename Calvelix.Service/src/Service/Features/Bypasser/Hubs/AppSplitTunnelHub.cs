/*
 * Entry point for app-based split tunneling that passes each call on as a MediatR command. Enable
 * packs both IPs, the app list and the reverse flag into one command, and disable sends an empty
 * command.
 */
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Firewall.Features.SharkDivert.Commands;
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Service.Features.Bypasser.Hubs;

public class AppSplitTunnelHub : IAppSplitTunnelHub
{
    private readonly IMediator _mediator;

    public AppSplitTunnelHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task EnableAppSplitTunnel(string mainIp, string tunnelIp, string[] apps, bool isReverse)
    {
        var command = new EnableAppSplitTunnelCommand
        {
            MainIp = mainIp,
            TunnelIp = tunnelIp,
            Apps = apps,
            IsReverse = isReverse
        };
        // Nothing is checked here, so handlers decide how bad input is treated.
        await _mediator.Send(command);
    }

    public async Task DisableAppSplitTunnel()
    {
        await _mediator.Send(new DisableAppSplitTunnelCommand());
    }
}
