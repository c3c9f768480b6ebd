/*
 * Drives an onboarding screen where the user enters the verification code sent to their new alert
 * email. Activation loads the email from the onboarding service context and the product progress
 * steps, then starts polling the email status with the interval and timeout from options. Polling
 * and successful code submission both move to the next screen once the status is Active or
 * ActiveNoMembership. A wrong code shows an inline field error, and other failures show a generic
 * dialog. The resend link runs a one-second countdown on a second scheduler and toggles
 * WasNewCodeSent, which together with validation errors feeds two computed visibility flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using FluentResults;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Errors;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Alert;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Texts = Calvelix.Application.Resources.Texts;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Alert;

public class AlertSubmitCodeViewModel : ValidationScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAlertOnboardingService _alertOnboardingService;
    private readonly IOnboardingScreenService _onboardingScreenService;
    /// <summary>
    /// Two schedulers are kept so the resend countdown and the status polling run apart; stopping
    /// the polling leaves any running countdown alone.
    /// </summary>
    private readonly IScheduler _codeScheduler;
    private readonly IScheduler _emailStatusScheduler;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly AlertOnboardingOptions _options;

    private string? _input;
    private string? _email;
    private bool _isBusy;
    /// <summary>
    /// True while the resend countdown runs; the countdown's completion callback sets it back to
    /// false.
    /// </summary>
    private bool _wasNewCodeSent;
    private TimeSpan _resendCodeTime;
    private ObservableCollection<StepWithTitle>? _progress;

    public AlertSubmitCodeViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAlertOnboardingService alertOnboardingService,
        ISchedulerFactory schedulerFactory,
        AlertOnboardingOptions options,
        IOnboardingScreenService onboardingScreenService,
        IDialogNotifier dialogNotifier)
        : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _alertOnboardingService = alertOnboardingService;
        _onboardingScreenService = onboardingScreenService;
        _dialogNotifier = dialogNotifier;
        _codeScheduler = schedulerFactory.CreateScheduler();
        _emailStatusScheduler = schedulerFactory.CreateScheduler();
        _options = options;
        MaxCodeLength = _options.VerificationCodeMaxLength;
        // A single command, exposed as a list for the view's links, which resends the code.
        LinkCommands = new[] { new RelayCommand(async _ => await ResendVerificationCodeCommand()) };
    }

    public ObservableCollection<StepWithTitle>? Progress
    {
        get => _progress;
        set => Set(ref _progress, value);
    }

    public string? Input
    {
        get => _input;
        set => Set(ref _input, value);
    }

    public int MaxCodeLength { get; }

    public string? Email
    {
        get => _email;
        set => Set(ref _email, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public bool WasNewCodeSent
    {
        get => _wasNewCodeSent;
        set
        {
            Set(ref _wasNewCodeSent, value);
            // Both computed flags read this value and have no change events of their own, so they
            // are refreshed here.
            UpdateUi();
        }
    }

    /// <summary>
    /// For example, after the empty-input error this is true, but after an incorrect-code error on
    /// input "AB12" it is false because Input is not empty.
    /// </summary>
    public bool HasErrorAndCodeNotSent => HasErrors && !WasNewCodeSent && string.IsNullOrEmpty(Input);

    public bool HasNoErrorAndCodeNotSent => !HasErrors && !WasNewCodeSent;

    public TimeSpan ResendCodeTime
    {
        get => _resendCodeTime;
        set => Set(ref _resendCodeTime, value);
    }

    public IReadOnlyList<ICommand> LinkCommands { get; }

    public async Task GoBackCommand()
    {
        SendAlertVerificationScreenEvent("edit_email");
        await _eventAggregator.PublishOnUIThreadAsync(new PreviousScreen());
    }

    public async Task PrimaryCommand()
    {
        // Ignores repeat presses while a submission is still awaiting the service.
        if (IsBusy)
        {
            return;
        }

        // Errors from the previous attempt are cleared and the flags refreshed before validating,
        // so a stale message does not stay visible.
        ClearErrors();
        UpdateUi();

        var code = Input;
        if (!IsValidCode(code))
        {
            return;
        }

        IsBusy = true;

        // The null-forgiving operator relies on IsValidCode having rejected null and empty input.
        var result = await _alertOnboardingService.SubmitEmailVerificationCode(code!);

        await result.OnSuccessAsync(async emailDetails =>
        {
            SendAlertVerificationScreenEvent("email_verification_successful");
            // The screen changes only for an active status; otherwise the user stays here and the
            // running status polling can still advance later.
            await SwitchScreenIfEmailActive(emailDetails.Status);
        });

        await result.OnFailureAsync(async errors => await HandleCodeVerificationFailure(errors));

        IsBusy = false;
    }

    public async Task SecondaryCommand()
    {
        SendAlertVerificationScreenEvent("skip_alert");
        await _eventAggregator.PublishOnUIThreadAsync(new LastScreen());
    }

    public async Task ExitCommand()
    {
        SendAlertVerificationScreenEvent("exit_setup");
        // The dialog is handed an action that stops the email status polling.
        await _eventAggregator.PublishOnUIThreadAsync(new ShowExitOnboardingDialog
        {
            ExtraAction = () => _emailStatusScheduler.Stop()
        });
    }

    internal override async Task DeactivateAsync(bool close)
    {
        await base.DeactivateAsync(close);

        // Polling is stopped on leaving the screen so a later status check cannot publish
        // NextScreen from a screen that is no longer shown.
        _emailStatusScheduler.Stop();
    }

    internal override async Task ActivateAsync()
    {
        // Email is null when the service has no context.
        Email = _alertOnboardingService.Context?.NewEmail;
        Progress = _onboardingScreenService.OnboardingProductProgresses
            .Select(a => new StepWithTitle(a.Name, a.IsStarted, a.IsFinished, a.IsEnabled))
            .ToObservableCollection();

        // Each activation starts the polling again, after DeactivateAsync stopped it.
        await StartEmailStatusTimer();
    }

    private async Task ResendVerificationCodeCommand()
    {
        SendAlertVerificationScreenEvent("send_new_code");

        var result = await _alertOnboardingService.ResendVerificationCode();

        // Success starts the resend countdown; failure records a technical issue and shows the
        // generic dialog.
        await result.OnSuccessAsync(async () => await StartResendCodeTimer());
        await result.OnFailureAsync(async () => await HandleUnsuccessfulRequests());
    }

    private async Task HandleCodeVerificationFailure(IEnumerable<IError> resultErrors)
    {
        // Only the first error is inspected. An incorrect code shows an inline field
        // error, and anything else is treated as a technical failure with a dialog.
        switch (resultErrors.FirstOrDefault())
        {
            case EmailVerificationCodeError
                {
                    ErrorType: EmailVerificationCodeErrorType.IncorrectCode
                }:
                SendAlertVerificationScreenEvent("email_verification_failed");
                AddError("Input", Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode);
                UpdateUi();
                break;
            default:
                await HandleUnsuccessfulRequests();
                break;
        }
    }

    private async Task StartResendCodeTimer()
    {
        WasNewCodeSent = true;
        // The countdown starts at the full interval, so a 60-second interval shows 60 and drops by
        // one second on each tick.
        ResendCodeTime = _options.ResendVerificationCodeInterval;

        // Ticks every second for the length of the interval, then runs the completion callback
        // that clears WasNewCodeSent.
        await _codeScheduler.ExecuteOnStartAndRepeatedly(TimeSpan.FromSeconds(1), _options.ResendVerificationCodeInterval, _ => UpdateResendCodeTimer(),
            () =>
            {
                WasNewCodeSent = false;
                return Task.CompletedTask;
            });
    }

    private async Task HandleUnsuccessfulRequests()
    {
        SendAlertVerificationScreenEvent("technical_issue");
        await ShowGenericErrorDialog();
    }

    private async Task ShowGenericErrorDialog()
    {
        await _dialogNotifier.Show(ProductType.General, new DialogModel
        {
            Type = DialogIconType.Warning,
            MainText = Texts.DynamicOnboarding_GenericError_SomethingWentWrong,
            Description = Texts.DynamicOnboarding_GenericError_SomethingWentWrongDetails,
            PrimaryAction = (Texts.TryAgain, () => { }),
            DialogContext = new OnboardingDialogContext()
        });
    }

    private async Task CheckEmailVerificationStatus()
    {
        // Only a successful status result is acted on; a failed status check shows nothing to the
        // user.
        await (await _alertOnboardingService.GetAlertEmailStatus()).OnSuccessAsync(async emailStatus =>
        {
            await SwitchScreenIfEmailActive(emailStatus);
        });
    }

    private async Task SwitchScreenIfEmailActive(AlertEmailStatus emailStatus)
    {
        if (emailStatus is AlertEmailStatus.Active or AlertEmailStatus.ActiveNoMembership)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
        }
    }

    private Task UpdateResendCodeTimer()
    {
        // Derived from the current value, e.g. 30 seconds becomes 29, rather than from elapsed
        // time.
        ResendCodeTime = TimeSpan.FromSeconds(ResendCodeTime.TotalSeconds - 1);
        return Task.CompletedTask;
    }

    private async Task StartEmailStatusTimer()
    {
        // Each poll calls CheckEmailVerificationStatus, which may publish NextScreen.
        await _emailStatusScheduler.ExecuteOnStartAndRepeatedly(_options.EmailStatusCheckInterval, _options.EmailStatusCheckTimeout,
            async _ =>
            {
                await CheckEmailVerificationStatus();
            });
    }

    private bool IsValidCode(string? code)
    {
        if (string.IsNullOrEmpty(code))
        {
            AddError("Input", Texts.DynamicOnboarding_VerifyEmail_Error_PleaseEnterCode);
            UpdateUi();
            return false;
        }

        // Codes with a separator such as "12-34", or longer than the configured maximum, both get
        // the same incorrect-code message. char.IsLetterOrDigit also accepts non-Latin letters and
        // digits.
        if (code.All(char.IsLetterOrDigit) == false || IsCodeTooLong(code))
        {
            AddError("Input", Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode);
            UpdateUi();
            return false;
        }

        return true;
    }

    private bool IsCodeTooLong(string? code)
    {
        // A null code gives a lifted comparison of null with an int, which is false, so null is
        // not treated as too long.
        return code?.Length > _options.VerificationCodeMaxLength;
    }

    private void SendAlertVerificationScreenEvent(string action)
    {
        // The returned task is not awaited, so the commands go on without waiting for analytics;
        // every event shares one action name and differs by label.
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "alert_verification_screen",
            Label = action
        }).Forget();
    }

    /// <summary>
    /// Raises change notifications for both computed flags, which must be called after any change
    /// to errors or WasNewCodeSent for the view to update.
    /// </summary>
    private void UpdateUi()
    {
        NotifyOfPropertyChange(() => HasErrorAndCodeNotSent);
        NotifyOfPropertyChange(() => HasNoErrorAndCodeNotSent);
    }
}
