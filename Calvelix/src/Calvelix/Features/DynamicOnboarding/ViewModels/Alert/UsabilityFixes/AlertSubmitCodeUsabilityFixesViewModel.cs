/*
 * Runs the onboarding step in which the user enters the code emailed to confirm an alert address.
 * PrimaryCommand checks the input locally, submits it through the alert onboarding service, and
 * moves to the next screen only if the returned status is active. Failures become either an inline
 * error on Input or a generic warning dialog. Two schedulers run alongside: one polls the email
 * status from activation until deactivation or exit and can advance the screen by itself, and the
 * other counts down the resend cooldown. The two Has… flags are computed, so UpdateUi must run
 * whenever errors or WasNewCodeSent change.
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
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.DynamicOnboarding.Alert;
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
using EmailVerificationStatus = Calvelix.Domain.Features.DynamicOnboarding.Enums.AlertEmailStatus;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Alert.UsabilityFixes;

public class AlertSubmitCodeUsabilityFixesViewModel : ValidationScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAlertOnboardingService _alertOnboardingService;
    private readonly IOnboardingScreenService _onboardingScreenService;
    /// <summary>
    /// Separate schedulers let status polling be stopped without touching the resend countdown, and
    /// the other way round.
    /// </summary>
    private readonly IScheduler _codeScheduler;
    private readonly IScheduler _emailStatusScheduler;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly AlertOnboardingOptions _options;
    private string _input;
    private string _email;
    private bool _isBusy;
    private bool _wasNewCodeSent;
    private TimeSpan _resendCodeTime;
    private ObservableCollection<StepWithTitle> _progress;

    public AlertSubmitCodeUsabilityFixesViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController, IAlertOnboardingService alertOnboardingService,
        ISchedulerFactory schedulerFactory, AlertOnboardingOptions options,
        IOnboardingScreenService onboardingScreenService, IDialogNotifier dialogNotifier) : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _alertOnboardingService = alertOnboardingService;
        _onboardingScreenService = onboardingScreenService;
        _dialogNotifier = dialogNotifier;
        _codeScheduler = schedulerFactory.CreateScheduler();
        _emailStatusScheduler = schedulerFactory.CreateScheduler();
        _options = options;

        MaxCodeLength = _options.VerificationCodeMaxLength;
        // The single link command resends the code; its async lambda is not awaited by the command
        // itself.
        LinkCommands = new[]
        {
            new RelayCommand(async a => { await ResendVerificationCodeCommand(); })
        };
    }

    public ObservableCollection<StepWithTitle> Progress
    {
        get => _progress;
        set => Set(ref _progress, value);
    }

    public string Input
    {
        get => _input;
        set => Set(ref _input, value);
    }

    public int MaxCodeLength { get; }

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

    public bool WasNewCodeSent
    {
        get => _wasNewCodeSent;
        set
        {
            Set(ref _wasNewCodeSent, value);
            // Set only raises a change for WasNewCodeSent, so the two computed flags that read it
            // are refreshed here.
            UpdateUi();
        }
    }

    /// <summary>
    /// True only after an error while Input is empty and no resend is pending, e.g. the "please
    /// enter code" case; an incorrect non-empty code makes both flags false.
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
        // Drops repeated presses while a submission is in flight; IsBusy is cleared after both
        // result handlers have run.
        if (IsBusy)
        {
            return;
        }

        // Earlier errors are cleared before validating so a stale message does not stay next to a
        // new attempt.
        ClearErrors();
        UpdateUi();
        
        var code = Input;
        if (!IsValidCode(code))
        {
            return;
        }

        IsBusy = true;
        var result = await _alertOnboardingService.SubmitEmailVerificationCode(code);
        // Success alone does not leave the screen: the returned status must also be active,
        // otherwise the user stays here with no message.
        await result.OnSuccessAsync(async a =>
        {
            SendAlertVerificationScreenEvent("email_verification_successful");
            await SwitchScreenIfEmailActive(a.Status);
        });
        // Failures are routed to HandleCodeVerificationFailure, which picks between an inline
        // error and the dialog.
        await result.OnFailureAsync(async a => { await HandleCodeVerificationFailure(a); });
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
        // The exit dialog gets a callback that stops status polling, so polling does not continue
        // after the user leaves onboarding.
        await _eventAggregator.PublishOnUIThreadAsync(new ShowExitOnboardingDialog
        {
            ExtraAction = () => { _emailStatusScheduler.Stop();
            }
        });
    }

    internal override async Task DeactivateAsync(bool close)
    {
        await base.DeactivateAsync(close);
        // Only status polling is stopped here; the resend countdown scheduler keeps whatever run
        // it has.
        _emailStatusScheduler.Stop();
    }

    internal override async Task ActivateAsync()
    {
        // Email is null when the service has no context.
        Email = _alertOnboardingService.Context?.NewEmail;
        Progress = _onboardingScreenService.OnboardingProductProgresses
            .Select(a => new StepWithTitle(a.Name, a.IsStarted, a.IsFinished, a.IsEnabled))
            .ToObservableCollection();
        
        // Polling starts on every activation, so returning to this screen restarts the status
        // checks.
        await StartEmailStatusTimer();
    }

    private async Task ResendVerificationCodeCommand()
    {
        SendAlertVerificationScreenEvent("send_new_code");
        // A successful resend starts the cooldown; a failed one reports a technical issue and
        // shows the dialog.
        var result = await _alertOnboardingService.ResendVerificationCode();
        await result.OnSuccessAsync(async () => { await StartResendCodeTimer(); });
        await result.OnFailureAsync(async () => { await HandleUnsuccessfulRequests(); });
    }

    private async Task HandleCodeVerificationFailure(IEnumerable<IError> resultErrors)
    {
        // Only the first error is inspected; anything that is not an EmailVerificationCodeError,
        // or an Unknown one, goes to the generic dialog, while IncorrectCode becomes an inline
        // error on Input.
        var error = resultErrors.FirstOrDefault();
        if (error is not EmailVerificationCodeError genericError)
        {
            await HandleUnsuccessfulRequests();
        }
        else
        {
            switch (genericError.ErrorType)
            {
                case EmailVerificationCodeErrorType.IncorrectCode:
                    SendAlertVerificationScreenEvent("email_verification_failed");
                    AddError(nameof(Input), Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode);
                    UpdateUi();
                    break;
                case EmailVerificationCodeErrorType.Unknown:
                    await HandleUnsuccessfulRequests();
                    break;
            }
        }
    }

    private async Task StartResendCodeTimer()
    {
        // Setting this first hides the "no code sent" state before the countdown begins.
        WasNewCodeSent = true;
        ResendCodeTime = _options.ResendVerificationCodeInterval;
        // The tick runs every repeat interval for the full resend interval, and the completion
        // callback re-enables resending; e.g. with 60 s and 1 s, ResendCodeTime goes 60, 59, …
        // down to 0, then WasNewCodeSent becomes false.
        await _codeScheduler.ExecuteOnStartAndRepeatedly(_options.ResendVerificationCodeSchedulerRepeatInterval,
            _options.ResendVerificationCodeInterval, a => UpdateResendCodeTimer(),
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
        // The Try again action has an empty callback, so a retry is left to the user submitting
        // again.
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
        // Only success is handled; a failed status request is ignored and the next poll simply
        // tries again.
        await (await _alertOnboardingService.GetAlertEmailStatus()).OnSuccessAsync(async a => await SwitchScreenIfEmailActive(a));
    }

    private async Task SwitchScreenIfEmailActive(EmailVerificationStatus emailStatus)
    {
        // Both Active and ActiveWithPause count as verified.
        if (emailStatus is EmailVerificationStatus.Active or EmailVerificationStatus.ActiveWithPause)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
        }
    }

    private Task UpdateResendCodeTimer()
    {
        if (ResendCodeTime > TimeSpan.Zero)
        {
            // Each tick subtracts exactly one second, whatever the repeat interval is, so the
            // display tracks real time only with a one-second repeat.
            ResendCodeTime = TimeSpan.FromSeconds(ResendCodeTime.TotalSeconds - 1);
        }

        return Task.CompletedTask;
    }

    private async Task StartEmailStatusTimer()
    {
        // Polling runs every check interval until the timeout, or until the scheduler is stopped
        // on deactivation or exit.
        await _emailStatusScheduler.ExecuteOnStartAndRepeatedly(_options.EmailStatusCheckInterval,
            _options.EmailStatusCheckTimeout, _ => CheckEmailVerificationStatus());
    }

    private bool IsValidCode(string code)
    {
        // Empty or null input gets its own message; there is no minimum length beyond being
        // non-empty.
        if (string.IsNullOrEmpty(code))
        {
            AddError(nameof(Input), Texts.DynamicOnboarding_VerifyEmail_Error_PleaseEnterCode);
            UpdateUi();
            return false;
        }

        // A code with any non letter-or-digit character, e.g. "12-34", or one longer than the
        // configured maximum gets the same message as a code the server rejects.
        if (!code.All(char.IsLetterOrDigit) || IsCodeTooLong(code))
        {
            AddError(nameof(Input), Texts.DynamicOnboarding_VerifyEmail_Error_IncorrectCode);
            UpdateUi();
            return false;
        }

        return true;
    }

    private bool IsCodeTooLong(string code)
    {
        // For a null code the lifted comparison is false, though IsValidCode has already rejected
        // null.
        return code?.Length > _options.VerificationCodeMaxLength;
    }

    private void SendAlertVerificationScreenEvent(string action)
    {
        // The analytics call is not awaited (Forget), so screen flow never waits on it.
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "alert_verification_screen",
            Label = action
        }).Forget();
    }

    /// <summary>
    /// Raises change notifications for both computed flags, which have no backing fields of their
    /// own.
    /// </summary>
    private void UpdateUi()
    {
        NotifyOfPropertyChange(nameof(HasErrorAndCodeNotSent));
        NotifyOfPropertyChange(nameof(HasNoErrorAndCodeNotSent));
    }
}
