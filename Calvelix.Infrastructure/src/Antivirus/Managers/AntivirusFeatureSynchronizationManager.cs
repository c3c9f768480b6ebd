/*
 * Keeps the antivirus service's feature flags in line with experiments, sending each experiment as
 * a feature that is enabled when its B variant is active. When the service becomes available,
 * every stored experiment is pushed; when experiments change, only those carried by the event are
 * pushed. Both paths take the same async lock, so a full resync and an incremental push never run
 * their updates at the same time.
 */
using Caliburn.Micro;

using Calvelix.AntivirusService.Contracts.FeaturesAvailability.Models;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Managers
{
    public class AntivirusFeatureSynchronizationManager : IHandle<AntivirusServiceAvailabilityChanged>, IHandle<ExperimentsChanged>
    {
        private readonly IFeatureClient _featureClient;
        private readonly IExperimentStorage _experimentStorage;
        private readonly AsyncLock _sync = new();

        public AntivirusFeatureSynchronizationManager(IFeatureClient featureClient, IExperimentStorage experimentStorage)
        {
            _featureClient = featureClient;
            _experimentStorage = experimentStorage;
        }

        public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Loss of availability is ignored, and the next time the service becomes available a
            // full resync runs.
            if (!message.IsAvailable)
            {
                return;
            }

            await UpdateFeatures();
        }

        public async Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
        {
            using (await _sync.LockAsync())
            {
                var featureUpdateModels = message.Experiments.Select(Map).ToArray();
                await _featureClient.UpdateFeatures(featureUpdateModels);
            }
        }

        private async Task UpdateFeatures()
        {
            using (await _sync.LockAsync())
            {
                var allExperiments = await _experimentStorage.GetExperiments();
                var featureUpdateModels = allExperiments.Select(Map).ToArray();
                await _featureClient.UpdateFeatures(featureUpdateModels);
            }
        }

        /// <summary>
        /// For example, an experiment whose B variant is active maps to IsEnabled true under the
        /// experiment's name, and any other variant maps to false.
        /// </summary>
        private static FeatureUpdateModel Map(Domain.Experiments.Models.Experiment experiment)
        {
            return new FeatureUpdateModel
            {
                Name = experiment.ExperimentName,
                IsEnabled = experiment.IsBVariant(),
            };
        }
    }
}
