/*
 * Receives power state updates through the IPowerStateHub contract, logs each one, maps the
 * contract enum to the internal model and sends an UpdatePowerProfileCommand through the mediator.
 */
using System.Threading.Tasks;
using MediatR;
using NLog;
using Calvelix.Service.Common.PowerProfile.Commands;
using Calvelix.Service.Common.PowerProfile.Models.Mappers;
using Calvelix.ServiceContracts.Common.PowerProfile.Hubs;
using Calvelix.ServiceContracts.Common.PowerProfile.Models;

namespace Calvelix.Service.Common.PowerProfile.Hubs;

public class PowerStateHub : IPowerStateHub
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IMediator _mediator;

    public PowerStateHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task UpdatePowerProfile(PowerState state)
    {
        _logger.Info($"Received power event with profile: {state}");
        // ToInternal throws ArgumentOutOfRangeException for any unmapped value, so such a state is
        // logged but never reaches the mediator.
        await _mediator.Send(new UpdatePowerProfileCommand { State = state.ToInternal() });
    }
}
