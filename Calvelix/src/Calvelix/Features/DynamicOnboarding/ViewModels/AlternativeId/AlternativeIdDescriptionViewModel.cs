/*
 * Drives the intro screen of the alternative-ID step. The primary command asks the onboarding
 * service to generate an alternative ID. On success it moves to the next screen; on failure it
 * shows a warning dialog. IsBusy turns away repeat presses until that call returns. The secondary
 * command normally skips the product, but if an alternative-ID email is already active it
 * completes all product onboarding instead. Each command sends an "altid_intro_screen" analytics
 * event.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId
{
    public class AlternativeIdDescriptionViewModel : OnboardingFeatureBaseViewModel
    {
        private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;
        private readonly IDialogNotifier _dialogNotifier;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Backing field for IsBusy. It is set before the generation request and cleared after its
        /// result has been handled.
        /// </summary>
        private bool _isBusy;

        public AlternativeIdDescriptionViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, IAlternativeIdOnboardingService alternativeIdOnboardingService, IDialogNotifier dialogNotifier) : base(eventAggregator, analyticsController, onboardingScreenService)
        {
            _alternativeIdOnboardingService = alternativeIdOnboardingService;
            _dialogNotifier = dialogNotifier;
            _eventAggregator = eventAggregator;
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }

        public override async Task PrimaryCommand()
        {
            // IsBusy is set before the first await, so a second press made while generation is
            // running returns here without sending another request or analytics event.
            if (IsBusy)
            {
                return;
            }

            SetIsBusyState(true);
            SendAltIdIntroScreenEvent("generate_alt_email");

            var generateAltIdResult = await _alternativeIdOnboardingService.GenerateAlternativeId();

            await generateAltIdResult.OnSuccessAsync(async () => await PublishMessageSilently(new NextScreen()));

            // The Try Again action does nothing itself. The user stays on this screen, and because
            // IsBusy is cleared below, the primary command can be run again.
            await generateAltIdResult.OnFailureAsync(async () =>
                await _dialogNotifier.Show(ProductType.General, new DialogModel
                {
                    Type = DialogIconType.Warning,
                    MainText = Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
                    Description = Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
                    PrimaryAction = (Texts.TryAgain, () => { }),
                    DialogContext = new OnboardingDialogContext()
                }));

            // This is reached only when the generation call and both callbacks finish without
            // throwing. If any of them throws, IsBusy stays true and later presses return early.
            SetIsBusyState(false);
        }

        public override async Task SecondaryCommand()
        {
            SendAltIdIntroScreenEvent("skip_altid");

            // When an alternative-ID email is already active, skipping finishes all product
            // onboarding, with DoNotCompleteLast false, instead of skipping only this product.
            if (_alternativeIdOnboardingService.IsAltIdEmailActive().ValueOrDefault)
            {
                await _eventAggregator.PublishOnUIThreadAsync(new CompleteAllProductOnboarding { DoNotCompleteLast = false });
                return;
            }

            await _eventAggregator.PublishOnUIThreadAsync(new SkipProductOnboarding());
        }

        public override Task AfterExitCommand()
        {
            SendAltIdIntroScreenEvent("exit_setup");
            return Task.CompletedTask;
        }

        private void SetIsBusyState(bool isBusy)
        {
            IsBusy = isBusy;
        }

        private void SendAltIdIntroScreenEvent(string label)
        {
            AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "altid_intro_screen", Label = label }).Forget();
        }
    }
}
