/*
 * Decides whether a named feature is on by looking up its experiment and testing whether the
 * variant equals B, ignoring case.
 */
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;

namespace Calvelix.Service.Features.FeaturesAvailability.Queries.Handlers;

public class FeatureAvailabilityQueriesHandler: IRequestHandler<IsFeatureEnabledQuery, bool>
{
    private const string VariantB = "B";
    private readonly IExperimentRepository _experimentRepository;
        
    public FeatureAvailabilityQueriesHandler(IExperimentRepository experimentRepository)
    {
        _experimentRepository = experimentRepository;
    }
    
    public async Task<bool> Handle(IsFeatureEnabledQuery request, CancellationToken cancellationToken)
    {
        var experiment = await _experimentRepository.GetExperiment(request.FeatureName);
        // A missing experiment or a null variant makes this compare null with "B", which gives
        // false. A variant of "b" counts as enabled.
        return string.Equals(experiment?.Variant, VariantB, StringComparison.OrdinalIgnoreCase);
    }
}
