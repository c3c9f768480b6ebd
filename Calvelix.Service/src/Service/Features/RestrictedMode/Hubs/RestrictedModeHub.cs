/*
 * Implements IRestrictedModeHub by turning each incoming update model into the matching MediatR
 * command and sending it, so the command handlers do the repository writes.
 */
using MediatR;

using Calvelix.Service.Features.RestrictedMode.Commands;
using Calvelix.ServiceContracts.RestrictedMode.Hubs;
using Calvelix.ServiceContracts.RestrictedMode.Models;

namespace Calvelix.Service.Features.RestrictedMode.Hubs;

public class RestrictedModeHub : IRestrictedModeHub
{
    private readonly IMediator _mediator;

    public RestrictedModeHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task UpdateAvailableDomain(AvailableDomainUpdateModel availableDomain)
    {
        // Send is awaited, so the hub call finishes only after the handler has, and handler
        // exceptions reach the hub's caller.
        await _mediator.Send(new UpdateAvailableDomainCommand
        {
            HostName = availableDomain.HostName,
            Url = availableDomain.Url,
            IsProxy = availableDomain.IsProxy
        });
    }

    public async Task UpdateRestrictedMode(RestrictedModeUpdateModel restrictedMode)
    {
        await _mediator.Send(new UpdateRestrictedModeCommand
        {
            IsNoBordersEnabled = restrictedMode.IsNoBordersEnabled
        });
    }
}
