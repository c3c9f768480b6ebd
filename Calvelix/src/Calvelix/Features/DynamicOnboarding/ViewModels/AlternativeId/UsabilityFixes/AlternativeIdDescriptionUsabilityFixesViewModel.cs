/*
 * Backs the introduction screen of the alternative email setup. The primary command asks the
 * service to generate an alternative address. On success it advances to the next screen, and on
 * failure it shows a generic error dialog; IsBusy blocks repeat presses while this runs. The
 * secondary command skips the setup: if the service reports the alternative email as already
 * active, it completes all product onboarding, otherwise it skips only this product. The
 * description text is built once in the constructor.
 */
using Caliburn.Micro;
using Reactive.Bindings;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId.UsabilityFixes;

public class AlternativeIdDescriptionUsabilityFixesViewModel : OnboardingFeatureBaseViewModel
{
    private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;
    private readonly IUserNotifier _userNotifier;
    private readonly IEventAggregator _eventAggregator;

    public AlternativeIdDescriptionUsabilityFixesViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        IAlternativeIdOnboardingService alternativeIdOnboardingService,
        IUserNotifier userNotifier)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _alternativeIdOnboardingService = alternativeIdOnboardingService;
        _userNotifier = userNotifier;
        _eventAggregator = eventAggregator;
        // Starts false and is a reactive property so that the view can observe busy changes.
        IsBusy = new ReactiveProperty<bool>(false);
        DescriptionText = GetDescriptionText();
    }

    public string DescriptionText { get; }

    public IReactiveProperty<bool> IsBusy { get; }

    public override async Task PrimaryCommand()
    {
        // A press while a generation request is still pending returns here, before any analytics
        // event is sent.
        if (IsBusy.Value)
        {
            return;
        }

        SetIsBusyState(true);

        SendAltIdIntroScreenEvent("generate_alt_email");

        var result = await _alternativeIdOnboardingService.GenerateAlternativeId();

        await result.OnSuccessAsync(async () => await PublishMessageSilently(new NextScreen()));

        await result.OnFailureAsync(async () =>
            await _userNotifier.ShowProductDialog(
                ProductType.General,
                new DialogModel
                {
                    Type = DialogIconType.Warning,
                    MainText = Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
                    Description = Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
                    PrimaryAction = (Texts.TryAgain, () => { }),
                    DialogContext = new OnboardingDialogContext()
                }));

        // Busy is cleared only after the navigation message or error dialog above has been
        // awaited.
        SetIsBusyState(false);
    }

    public override async Task SecondaryCommand()
    {
        SendAltIdIntroScreenEvent("skip_altid");

        // ValueOrDefault turns a failed check into false, so an error while checking leads to
        // skipping only this product instead of completing all onboarding.
        if (_alternativeIdOnboardingService.IsAltIdEmailActive().ValueOrDefault)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new CompleteAllProductOnboarding
            {
                DoNotCompleteLast = false
            });

            return;
        }

        await _eventAggregator.PublishOnUIThreadAsync(new SkipProductOnboarding());
    }

    public override Task AfterExitCommand()
    {
        SendAltIdIntroScreenEvent("exit_setup");

        return Task.CompletedTask;
    }

    private static string GetDescriptionText()
    {
        // The two resource paragraphs are joined by two platform newlines, which leaves one empty
        // line between them.
        return $"{Texts.DynamicOnboarding_AltIdStart_UsabilityFixes_Description_1}" +
               $"{Environment.NewLine}{Environment.NewLine}" +
               $"{Texts.DynamicOnboarding_AltIdStart_UsabilityFixes_Description_2}";
    }

    private void SetIsBusyState(bool state)
    {
        IsBusy.Value = state;
    }

    private void SendAltIdIntroScreenEvent(string action)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "altid_intro_screen",
            Label = action
        }).Forget();
    }
}
