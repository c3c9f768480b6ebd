/*
 * Entry point for bypasser setup that turns the install check and the install request into MediatR
 * messages.
 */
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Features.Bypasser.Commands;
using Calvelix.Service.Features.Bypasser.Queries;
using Calvelix.ServiceContracts.SplitTunneling;

namespace Calvelix.Service.Features.Bypasser.Hubs;

public class BypasserSetupHub : IBypasserSetupHub
{
    private readonly IMediator _mediator;

    public BypasserSetupHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<bool> IsBypasserInstalled()
    {
        return await _mediator.Send(new IsBypasserInstalledQuery());
    }

    public async Task InstallBypasser()
    {
        var command = new InstallBypasserCommand();
        // Success or failure is not returned here, because the handler reports it through the
        // BypasserInstallationFinished event.
        await _mediator.Send(command);
    }
}
