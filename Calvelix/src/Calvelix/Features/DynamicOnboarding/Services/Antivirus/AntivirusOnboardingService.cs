/*
 * Carries out the antivirus onboarding actions. It reports whether the feature is available and
 * already onboarded, starts the setup installation or a quick scan, and records the protections
 * the user picked. The setup process manager's IsSetupInProgress flag gates both scanning and the
 * decision to start setup, so nothing new is begun while setup runs. The chosen preferences are
 * first turned into CompletionStatus, the only mutable state here, and then published as an
 * AntivirusProtectionPreferencesSelected message for other listeners.
 */
using Caliburn.Micro;
using TelleRen.Startup.Messages;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services.Antivirus
{
    public class AntivirusOnboardingService : IAntivirusOnboardingService
    {
        private readonly IAntivirusSetupProcessManager _processManager;
        private readonly IScanClient _scanClient;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
        private readonly IRealtimeProtectionClient _realtimeProtectionClient;

        public AntivirusOnboardingService(
            IAntivirusSetupProcessManager processManager,
            IEventAggregator eventAggregator, 
            IScanClient scanClient,
            IFeatureAvailabilityProvider featureAvailabilityProvider, 
            IRealtimeProtectionClient realtimeProtectionClient)
        {
            _processManager = processManager;
            _eventAggregator = eventAggregator;
            _scanClient = scanClient;
            _featureAvailabilityProvider = featureAvailabilityProvider;
            _realtimeProtectionClient = realtimeProtectionClient;
        }
        
        /// <summary>
        /// Keeps the enum's default value until CompleteStepWithPreferences runs; no other method
        /// here assigns it.
        /// </summary>
        public ProductOnboardingCompletionStatus CompletionStatus { get; private set; }
        
        /// <summary>
        /// The two checks are awaited one after the other, not concurrently. IsAlreadyOnboarded
        /// needs both setup to be unnecessary and realtime protection to be not Off.
        /// </summary>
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
        /// While setup is running the method returns without scanning; otherwise it awaits the scan
        /// client's start call.
        /// </summary>
        public async Task StartQuickScanIfSetupNotInProgress()
        {
            if (_processManager.IsSetupInProgress)
            {
                return;
            }

            await _scanClient.StartQuickScan();
        }
        
        public Task StartAntivirusInstallation()
        {
            // The install process is handed to Forget instead of being awaited, so this method's
            // task completes at once and the install outcome is not observed here.
            _processManager.StartOnboardingInstallProcess().Forget();;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false without consulting IsSetupRequired while setup is already in progress;
        /// otherwise it returns what IsSetupRequired reports.
        /// </summary>
        public async Task<bool> ShouldStartSetup()
        {
            var shouldStartSetup = false;
            
            if (!_processManager.IsSetupInProgress)
            {
                shouldStartSetup = await _processManager.IsSetupRequired();
            }
            
            return shouldStartSetup;
        }

        public async Task CompleteStepWithPreferences(
            bool shouldStartNetProtection,
            bool shouldStartRealtimeProtection,
            bool shouldStartScheduledScans)
        {
            var preferences = new AntivirusProtectionStartupPreferences
            {
                ShouldStartNetProtection = shouldStartNetProtection,
                ShouldStartRealtimeProtection = shouldStartRealtimeProtection,
                ShouldStartScheduledScans = shouldStartScheduledScans
            };
            await CompleteStep(preferences);
        }
        
        private async Task CompleteStep(AntivirusProtectionStartupPreferences preferences)
        {
            // The status is set before publishing, so it already reflects the choice when the
            // message handlers run on this thread.
            SetCompletionStatus(preferences);
            await _eventAggregator.PublishOnCurrentThreadAsync(new AntivirusProtectionPreferencesSelected
            {
                ShouldStartNetProtection = preferences.ShouldStartNetProtection,
                ShouldStartRealtimeProtection = preferences.ShouldStartRealtimeProtection,
                ShouldStartScheduledScans = preferences.ShouldStartScheduledScans,
            });
        }
        
        /// <summary>
        /// Realtime protection decides the floor. For example, net true, realtime false and
        /// scheduled true gives NotCompleted whatever the other flags are. With realtime true, the
        /// result is Completed when AreAllProtectionsEnabled is true, otherwise PartiallyCompleted.
        /// </summary>
        private void SetCompletionStatus(AntivirusProtectionStartupPreferences preferences)
        {
            if (preferences.AreAllProtectionsDisabled() || !preferences.ShouldStartRealtimeProtection)
            {
                CompletionStatus = ProductOnboardingCompletionStatus.NotCompleted;
                return;
            }
            
            if (preferences.AreAllProtectionsEnabled())
            {
                CompletionStatus = ProductOnboardingCompletionStatus.Completed;
                return;
            }

            CompletionStatus = ProductOnboardingCompletionStatus.PartiallyCompleted;
        }
        
        private async Task<bool> IsFeatureAvailable()
        {
            return await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);
        }
        
        /// <summary>
        /// The realtime client is queried only when setup is not required. Any status other than
        /// Off counts as onboarded, including whatever ValueOrDefault yields when the result
        /// carries no value.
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
}
