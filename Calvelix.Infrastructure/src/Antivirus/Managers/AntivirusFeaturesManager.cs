/*
 * Sends experiment changes to the antivirus feature client. Each experiment becomes a feature
 * update named after the experiment and enabled only when the experiment is in its B variant. The
 * whole batch goes out in one UpdateFeatures call.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace Calvelix.Infrastructure.Antivirus.Managers;

public class AntivirusFeaturesManager : IListenExperimentsChanged
{
    private readonly IFeatureClient _featureClient;

    public AntivirusFeaturesManager(IFeatureClient featureClient)
    {
        _featureClient = featureClient;
    }

    /// <summary>
    /// As an async void method, this returns to its caller at the first await, before the features
    /// are updated.
    /// </summary>
    public async void OnExperimentsChanged(IEnumerable<Experiment> experiments)
    {
        var featuresToUpdate = experiments.Select(Map).ToArray();
        await _featureClient.UpdateFeatures(featuresToUpdate);
    }

    private static global::Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models.FeatureUpdateModel Map(
        Experiment experiment)
    {
        return new global::Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models.FeatureUpdateModel
        {
            Name = experiment.ExperimentName,
            IsEnabled = experiment.IsBVariant()
        };
    }
}
