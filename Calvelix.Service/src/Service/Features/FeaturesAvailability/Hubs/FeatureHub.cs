/*
 * Hub entry point that wraps experiment updates, unchanged, in an UpdateExperimentsCommand and
 * returns the mediator's send task. Awaiting that task covers both the save and the event
 * publication.
 */
using System.Threading.Tasks;
using MediatR;
using Calvelix.ServiceContracts.FeaturesAvailability.Hubs;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;
using Calvelix.Service.Features.FeaturesAvailability.Commands;

namespace Calvelix.Service.Features.FeaturesAvailability.Hubs;

public class FeatureHub(IMediator mediator) : IFeatureHub
{
    private readonly IMediator _mediator = mediator;

    public Task UpdateExperiments(ExperimentUpdateModel[] experimentUpdates)
    {
        return _mediator.Send(new UpdateExperimentsCommand
        {
            ExperimentUpdates = experimentUpdates
        });
    }
}
