/*
 * Explains why antivirus setup cannot run on this machine and lets the user skip the product. On
 * activation it reads the compatibility checker's status once, derives an analytics label from it,
 * and fills the reactive Title and Description. The primary command reports "av_skip_setup" with
 * that label and then publishes a skip-product message. Dispose releases the two reactive
 * properties.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Reactive.Bindings;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Infrastructure.Antivirus.Compatibility.Models;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus
{
    public class AntivirusNotSupportedViewModel : OnboardingFeatureBaseViewModel, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;

        /// <summary>
        /// Analytics label derived on activation. It stays null until a status that has a mapping
        /// has been seen.
        /// </summary>
        private string _analyticsLabel;

        public IReactiveProperty<string> Title { get; } = new ReactivePropertySlim<string>();

        public IReactiveProperty<string> Description { get; } = new ReactivePropertySlim<string>();

        public AntivirusNotSupportedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, IAntivirusCompatibilityChecker antivirusCompatibilityChecker) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _eventAggregator = eventAggregator;
            _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        }

        public void Dispose()
        {
            Title.Dispose();
            Description.Dispose();
        }

        public override Task Activate()
        {
            var compatibilityStatus = _antivirusCompatibilityChecker.AntivirusCompatibilityStatus;

            // WindowsVersionUpdateRequired and AcsNotSupported both map to "outdated_os_version".
            // Any unmapped status keeps the previous value, which is null on a first activation.
            _analyticsLabel = compatibilityStatus switch
            {
                AntivirusCompatibilityStatus.WindowsVersionUpdateRequired or AntivirusCompatibilityStatus.AcsNotSupported => "outdated_os_version",
                AntivirusCompatibilityStatus.WindowsVersionNotSupported => "os_not_supported",
                _ => _analyticsLabel
            };

            SetTranslations(compatibilityStatus);

            return Task.CompletedTask;
        }

        public override async Task PrimaryCommand()
        {
            var eventData = new EventData { Action = "av_skip_setup", Label = _analyticsLabel };
            AnalyticsController.TriggerOnboardingEvent(eventData).Forget();

            await _eventAggregator.PublishOnUIThreadAsync(new SkipProductOnboarding());
        }

        private void SetTranslations(AntivirusCompatibilityStatus antivirusCompatibilityStatus)
        {
            // The same two statuses that map to "outdated_os_version" get the ACS texts. Every
            // other status, including WindowsVersionNotSupported, gets the generic unsupported
            // texts.
            bool shouldShowAcsContent = antivirusCompatibilityStatus is AntivirusCompatibilityStatus.AcsNotSupported or AntivirusCompatibilityStatus.WindowsVersionUpdateRequired;

            Title.Value = shouldShowAcsContent ? Texts.DynamicOnboarding_Antivirus_AcsUnsupportedScreen_Title : Texts.DynamicOnboarding_Antivirus_UnsupportedScreen_Title;
            Description.Value = shouldShowAcsContent ? Texts.DynamicOnboarding_Antivirus_AcsUnsupportedScreen_Description : Texts.DynamicOnboarding_Antivirus_UnsupportedScreen_Description;
        }
    }
}
