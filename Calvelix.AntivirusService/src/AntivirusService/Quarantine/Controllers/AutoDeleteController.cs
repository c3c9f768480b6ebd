/*
 * Turns periodic quarantine auto-deletion on and off, with the stored start timestamp in antivirus
 * settings serving as the only on/off flag. Start records the current UTC time only when no
 * timestamp exists yet, then starts a scheduler built for QuarantineAutoDeleteIntervalPassed at
 * the configured check interval. It then publishes the on state with the stored timestamp. Stop
 * clears the timestamp, stops the scheduler and publishes the off state.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Messaging.Events;
using Calvelix.AntivirusService.Quarantine.CustomQuarantine;
using Calvelix.AntivirusService.Schedule;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Quarantine.Controllers
{
    public class AutoDeleteController : IAutoDeleteController
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimeProvider _timeProvider;
        private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
        private readonly IEventScheduler _eventScheduler;

        public AutoDeleteController(
            IEventAggregator eventAggregator,
            ITimeProvider timeProvider,
            IEventSchedulerFactory eventSchedulerFactory,
            IAntivirusSettingsRepository antivirusSettingsRepository,
            QuarantineOptions quarantineOptions)
        {
            _eventAggregator = eventAggregator;
            _timeProvider = timeProvider;
            _antivirusSettingsRepository = antivirusSettingsRepository;
            // The scheduler is created once per controller, so repeated Start and Stop calls reuse
            // the same instance.
            _eventScheduler =
                eventSchedulerFactory.CreateNew<QuarantineAutoDeleteIntervalPassed>(
                    quarantineOptions.AutoDeleteCheckInterval);
        }

        /// <summary>
        /// No state is cached; every call reads the repository again.
        /// </summary>
        public Task<bool> IsOn() => IsOnAsync();

        public async Task Start()
        {
            var isOn = await IsOnAsync();

            // If previously stopped should update as we are starting only now
            if (!isOn)
            {
                var startDateTime = _timeProvider.NowUtc();
                await SaveQuarantineAutoDeleteStartedAt(startDateTime);
            }

            // The value is read back instead of reusing startDateTime, so a Start while already on
            // keeps and publishes the original time: if it was started yesterday, yesterday's
            // timestamp is sent.
            var currentStartedAt = await _antivirusSettingsRepository.GetQuarantineAutoDeleteStartedAt();

            _eventScheduler.Start();
            await PublishStateChange(isOn: true, currentStartedAt);
        }

        public async Task Stop()
        {
            // The timestamp is cleared first, so IsOn already reports false before the scheduler
            // stops and the event goes out.
            await SaveQuarantineAutoDeleteStartedAt(null);

            _eventScheduler.Stop();
            await PublishStateChange(isOn: false);
        }

        private async Task<bool> IsOnAsync()
        {
            // A null timestamp means off, and any stored value means on.
            return await _antivirusSettingsRepository.GetQuarantineAutoDeleteStartedAt() != null;
        }

        private Task SaveQuarantineAutoDeleteStartedAt(DateTime? startAtTime)
        {
            return _antivirusSettingsRepository.SaveQuarantineAutoDeleteStartedAt(startAtTime);
        }

        /// <summary>
        /// startAtTime defaults to null, so the off event carries no timestamp.
        /// </summary>
        private Task PublishStateChange(bool isOn, DateTime? startAtTime = default)
        {
            return _eventAggregator.PublishAsync(new QuarantineAutoDeleteStateChanged(isOn, startAtTime));
        }
    }
}
