/*
 * Turns webcam protection on or off and keeps the stored flag, the webcam driver's registry
 * entries and listeners in step. Enable and disable each do three things in order. They change the
 * driver registration and restart every webcam, save the new flag in the privacy settings
 * repository, and publish WebcamProtectionFeatureStatusChanged. All public methods share one
 * AsyncLock, so a check and the change that follows it cannot interleave with another call.
 */
using TelleRen.DeviceCommunication.Webcam.Management;
using TelleRen.DeviceCommunication.Webcam.Setup;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Messaging.Events.WebcamProtection;
using Calvelix.Messaging;
using Calvelix.Utilities;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.WebcamProtection.Feature;

public class WebcamProtectionFeatureManager : IWebcamProtectionFeatureManager
{
    private readonly IPrivacySettingsRepository _privacySettingsRepository;
    private readonly IWebcamDriverSetup _webcamDriverSetup;
    /// <summary>
    /// One lock per instance serialises IsFeatureEnabled, EnableFeature and DisableFeature against
    /// each other.
    /// </summary>
    private readonly AsyncLock _lock = new AsyncLock();
    private readonly IEventAggregator _eventAggregator;
    private readonly IWebcamDeviceManager _webcamDeviceManager;

    public WebcamProtectionFeatureManager(IPrivacySettingsRepository privacySettingsRepository, IWebcamDriverSetup webcamDriverSetup, IEventAggregator eventAggregator, IWebcamDeviceManager webcamDeviceManager)
    {
        _privacySettingsRepository = privacySettingsRepository;
        _webcamDriverSetup = webcamDriverSetup;
        _eventAggregator = eventAggregator;
        _webcamDeviceManager = webcamDeviceManager;
    }

    public async Task<bool> IsFeatureEnabled()
    {
        using (await _lock.LockAsync())
        {
            return await IsWebcamProtectionFeatureEnabled();
        }
    }

    public async Task EnableFeature()
    {
        using (await _lock.LockAsync())
        {
            // Calling enable when the stored flag is already true returns without touching the
            // driver or publishing an event.
            if (await IsWebcamProtectionFeatureEnabled())
            {
                return;
            }

            if (IsDriverInstalled())
            {
                InstallDriver();
            }

            // The flag is saved before the status event is published.
            await SetIsWebcamProtectionFeatureEnabled(true);
            await SetWebcamProtectionFeatureStatus(true);
        }
    }

    public async Task DisableFeature()
    {
        using (await _lock.LockAsync())
        {
            // Disabling an already disabled feature is likewise a no-op with no event.
            if (await IsWebcamProtectionFeatureDisabled())
            {
                return;
            }

            if (IsDriverInstalled())
            {
                UninstallDriver();
            }
                
            await SetIsWebcamProtectionFeatureEnabled(false);
            await SetWebcamProtectionFeatureStatus(false);
        }
    }

    private void InstallDriver()
    {
        _webcamDriverSetup.AddToRegistries();
        // Both install and uninstall restart every webcam after changing the driver registry
        // entries.
        _webcamDeviceManager.RestartAllWebcams();
    }

    private void UninstallDriver()
    {
        _webcamDriverSetup.RemoveFromRegistries();
        _webcamDeviceManager.RestartAllWebcams();
    }

    private bool IsDriverInstalled()
    {
        return _webcamDriverSetup.IsInstalled();
    }

    private async Task<bool> IsWebcamProtectionFeatureDisabled()
    {
        return !await IsWebcamProtectionFeatureEnabled();
    }

    private Task<bool> IsWebcamProtectionFeatureEnabled()
    {
        return _privacySettingsRepository.IsWebcamProtectionFeatureEnabled();
    }

    private Task SetIsWebcamProtectionFeatureEnabled(bool enabled)
    {
        return _privacySettingsRepository.SetIsWebcamProtectionFeatureEnabled(enabled);
    }

    private Task SetWebcamProtectionFeatureStatus(bool enabled)
    {
        return _eventAggregator.PublishAsync(new WebcamProtectionFeatureStatusChanged(enabled));
    }
}
