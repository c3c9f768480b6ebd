/*
 * Runs the screen shown while another antivirus product is present. Activation starts the shared
 * product model's removal check. When the model raises its removal event, the check is stopped,
 * installation starts if the onboarding service says setup is needed, and the flow moves to the
 * next screen. The primary command skips the product with the "another_antivirus_active" analytics
 * label.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Setup.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus
{
    public class AntivirusOtherProductsDetectedViewModel : OnboardingFeatureBaseViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IAntivirusOnboardingService _antivirusOnboardingService;

        public OtherAntivirusProductModel OtherAntivirusProductModel { get; }

        public AntivirusOtherProductsDetectedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, OtherAntivirusProductModel otherAntivirusProductModel, IAntivirusOnboardingService antivirusOnboardingService) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _eventAggregator = eventAggregator;
            OtherAntivirusProductModel = otherAntivirusProductModel;
            _antivirusOnboardingService = antivirusOnboardingService;

            // The handler is an async void lambda, so the model raising the event does not wait
            // for installation or navigation to finish.
            OtherAntivirusProductModel.OtherAntivirusProductsRemoved += async (_, _) => await OnOtherAntivirusProductsRemoved();
        }

        public override Task Activate()
        {
            // The removal check is not awaited, so activation completes at once while checking
            // goes on.
            OtherAntivirusProductModel.StartCheckingForProductRemoval().Forget();
            return Task.CompletedTask;
        }

        public override async Task PrimaryCommand()
        {
            var eventData = new EventData { Action = "av_skip_setup", Label = "another_antivirus_active" };
            AnalyticsController.TriggerOnboardingEvent(eventData).Forget();

            await _eventAggregator.PublishOnUIThreadAsync(new SkipProductOnboarding());
        }

        private async Task OnOtherAntivirusProductsRemoved()
        {
            OtherAntivirusProductModel.StopCheckingForProductRemoval();

            if (await _antivirusOnboardingService.ShouldStartSetup())
            {
                await _antivirusOnboardingService.StartAntivirusInstallation();
            }

            // The next screen is published whether or not installation was started.
            await _eventAggregator.PublishOnUIThreadAsync(new NextScreen(), CancellationToken.None);
        }
    }
}
