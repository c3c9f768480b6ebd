/*
 * Applies a batch of experiment updates. Each incoming update model is copied into a persistence
 * Experiment, the whole batch is saved through the repository, and an ExperimentsChanged event is
 * published afterwards.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.Service.Features.FeaturesAvailability.Events;
using Calvelix.Messaging;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;

namespace Calvelix.Service.Features.FeaturesAvailability.Commands.Handlers;

public class UpdateExperimentsCommandHandler: IRequestHandler<UpdateExperimentsCommand>
{
    private readonly IExperimentRepository _experimentRepository;
    private readonly IEventAggregator _eventAggregator;

    public UpdateExperimentsCommandHandler(IExperimentRepository experimentRepository, IEventAggregator eventAggregator)
    {
        _experimentRepository = experimentRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(UpdateExperimentsCommand request, CancellationToken cancellationToken)
    {
        // ToArray runs the mapping once and hands the repository a fixed batch. An empty update
        // array still goes to the repository and still causes the event to be published.
        var experiments = request.ExperimentUpdates.Select(MapToExperiment).ToArray();
        await _experimentRepository.UpdateExperiments(experiments);
        // This runs only after the save has completed. If UpdateExperiments throws, no event is
        // published.
        await _eventAggregator.PublishAsync(new ExperimentsChanged(), cancellationToken);
    }

    /// <summary>
    /// Copies the fields one for one. Name, variant and config are passed through without any
    /// checks.
    /// </summary>
    private static Experiment MapToExperiment(ExperimentUpdateModel update)
    {
        return new Experiment
        {
            Name = update.Name,
            Variant = update.Variant,
            Config = update.Config
        };
    }
}
