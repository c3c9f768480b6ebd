/*
 * Drives an onboarding screen that collects an email address for alert monitoring, checks it
 * locally, submits it through the alert onboarding service and publishes a navigation message
 * chosen from the returned email status. Activation fills the field from the service context,
 * rebuilds the progress steps and logs a view event. The skip and exit actions log an event and
 * publish a message for another handler. IsBusy is shared by PrimaryCommand and SubmitUserEmail to
 * block a second submit while one is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.DynamicOnboarding.Alert;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Alert;
using Calvelix.Utilities;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Validators;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Alert.UsabilityFixes;

public class AlertSubmitEmailUsabilityFixesViewModel : ValidationScreen, IDisposable
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAlertOnboardingService _alertOnboardingService;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IOnboardingScreenService _onboardingScreenService;
    /// <summary>
    /// Owns the Email and IsBusy reactive properties created in the constructor, so Dispose
    /// releases both.
    /// </summary>
    private readonly CompositeDisposable _compositeDisposable = new();
    private ObservableCollection<StepWithTitle> _progress = new();

    public AlertSubmitEmailUsabilityFixesViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAlertOnboardingService alertOnboardingService,
        IDialogNotifier dialogNotifier,
        IOnboardingScreenService onboardingScreenService)
        : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _alertOnboardingService = alertOnboardingService;
        _dialogNotifier = dialogNotifier;
        _onboardingScreenService = onboardingScreenService;

        DescriptionText = GetDescriptionText();
        Email = new ReactivePropertySlim<string>().AddTo(_compositeDisposable);
        IsBusy = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);
    }

    public string DescriptionText { get; }

    public ObservableCollection<StepWithTitle> Progress
    {
        get => _progress;
        set => Set(ref _progress, value);
    }

    public IReactiveProperty<string> Email { get; }
    public IReactiveProperty<bool> IsBusy { get; }

    public void Dispose()
    {
        _compositeDisposable.Dispose();
    }

    public async Task PrimaryCommand()
    {
        // A tap that arrives while a submit is still being awaited is ignored rather than starting
        // a second request.
        if (IsBusy.Value)
        {
            return;
        }

        // Busy is set before validation so the guard above already holds during the awaited
        // submit, and each exit path below clears it again.
        SetIsBusyState(true);

        ValidateEmail();
        if (HasErrors)
        {
            SetIsBusyState(false);
            return;
        }

        // SubmitUserEmail also sets busy to false before it returns, so the next line writes the
        // same value again.
        await SubmitUserEmail();
        SetIsBusyState(false);
    }

    public async Task SecondaryCommand()
    {
        SendAlertIntroScreenEvent("skip_alert");

        // A user already active in alert gets a message completing all product onboarding with
        // DoNotCompleteLast false; any other user gets a skip message instead.
        if (await _alertOnboardingService.IsCurrentUserActiveInAlert())
        {
            await _eventAggregator.PublishOnUIThreadAsync(new CompleteAllProductOnboarding
            {
                DoNotCompleteLast = false
            });
        }
        else
        {
            await _eventAggregator.PublishOnUIThreadAsync(new SkipProductOnboarding());
        }
    }

    public async Task ExitCommand()
    {
        SendAlertIntroScreenEvent("exit_setup");
        await _eventAggregator.PublishOnUIThreadAsync(new ShowExitOnboardingDialog());
    }

    internal override Task ActivateAsync()
    {
        SendAlertIntroScreenEvent("view");
        // The null-conditional access leaves the field null when the service has no context, and
        // validation then reports the email as required.
        Email.Value = _alertOnboardingService.Context?.NewEmail;

        // Each activation replaces the whole collection through the setter, so bindings see a new
        // instance rather than item changes.
        Progress = _onboardingScreenService.OnboardingProductProgresses
            .Select(a => new StepWithTitle(a.Name, a.IsStarted, a.IsFinished, a.IsEnabled))
            .ToObservableCollection();

        return Task.CompletedTask;
    }

    private static string GetDescriptionText()
    {
        return
            Texts.DynamicOnboarding_Alert_UsabilityFixes_DescriptionText_1
            + Environment.NewLine
            + Environment.NewLine
            + Texts.DynamicOnboarding_Alert_UsabilityFixes_DescriptionText_2;
    }

    private async Task SubmitUserEmail()
    {
        var result = await _alertOnboardingService.SubmitUserEmail(Email.Value);

        // The success callback publishes navigation first and only then logs the add_email_monitor
        // event.
        await result.OnSuccessAsync(async emailDetails =>
        {
            await ChangeScreenByEmailStatus(emailDetails);
            SendAlertIntroScreenEvent("add_email_monitor");
        });

        await result.OnFailureAsync(async _ =>
        {
            // The dialog's primary action runs an empty handler, and the entered email stays in
            // the field for another attempt.
            await _dialogNotifier.Show(ProductType.General, new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
                Description = Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
                PrimaryAction = (Texts.TryAgain, () => { }),
                DialogContext = new OnboardingDialogContext()
            });
        });

        SetIsBusyState(false);
    }

    private async Task ChangeScreenByEmailStatus(AlertEmailDetails emailDetails)
    {
        switch (emailDetails.Status)
        {
            // Existing users and users invited to register jump to the last screen with previous
            // screens marked complete; any other status moves to the next screen.
            case AlertEmailStatus.UserExists or AlertEmailStatus.UserDoesNotExistAndInvitedToRegister:
                await _eventAggregator.PublishOnUIThreadAsync(new LastScreen { CompletePreviousScreens = true });
                break;
            default:
                await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
                break;
        }
    }

    private void ValidateEmail()
    {
        // Errors are cleared first so a corrected email does not keep a stale message. The early
        // return means input of only spaces gets the required error alone, not also the
        // incorrect-format error.
        ClearErrors();

        if (string.IsNullOrWhiteSpace(Email.Value))
        {
            AddError("Email", Texts.Generic_ValidateEmail_EmailRequired);
            return;
        }

        if (!EmailValidator.IsValidEmail(Email.Value))
        {
            AddError("Email", Texts.Generic_ValidateEmail_EmailIncorrect);
        }
    }

    private void SetIsBusyState(bool isBusy)
    {
        IsBusy.Value = isBusy;
    }

    private void SendAlertIntroScreenEvent(string label)
    {
        // The returned task goes to Forget instead of being awaited, so the command carries on
        // without waiting for analytics.
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "alert_intro_screen",
            Label = label
        }).Forget();
    }
}
