/*
 * Switches realtime on-access scanning on, off or into a snoozed state, keeping the stored
 * protection status in step with the scanner. TurnOn, TurnOff and Snooze each log, write the new
 * status through the settings repository, and then drive the on-access scanner, so the status is
 * written before the scanner call. TurnOffWithoutPersisting stops the scanner but leaves the
 * stored status unchanged. TurnOn first checks whether the subscription has expired. If it has,
 * TurnOn publishes a RealtimeProtectionStartFailed event and does nothing else. Otherwise it
 * initializes the engine's on-access side on demand before scanning starts.
 */
using System;
using System.Threading.Tasks;
using NLog;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.AntivirusService.RealtimeProtection.Events;
using Calvelix.AntivirusService.Subscription;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.RealtimeProtection.Controllers
{
    public class RealtimeProtectionController : IRealtimeProtectionController
    {
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        private readonly IOnAccessScanner _onAccessScanner;
        private readonly IEngineControl _engineControl;
        private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
        private readonly IAntivirusSubscriptionExpirationInfoProvider _subscriptionExpirationInfoProvider;
        private readonly ITimeProvider _timeProvider;
        private readonly IEventAggregator _eventAggregator;

        public RealtimeProtectionController(
            IOnAccessScanner onAccessScanner,
            IEngineControl engineControl,
            IAntivirusSettingsRepository antivirusSettingsRepository,
            IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
            ITimeProvider timeProvider,
            IEventAggregator eventAggregator)
        {
            _onAccessScanner = onAccessScanner;
            _engineControl = engineControl;
            _antivirusSettingsRepository = antivirusSettingsRepository;
            _subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;
            _timeProvider = timeProvider;
            _eventAggregator = eventAggregator;
        }

        public async Task TurnOn()
        {
            s_logger.Info("Turning Realtime protection on");

            var isSubscriptionExpired = await _subscriptionExpirationInfoProvider.IsExpired();

            if (isSubscriptionExpired)
            {
                s_logger.Info("Will not turn the Realtime protection on since the subscription is expired");
                // This path neither saves a status nor starts the scanner, and it returns
                // normally, so callers learn of the refusal through this event rather than an
                // exception.
                await _eventAggregator.PublishAsync(new RealtimeProtectionStartFailed());
            }
            else
            {
                // The helper logs and swallows initialization failures, so the status is still
                // saved as On and StartAsync still runs even when the engine failed to initialize.
                await EnsureEngineIsInitializedAsync();

                await _antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.On);

                await _onAccessScanner.StartAsync();
            }
        }

        public async Task TurnOff()
        {
            s_logger.Info("Turning Realtime protection off");

            await _antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.TurnedOff);

            await _onAccessScanner.StopAsync();
        }

        /// <summary>
        /// Unlike TurnOff, this does not write TurnedOff, so whatever status was saved earlier
        /// stays in the settings repository.
        /// </summary>
        public async Task TurnOffWithoutPersisting()
        {
            s_logger.Info("Turning Realtime protection off");

            await _onAccessScanner.StopAsync();
        }

        public async Task Snooze(TimeSpan? snoozeTime)
        {
            s_logger.Info($"Snoozing Realtime protection {snoozeTime}");

            await _antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.Snoozed);

            // The snooze start time comes from the injected time provider in UTC. The snoozeTime
            // value is saved and passed on unchanged, including when it is null.
            await _antivirusSettingsRepository
                .SaveCurrentSnoozeInfo(new Contracts.Models.Persistence.SnoozeInfo { SnoozedAt = _timeProvider.NowUtc(), SnoozedFor = snoozeTime });

            await _onAccessScanner.SnoozeAsync(snoozeTime);
        }

        private async Task EnsureEngineIsInitializedAsync()
        {
            // The engine's own flag guards this call, so repeated TurnOn calls initialize the
            // engine only while it reports on-access as not yet initialized.
            if(!_engineControl.IsOnAccessInitialized)
            {
                try
                {
                    await _engineControl.InitializeOnAccess();
                }
                catch(Exception ex)
                {
                    s_logger.Error(ex, "Failed to initialize antivirus for On Access (a driver issue)");
                }
            }
        }
    }
}
