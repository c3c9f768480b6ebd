/*
 * Answers the diagnostics hub's feature status call. It sends a feature status query through
 * MediatR and copies the resulting label-to-flag map into the contract DTO.
 */
using Calvelix.AntivirusService.Contracts.Diagnostics.Hubs;
using Calvelix.AntivirusService.Contracts.Diagnostics.Models;
using MediatR;
using Dtos = Calvelix.AntivirusService.Contracts.Diagnostics.Models;
using Queries = Calvelix.AntivirusService.Features.Diagnostics.Queries;

namespace Calvelix.AntivirusService.Features.Diagnostics.Hubs;

public class DiagnosticsHub : IDiagnosticsHubServer
{
    private readonly IMediator _mediator;

    public DiagnosticsHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<Dtos::FeatureStatus> GetFeatureStatus()
    {
        var result = await _mediator.Send(new Queries::FeatureStatusInfoQuery());
        return new Dtos::FeatureStatus
        {
            // The handler shown always fills Features, and the null-forgiving operator relies on
            // that.
            Features = result.Features!,
        };
    }
}
