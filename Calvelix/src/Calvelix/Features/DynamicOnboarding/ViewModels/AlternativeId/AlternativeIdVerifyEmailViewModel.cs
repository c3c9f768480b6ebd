/*
 * Drives the screen where the user confirms an alternative email by typing a verification code.
 * When the view is attached, it moves straight on if the service already reports completion;
 * otherwise it starts a repeating status check that advances once the service confirms the email.
 * PrimaryCommand checks the typed code locally before submitting it, and a failure either sets a
 * field error or shows a generic dialog. A resend link starts a second scheduler that counts
 * ResendCodeTime down and then clears WasNewCodeSent. The two schedulers run on their own, and
 * only the status one is stopped on deactivation or through the exit dialog's extra action.
 */
using Caliburn.Micro;
using Calvelix.Application.Commands;
using Calvelix.Application.Resources;
using Calvelix.Application;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Errors;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId;

public class AlternativeIdVerifyEmailViewModel : ValidationScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;
    private readonly IOnboardingScreenService _onboardingScreenService;
    private readonly AlternativeIdOnboardingOptions _options;
    private readonly IDialogNotifier _dialogNotifier;
    /// <summary>
    /// Two separate schedulers let the resend countdown and the status polling run at the same time
    /// without sharing one timer.
    /// </summary>
    private readonly IScheduler _codeScheduler;
    private readonly IScheduler _emailStatusScheduler;

    private ObservableCollection<StepWithTitle> _progress;
    private bool _isBusy;
    private string _email;
    private string _input;
    private bool _wasNewCodeSent;
    private TimeSpan _resendCodeTime;

    /// <summary>
    /// A one-second step that serves as the countdown period and as the amount subtracted from
    /// ResendCodeTime on each tick.
    /// </summary>
    private readonly TimeSpan _tick = TimeSpan.FromSeconds(1);

    public AlternativeIdVerifyEmailViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAlternativeIdOnboardingService alternativeIdOnboardingService,
        IOnboardingScreenService onboardingScreenService,
        AlternativeIdOnboardingOptions options,
        IDialogNotifier dialogNotifier,
        ISchedulerFactory schedulerFactory)
        : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _alternativeIdOnboardingService = alternativeIdOnboardingService;
        _onboardingScreenService = onboardingScreenService;
        _options = options;
        _dialogNotifier = dialogNotifier;
        _codeScheduler = schedulerFactory.CreateScheduler();
        _emailStatusScheduler = schedulerFactory.CreateScheduler();

        MaxCodeLength = _options.VerificationCodeMaxLength;

        LinkCommands = new[]
        {
            new RelayCommand(async _ => await ResendVerificationCodeCommand(), null)
        };
    }

    public ObservableCollection<StepWithTitle> Progress
    {
        get => _progress;
        set => Set(ref _progress, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public string Email
    {
        get => _email;
        set => Set(ref _email, value);
    }

    public string Input
    {
        get => _input;
        set => Set(ref _input, value);
    }

    public int MaxCodeLength { get; }

    public bool WasNewCodeSent
    {
        get => _wasNewCodeSent;

        // Changing this flag changes both derived flags below, so the setter also raises their
        // change notifications.
        set
        {
            Set(ref _wasNewCodeSent, value);
            UpdateUi();
        }
    }

    /// <summary>
    /// True only when there are validation errors, no resend countdown is running and the input is
    /// empty, as after pressing verify with nothing typed. A rejected non-empty code leaves it
    /// false.
    /// </summary>
    public bool HasErrorAndCodeNotSent => HasErrors && !WasNewCodeSent && string.IsNullOrEmpty(Input);

    /// <summary>
    /// True when there are no errors and WasNewCodeSent is false.
    /// </summary>
    public bool HasNoErrorAndCodeNotSent => !HasErrors && !WasNewCodeSent;

    public TimeSpan ResendCodeTime
    {
        get => _resendCodeTime;
        set => Set(ref _resendCodeTime, value);
    }

    public IReadOnlyList<ICommand> LinkCommands { get; }

    public async Task PrimaryCommand()
    {
        // Drops repeated presses while a submission is still being awaited.
        if (IsBusy)
        {
            return;
        }

        SendAltIdVerificationScreenEvent("verify");

        // Clears the errors from the previous attempt and refreshes the derived flags before
        // validating, so an old message does not stay beside the new outcome.
        ClearErrors();
        UpdateUi();

        var code = Input;

        // A local validation failure has already added a field error, so the method returns
        // without calling the service and IsBusy stays false.
        if (!IsValidCode(code))
        {
            return;
        }

        IsBusy = true;

        var result = await _alternativeIdOnboardingService.SubmitEmailVerificationCode(code);

        await result.OnSuccessAsync(async _ =>
        {
            SendAltIdVerificationScreenEvent("verification_successful");
            await OpenNextScreen();
        });

        await result.OnFailureAsync(async errors =>
        {
            SendAltIdVerificationScreenEvent("verification_failed");
            await HandleCodeVerificationFailure(errors);
        });

        // IsBusy is reset only after the success or failure handling has been awaited, so it stays
        // true while the navigation message or error dialog is handled.
        IsBusy = false;
    }

    public async Task SecondaryCommand()
    {
        SendAltIdVerificationScreenEvent("skip_altid");

        // An already completed setup goes straight to the last screen. Otherwise a dialog warns
        // that the email won't work; only its primary action opens the last screen, and its
        // secondary action does nothing and leaves the user here.
        if (_alternativeIdOnboardingService.CompletionStatus == ProductOnboardingCompletionStatus.Completed)
        {
            await OpenLastScreen();
            return;
        }

        await _dialogNotifier.Show(
            ProductType.General,
            new DialogModel
            {
                Type = DialogIconType.Info,
                MainText = Texts.DynamicOnboarding_AltId_YourEmailWontWorkIfYouSkipSetup,
                Description = Texts.DynamicOnboarding_AltId_YourEmailWontWorkIfYouSkipSetupDescription,
                PrimaryAction = (Texts.DynamicOnboarding_AltId_SkipAltIdButtonText, async () => await OpenLastScreen()),
                SecondaryAction = (Texts.Onboarding_ExitOnboarding_BackToSetup, () => { }),
                DialogContext = new OnboardingDialogContext()
            });
    }

    public async Task ExitCommand()
    {
        SendAltIdVerificationScreenEvent("exit_setup");
        // The dialog receives an action that stops the status polling when the dialog invokes it;
        // the resend countdown scheduler is not touched.
        await _eventAggregator.PublishOnUIThreadAsync(new ShowExitOnboardingDialog
        {
            ExtraAction = () => _emailStatusScheduler.Stop()
        });
    }

    internal override async Task DeactivateAsync(bool close)
    {
        await base.DeactivateAsync(close);

        // Deactivation stops only the status polling; a resend countdown already running is not
        // stopped here.
        _emailStatusScheduler.Stop();
    }

    internal override async Task OnViewAttachedAsync()
    {
        // An already verified email sends its own analytics label and advances without starting
        // the polling.
        if (_alternativeIdOnboardingService.CompletionStatus == ProductOnboardingCompletionStatus.Completed)
        {
            SendAltIdVerificationScreenEvent("email_already_verified");
            await OpenNextScreen();
            return;
        }

        await StartEmailStatusTimer();
    }

    internal override Task ActivateAsync()
    {
        // Email becomes null when the service has no context.
        Email = _alternativeIdOnboardingService.Context?.LinkedEmail;
        // Rebuilds the progress steps from the screen service on each activation.
        Progress = _onboardingScreenService.OnboardingProductProgresses
            .Select(a => new StepWithTitle(a.Name, a.IsStarted, a.IsFinished, a.IsEnabled))
            .ToObservableCollection();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Empty input gets the "please enter code" message. Input with any character that is not a
    /// letter or digit, or longer than MaxCodeLength, gets the "incorrect code" message. For
    /// example, with a maximum of 6, "12 456" fails on the space and "1234567" fails on its length.
    /// </summary>
    private bool IsValidCode(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            AddError(nameof(Input), Texts.DynamicOnboarding_VerifyEmail_Error_PleaseEnterCode, null);
            UpdateUi();
            return false;
        }
        if (!code.All(char.IsLetterOrDigit) || IsCodeTooLong(code))
        {
            AddError(nameof(Input), Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode, null);
            UpdateUi();
            return false;
        }

        return true;
    }

    private bool IsCodeTooLong(string code)
    {
        // A null code makes the lifted comparison false, so it is not reported as too long.
        return code?.Length > MaxCodeLength;
    }

    private async Task HandleCodeVerificationFailure(IEnumerable<FluentResults.IError> resultErrors)
    {
        // Only the first error is inspected. If the list is empty or that error is not an
        // EmailVerificationCodeError, the generic error dialog is shown.
        var error = resultErrors.FirstOrDefault() as EmailVerificationCodeError;

        if (error is null)
        {
            await HandleUnsuccessfulRequests();
            return;
        }

        // IncorrectCode becomes a field error under Input, while Unknown shows the generic error
        // dialog.
        switch (error.ErrorType)
        {
            case EmailVerificationCodeErrorType.IncorrectCode:
                AddError(nameof(Input), Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode, null);
                UpdateUi();
                break;
            case EmailVerificationCodeErrorType.Unknown:
                await HandleUnsuccessfulRequests();
                break;
        }
    }

    private async Task HandleUnsuccessfulRequests()
    {
        await ShowGenericErrorDialog();
    }

    private async Task ShowGenericErrorDialog()
    {
        await _dialogNotifier.Show(
            ProductType.General,
            new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
                Description = Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
                PrimaryAction = (Texts.TryAgain, () => { }),
                DialogContext = new OnboardingDialogContext()
            });
    }

    /// <summary>
    /// A successful resend starts the countdown, and a failed one shows the generic error dialog.
    /// </summary>
    private async Task ResendVerificationCodeCommand()
    {
        SendAltIdVerificationScreenEvent("send_new_code");
        var result = await _alternativeIdOnboardingService.ResendVerificationCode();
        await result.OnSuccessAsync(async () => await StartResendCodeTimer());
        await result.OnFailureAsync(async () => await HandleUnsuccessfulRequests());
    }

    private async Task StartResendCodeTimer()
    {
        // The flag is set before the first tick so that the derived flags switch at once.
        WasNewCodeSent = true;
        ResendCodeTime = _options.ResendVerificationCodeInterval;

        // Each scheduled call subtracts one tick from ResendCodeTime. The final callback resets
        // WasNewCodeSent, which makes HasNoErrorAndCodeNotSent true again when no errors exist.
        await _codeScheduler.ExecuteOnStartAndRepeatedly(_tick, _options.ResendVerificationCodeInterval, _ => UpdateResendCodeTimer(), () =>
        {
            WasNewCodeSent = false;
            return Task.CompletedTask;
        });
    }

    private Task UpdateResendCodeTimer()
    {
        // Rebuilds the span from its total seconds and subtracts one tick, so 00:00:30 becomes
        // 00:00:29.
        ResendCodeTime = TimeSpan.FromSeconds(ResendCodeTime.TotalSeconds) - _tick;
        return Task.CompletedTask;
    }

    private async Task StartEmailStatusTimer()
    {
        // Runs the check at EmailStatusCheckInterval, with EmailStatusCheckTimeout passed as the
        // limit.
        await _emailStatusScheduler.ExecuteOnStartAndRepeatedly(
            _options.EmailStatusCheckInterval, _options.EmailStatusCheckTimeout, _ => CheckEmailVerificationStatus());
    }

    private async Task CheckEmailVerificationStatus()
    {
        var result = await _alternativeIdOnboardingService.CheckAltEmailVerificationStatus();
        // Only a successful status result moves to the next screen; a failed check shows no
        // message.
        await result.OnSuccessAsync(async () => await OpenNextScreen());
    }

    private async Task OpenLastScreen()
    {
        await PublishMessageSilently(new LastScreen());
    }

    private async Task OpenNextScreen()
    {
        await PublishMessageSilently(new NextScreen());
    }

    private void SendAltIdVerificationScreenEvent(string action)
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "altid_verification",
            Label = action
        }).Forget();
    }

    /// <summary>
    /// Both derived flags depend on HasErrors, WasNewCodeSent and Input but have no setters, so
    /// their change notifications are raised here by hand.
    /// </summary>
    private void UpdateUi()
    {
        NotifyOfPropertyChange(nameof(HasErrorAndCodeNotSent));
        NotifyOfPropertyChange(nameof(HasNoErrorAndCodeNotSent));
    }
}
