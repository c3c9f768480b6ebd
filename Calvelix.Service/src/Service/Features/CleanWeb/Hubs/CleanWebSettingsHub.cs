/*
 * Exposes the clean-web setting to hub clients by turning each call into a MediatR request. A
 * write becomes an UpdateCleanWebEnabledCommand and a read becomes a CleanWebEnabledQuery, so the
 * hub holds no state and no repository of its own.
 */
using MediatR;
using Calvelix.Service.Features.CleanWeb.Commands;
using Calvelix.Service.Features.CleanWeb.Queries;
using Calvelix.ServiceContracts.CleanWeb.Hubs;

namespace Calvelix.Service.Features.CleanWeb.Hubs;

public class CleanWebSettingsHub(IMediator mediator) : ICleanWebSettingsHub
{
    private readonly IMediator _mediator = mediator;

    public async Task UpdateIsCleanWebEnabled(bool isEnabled)
    {
        await _mediator.Send(new UpdateCleanWebEnabledCommand { IsCleanWebEnabled = isEnabled });
    }
    
    public async Task<bool> GetIsCleanWebIsEnabled()
    {
        return await _mediator.Send(new CleanWebEnabledQuery());
    }
}
