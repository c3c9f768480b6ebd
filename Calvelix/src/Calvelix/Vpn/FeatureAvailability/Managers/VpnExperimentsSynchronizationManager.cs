/*
 * Pushes the application's experiment assignments to the VPN feature client. A push happens when
 * the experiment set changes and again whenever the VPN service becomes connected. A connected
 * service therefore receives the current list even if it missed an earlier change. Both paths run
 * under one async lock, so two pushes never overlap or interleave.
 */
using System.Collections.Immutable;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Features.FeatureAvailability;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;
using Calvelix.Utilities;

namespace Calvelix.Vpn.FeatureAvailability.Managers;

public class VpnExperimentsSynchronizationManager : IHandle<ExperimentsChanged>, IHandle<VpnServiceAvailabilityChanged>
{
    private readonly IVpnFeatureClient _featureClient;
    private readonly IExperimentStorage _experimentStorage;
    /// <summary>
    /// Shared by both handlers, so a push from the stored list and a push from a change event run
    /// one after the other.
    /// </summary>
    private readonly AsyncLock _sync = new();

    public VpnExperimentsSynchronizationManager(IVpnFeatureClient featureClient, IExperimentStorage experimentStorage) {
        _featureClient = featureClient;
        _experimentStorage = experimentStorage;
    }

    public async Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        using (await _sync.LockAsync())
        {
            await SynchronizeExperiments(message.Experiments);
        }
    }

    /// <summary>
    /// Disconnection events are ignored because there is no service to update. On connection the
    /// stored experiments are read, not taken from an event.
    /// </summary>
    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        if (!message.IsConnected) return;
        using (await _sync.LockAsync())
        {
            var experimentUpdateModels = await _experimentStorage.GetExperiments();
            await SynchronizeExperiments(experimentUpdateModels);
        }
    }

    /// <summary>
    /// ToArray builds the full list before the client call, so the client receives a complete array
    /// that will not be re-enumerated later.
    /// </summary>
    private async Task SynchronizeExperiments(IEnumerable<Experiment> experiments)
    {
        var map = experiments.Select(Map).ToArray();
        await _featureClient.UpdateExperiments(map);
    }

    /// <summary>
    /// Config is converted with ToString when present and passed as null when absent.
    /// </summary>
    private static ExperimentUpdateModel Map(Experiment experiment)
    {
        return new ExperimentUpdateModel
        {
            Name = experiment.ExperimentName,
            Variant = experiment.Variant,
            Config = experiment.Config?.ToString()
        };
    }
}
