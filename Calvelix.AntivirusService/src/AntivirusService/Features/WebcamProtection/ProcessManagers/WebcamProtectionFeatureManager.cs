/*
 * Switches the webcam protection feature on or off in response to
 * WebcamProtectionFeatureStatusChanged messages. Both paths take the same async lock, read the
 * persisted enabled flag and return early when it already matches, so repeated or concurrent
 * messages do the work once. When the driver is installed, the registry entries are added or
 * removed and every webcam is restarted. The flag is then saved and WebcamProtectionFeatureEnabled
 * or WebcamProtectionFeatureDisabled is published, which the startup manager turns into a start or
 * stop of the protector.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.DeviceCommunication.Webcam.Setup;
using TelleRen.Persistence.Contracts.WebcamProtection;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.Utilities;
using Calvelix.Messaging;
using TelleRen.DeviceCommunication.Webcam.Management;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
    public class WebcamProtectionFeatureManager : IHandle<WebcamProtectionFeatureStatusChanged>
    {
        private readonly IPrivacySettingsRepository _privacySettingsRepository;
        private readonly IWebcamDriverSetup _webcamDriverSetup;
        private readonly IEventAggregator _eventAggregator;
        private readonly IWebcamDeviceManager _webcamDeviceManager;
        /// <summary>
        /// One lock is shared by enable and disable, so a check of the flag and its update never
        /// interleave with the opposite operation.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        public WebcamProtectionFeatureManager(
            IPrivacySettingsRepository privacySettingsRepository,
            IWebcamDriverSetup webcamDriverSetup,
            IEventAggregator eventAggregator,
            IWebcamDeviceManager webcamDeviceManager)
        {
            _privacySettingsRepository = privacySettingsRepository;
            _webcamDriverSetup = webcamDriverSetup;
            _eventAggregator = eventAggregator;
            _webcamDeviceManager = webcamDeviceManager;
            eventAggregator.Subscribe(this);
        }

        public async Task HandleAsync(WebcamProtectionFeatureStatusChanged message, CancellationToken cancellationToken)
        {
            if (message.IsEnabled)
            {
                await EnableFeature();
            }
            else
            {
                await DisableFeature();
            }
        }

        private async Task EnableFeature()
        {
            using (await _asyncLock.LockAsync())
            {
                var isEnabled = await IsEnabled();
                if (isEnabled)
                {
                    return;
                }

                // Without the driver the registry step is skipped, yet the flag is still saved and
                // the event still published, so the feature counts as enabled either way.
                if (IsInstalled())
                {
                    Enable();
                }

                // The flag is written before the event is published, so handlers of that event,
                // such as the startup manager's check, read the new value.
                await UpdateIsEnabled(true);
                await PublishFeatureEnabled();
            }
        }

        private async Task DisableFeature()
        {
            using (await _asyncLock.LockAsync())
            {
                var isDisabled = await IsDisabled();
                if (isDisabled)
                {
                    return;
                }

                if (IsInstalled())
                {
                    Disable();
                }

                await UpdateIsEnabled(false);
                await PublishFeatureDisabled();
            }
        }

        private void Enable()
        {
            _webcamDriverSetup.AddToRegistries();
            _webcamDeviceManager.RestartAllWebcams();
        }

        private void Disable()
        {
            _webcamDriverSetup.RemoveFromRegistries();
            _webcamDeviceManager.RestartAllWebcams();
        }

        private bool IsInstalled()
        {
            return _webcamDriverSetup.IsInstalled();
        }

        /// <summary>
        /// This is derived from the same persisted flag, so disable returns early exactly when
        /// enable would not.
        /// </summary>
        private async Task<bool> IsDisabled()
        {
            var isEnabled = await IsEnabled();

            return !isEnabled;
        }

        private Task<bool> IsEnabled()
        {
            return _privacySettingsRepository.IsWebcamProtectionFeatureEnabled();
        }

        private Task UpdateIsEnabled(bool enabled)
        {
            return _privacySettingsRepository.SetIsWebcamProtectionFeatureEnabled(enabled);
        }

        private Task PublishFeatureEnabled()
        {
            return _eventAggregator.PublishAsync(new WebcamProtectionFeatureEnabled());
        }

        private Task PublishFeatureDisabled()
        {
            return _eventAggregator.PublishAsync(new WebcamProtectionFeatureDisabled());
        }
    }
}
