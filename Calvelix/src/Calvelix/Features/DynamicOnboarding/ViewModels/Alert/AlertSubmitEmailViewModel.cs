/*
 * Drives the onboarding screen where the user enters an email address to monitor. On activation it
 * records a view event, pre-fills Email from the alert onboarding service context and builds the
 * progress steps from the screen service. The primary command validates the address, submits it,
 * then navigates by the returned email status or shows a warning dialog on failure. Skip and exit
 * record analytics and publish messages on the event aggregator instead of navigating directly.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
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
using Calvelix.Utilities.Validators;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Alert;

/// <summary>
/// Validation state (ClearErrors, AddError, HasErrors) comes from ValidationScreen and is keyed by
/// property name, here only Email.
/// </summary>
public class AlertSubmitEmailViewModel(
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    IAlertOnboardingService alertOnboardingService,
    IDialogNotifier dialogNotifier,
    IOnboardingScreenService onboardingScreenService)
    : ValidationScreen(eventAggregator, analyticsController)
{
    private readonly IEventAggregator _eventAggregator = eventAggregator;
    private readonly IAlertOnboardingService _alertOnboardingService = alertOnboardingService;
    private readonly IDialogNotifier _dialogNotifier = dialogNotifier;
    private readonly IOnboardingScreenService _onboardingScreenService = onboardingScreenService;
    private string _email;
    private bool _isBusy;
    /// <summary>
    /// Starts as an empty collection so the view has a non-null list to bind before ActivateAsync
    /// replaces it.
    /// </summary>
    private ObservableCollection<StepWithTitle> _progress = [];

    public ObservableCollection<StepWithTitle> Progress
    {
        get => _progress;
        set => Set(ref _progress, value);
    }

    public string Email
    {
        get => _email;
        set => Set(ref _email, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    /// <summary>
    /// The IsBusy check drops repeated presses while a submit is awaited; busy is cleared both on
    /// the validation-failure return and after the submit.
    /// </summary>
    public async Task PrimaryCommand()
    {
        if (IsBusy)
        {
            return;
        }

        SetIsBusyState(true);
        
        // Must run before HasErrors is read, because it clears errors left from the previous
        // attempt.
        ValidateEmail();

        if (HasErrors)
        {
            SetIsBusyState(false);
            return;
        }

        await SubmitUserEmail();
        
        SetIsBusyState(false);
    }

    public async Task SecondaryCommand()
    {
        SendAlertIntroScreenEvent("skip_alert");
        // A user already active in alert finishes all product onboarding with DoNotCompleteLast
        // false; anyone else only skips this product.
        if (await _alertOnboardingService.IsCurrentUserActiveInAlert())
        {
            await _eventAggregator.PublishOnUIThreadAsync(new CompleteAllProductOnboarding { DoNotCompleteLast = false });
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
        
        // A missing context leaves Email null, which ValidateEmail then reports as required.
        Email = _alertOnboardingService.Context?.NewEmail;
        
        // Each product progress becomes a StepWithTitle carrying its name and started, finished
        // and enabled flags, and a new collection is assigned through the property rather than
        // mutating the old one.
        Progress = _onboardingScreenService.OnboardingProductProgresses
            .Select(a => new StepWithTitle(a.Name, a.IsStarted, a.IsFinished, a.IsEnabled)).ToObservableCollection();
        
        return Task.CompletedTask;
    }

    private async Task SubmitUserEmail()
    {
        var result = await _alertOnboardingService.SubmitUserEmail(Email);

        // The add_email_monitor event is sent only after the navigation message has been
        // published.
        await result.OnSuccessAsync(async a =>
        {
            await ChangeScreenByEmailStatus(a);
            SendAlertIntroScreenEvent("add_email_monitor");
        });
        
        await result.OnFailureAsync(async _ =>
        {
            // The Try again action is an empty callback, so closing the dialog just leaves the
            // user on this screen with the entered Email unchanged.
            await _dialogNotifier.Show(ProductType.General,
                new DialogModel
                {
                    Type = DialogIconType.Warning,
                    MainText = Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
                    Description = Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
                    PrimaryAction = (Texts.TryAgain, () => { }),
                    DialogContext = new OnboardingDialogContext()
                });
        });
        
        IsBusy = false;
    }

    private async Task ChangeScreenByEmailStatus(AlertEmailDetails emailDetails)
    {
        // Active and Scanning addresses need no further step and jump to the last screen,
        // marking earlier screens complete; Pending and any unknown status go to the next
        // screen.
        switch (emailDetails.Status)
        {
            case AlertEmailStatus.Active:
            case AlertEmailStatus.Scanning:
                await _eventAggregator.PublishOnUIThreadAsync(new LastScreen { CompletePreviousScreens = true });
                break;
            case AlertEmailStatus.Pending:
            default:
                await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
                break;
        }
    }

    /// <summary>
    /// Adds at most one error: a whitespace-only value such as "  " gets the required message and
    /// returns before the format check.
    /// </summary>
    private void ValidateEmail()
    {
        ClearErrors();

        if (string.IsNullOrWhiteSpace(Email))
        {
            AddError(nameof(Email), Texts.Generic_ValidateEmail_EmailRequired);
            return;
        }

        if (!EmailValidator.IsValidEmail(Email))
        {
            AddError(nameof(Email), Texts.Generic_ValidateEmail_EmailIncorrect);
        }
    }

    private void SetIsBusyState(bool state) => IsBusy = state;
    /// <summary>
    /// Every event uses action alert_intro_screen with the label naming the step; the task goes to
    /// Forget instead of being awaited, so commands do not wait on analytics.
    /// </summary>
    private void SendAlertIntroScreenEvent(string action) => AnalyticsController.TriggerOnboardingEvent(new EventData
        { Action = "alert_intro_screen", Label = action }).Forget();
}
