/*
 * Returns a named feature's typed config together with whether its experiment variant is B,
 * ignoring case. It yields null both when no experiment exists and when the stored config does not
 * come back as a TConfig, so the result alone does not show which of the two happened.
 */
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Service.Features.FeaturesAvailability.Models;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;

namespace Calvelix.Service.Features.FeaturesAvailability.Queries.Handlers;

public class GetFeatureWithConfigQueryHandler<TConfig>: IRequestHandler<FeatureWithConfigQuery<TConfig>, FeatureWithConfig<TConfig>?>
    where TConfig : class
{
    private const string VariantB = "B";
    private readonly IExperimentRepository _experimentRepository;
        
    public GetFeatureWithConfigQueryHandler(IExperimentRepository experimentRepository)
    {
        _experimentRepository = experimentRepository;
    }

    public async Task<FeatureWithConfig<TConfig>?> Handle(FeatureWithConfigQuery<TConfig> request, CancellationToken cancellationToken)
    {
        var experiment = await _experimentRepository.GetExperiment(request.FeatureName);
        if (experiment is null)
        {
            return null;
        }

        // A config that deserializes to null ends the query here, before the variant is ever
        // looked at.
        var config = experiment.Config.DeserializeObjectOrDefault<TConfig>();
        if (config is null)
        {
            return null;
        }
            
        // An experiment whose config parses but whose variant is not B still returns a result,
        // with IsEnabled set to false.
        var isFeatureActive = string.Equals(experiment.Variant, VariantB, StringComparison.OrdinalIgnoreCase);
        return new FeatureWithConfig<TConfig>
        {
            Config = config,
            IsEnabled = isFeatureActive
        };
    }
}
