/*
 * Carries out the antivirus onboarding actions for the usability-fixes flow. It keeps the same
 * availability and already-onboarded checks as the standard antivirus service. CompletionStatus
 * becomes Completed when a quick scan is started or the installation is launched, not when
 * preferences are chosen. Choosing preferences does nothing here, and there is no event
 * aggregator, so no preference message is published.
 */
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services.Antivirus.UsabilityFixes;

public class AntivirusOnboardingUsabilityFixesService : IAntivirusOnboardingService
{
    private readonly IAntivirusSetupProcessManager _processManager;
    private readonly IScanClient _scanClient;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;

    public AntivirusOnboardingUsabilityFixesService(
        IAntivirusSetupProcessManager processManager, 
        IScanClient scanClient,
        IFeatureAvailabilityProvider featureAvailabilityProvider, 
        IRealtimeProtectionClient realtimeProtectionClient)
    {
        _processManager = processManager;
        _scanClient = scanClient;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _realtimeProtectionClient = realtimeProtectionClient;
    }
        
    /// <summary>
    /// Keeps the enum's default value until a scan start or installation launch sets it to
    /// Completed.
    /// </summary>
    public ProductOnboardingCompletionStatus CompletionStatus { get; private set; }
        
    public async Task<OnboardingProductDetails> GetProductDetails()
    {
        bool isAvailable = await IsFeatureAvailable();
        bool isAlreadyOnboarded = await CheckIsAntivirusOnboarded();

        return new OnboardingProductDetails
        {
            IsAvailable = isAvailable,
            ProductName = "Antivirus",
            IsAlreadyOnboarded = isAlreadyOnboarded
        };
    }
        
    /// <summary>
    /// While setup is in progress, neither the scan nor the status changes. If StartQuickScan
    /// throws, the line that sets Completed is never reached.
    /// </summary>
    public async Task StartQuickScanIfSetupNotInProgress()
    {
        if (_processManager.IsSetupInProgress)
        {
            return;
        }

        await _scanClient.StartQuickScan();
        CompletionStatus = ProductOnboardingCompletionStatus.Completed;
    }
        
    public Task StartAntivirusInstallation()
    {
        _processManager.StartOnboardingInstallProcess().Forget();;
        // Completed is set as soon as the install is launched, before it finishes, because the
        // launch is not awaited.
        CompletionStatus = ProductOnboardingCompletionStatus.Completed;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Unlike the standard antivirus service, this does not check IsSetupInProgress first, so it
    /// reports IsSetupRequired even while setup runs.
    /// </summary>
    public async Task<bool> ShouldStartSetup()
    {
        return await _processManager.IsSetupRequired();
    }

    /// <summary>
    /// All three flags are ignored, and CompletionStatus is left unchanged.
    /// </summary>
    public Task CompleteStepWithPreferences(
        bool shouldStartNetProtection,
        bool shouldStartRealtimeProtection,
        bool shouldStartScheduledScans)
    {
        return Task.CompletedTask;
    }
        
    private async Task<bool> IsFeatureAvailable()
    {
        return await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);
    }
        
    /// <summary>
    /// Onboarded requires setup to be unnecessary and realtime protection status to be anything but
    /// Off; the realtime client is asked only in the first case.
    /// </summary>
    private async Task<bool> CheckIsAntivirusOnboarded()
    {
        if (await _processManager.IsSetupRequired())
        {
            return false;
        }
            
        var protectionStatus = await _realtimeProtectionClient.GetRealtimeProtectionStatus();
        return protectionStatus.ValueOrDefault is not RealtimeProtectionStatus.Off;
    }
}
