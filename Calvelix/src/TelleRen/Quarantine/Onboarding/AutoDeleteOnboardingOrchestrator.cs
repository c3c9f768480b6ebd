/*
 * Runs the quarantine auto-delete onboarding once per stored flag, showing a warning dialog that
 * offers to start auto-delete. Opening the antivirus main screen targets existing users, and
 * opening the quarantine screen targets new users. Switching auto-delete on completes onboarding
 * without any dialog. Every path checks the persisted flag first. It then stores true and
 * publishes QuarantineAutoDeleteOnboardingCompleted before fetching the retention period and
 * showing the dialog, so later screen opens return early.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using TelleRen.Quarantine.Messages;
using Calvelix.AntivirusService.Contracts.Quarantine.Events;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Dialogs.GenericDialog;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Onboarding;
using TelleRen.Scan.ViewModels;
using TelleRen.Quarantine.ViewModels;
using Calvelix.Routing.Events;

namespace TelleRen.Quarantine.Onboarding;

public class AutoDeleteOnboardingOrchestrator :
    IHandle<QuarantineAutoDeleteStateChanged>,
    IHandle<ScreenOpened>
{
    private readonly IOnboardingRepository _onboardingRepository;
    private readonly IAntivirusSetupProcessManager _setupProcessManager;
    private readonly IDialogManager _dialogManager;
    private readonly IThreatClient _threatClient;
    private readonly IAntivirusSettingsClient _antivirusSettingsClient;
    private readonly IEventAggregator _eventAggregator;

    public AutoDeleteOnboardingOrchestrator(IOnboardingRepository onboardingRepository,
        IAntivirusSetupProcessManager setupProcessManager,
        IDialogManager dialogManager,
        IThreatClient threatClient,
        IAntivirusSettingsClient antivirusSettingsClient,
        IEventAggregator eventAggregator)
    {
        _onboardingRepository = onboardingRepository;
        _setupProcessManager = setupProcessManager;
        _dialogManager = dialogManager;
        _threatClient = threatClient;
        _antivirusSettingsClient = antivirusSettingsClient;
        _eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Only switching auto-delete on marks onboarding as completed. Switching it off leaves the
    /// flag as it was.
    /// </summary>
    public async Task HandleAsync(QuarantineAutoDeleteStateChanged message, CancellationToken cancellationToken)
    {
        if (message.IsOn)
        {
            await CompleteOnboarding();
        }
    }

    public async Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
    {
        // Dispatch is by the runtime type of the opened screen's view model, and any other screen
        // is ignored.
        switch (message.NewScreen)
        {
            case AntivirusMainViewModel:
                await HandleAntivirusOpened();
                break;
            case QuarantineViewModel:
                await HandleQuarantineOpened();
                break;
        }
    }

    private async Task HandleAntivirusOpened()
    {
        // While setup is running or still required, it returns without touching the flag, so a
        // later open of the screen tries again.
        if (await IsOnboardingCompleted() || _setupProcessManager.IsSetupInProgress || await _setupProcessManager.IsSetupRequired())
        {
            return;
        }

        var isAntivirusNewUserResult = await IsAntivirusNewUser();

        // A failed check leaves onboarding pending for a retry. New users exit here and are
        // handled by the quarantine screen path instead.
        if (isAntivirusNewUserResult.IsFailed || isAntivirusNewUserResult.Value)
        {
            return;
        }

        // The flag is stored before the retention lookup and the dialog, so a failure in those
        // later steps does not make the dialog come back.
        await CompleteOnboarding();
        
        var retentionPeriodInDays = await GetThreatRetentionPeriodInDays();

        await ShowDialogForExistingUsers(retentionPeriodInDays);
    }

    private async Task HandleQuarantineOpened()
    {
        if (await IsOnboardingCompleted())
        {
            return;
        }

        var isExistingAntivirusUserResult = await IsExistingAntivirusUser();

        // This mirrors the antivirus path with the user type inverted: failures and existing users
        // exit, so only new users reach the dialog. There is no setup check on this path.
        if (isExistingAntivirusUserResult.IsFailed || isExistingAntivirusUserResult.Value)
        {
            return;
        }

        await CompleteOnboarding();

        var retentionPeriodInDays = await GetThreatRetentionPeriodInDays();

        await ShowDialogForNewUsers(retentionPeriodInDays);
    }

    private Task<bool> IsOnboardingCompleted() => _onboardingRepository.IsQuarantineAutoDeleteOnboardingCompleted();

    private async Task CompleteOnboarding()
    {
        await _onboardingRepository.SetIsQuarantineAutoDeleteOnboardingCompleted(true);
        await _eventAggregator.PublishOnUIThreadAsync(new QuarantineAutoDeleteOnboardingCompleted());
    }

    /// <summary>
    /// Map keeps a failed result failed and inverts the value only on success, so a new user (true)
    /// becomes false.
    /// </summary>
    private async Task<Result<bool>> IsExistingAntivirusUser() => (await IsAntivirusNewUser()).Map(v => !v);

    private Task<Result<bool>> IsAntivirusNewUser() => _antivirusSettingsClient.IsNewAntivirusService();

    private async Task<int> GetThreatRetentionPeriodInDays()
    {
        var response = await _threatClient.GetQuarantineDetails();

        // Fractional days are truncated: a period of 29.9 days is shown as 29. A failed request
        // counts as 0 days.
        return (int)(response.ValueOrDefault?.ThreatRetentionPeriod ?? TimeSpan.Zero).TotalDays;
    }

    /// <summary>
    /// The retention day count, for example 30, is passed as the argument of the localized
    /// description. Both dialogs share the primary button text and the StartQuarantineAutoDelete
    /// action.
    /// </summary>
    private Task ShowDialogForExistingUsers(int autoDeleteDays) => _dialogManager.Show(
        GenericDialogIconType.Warning,
        message: new LocalizedString(nameof(Texts.Antivirus_QuarantineAutoDeleteOnboardingExistingUserDialog_Message)),
        description: new LocalizedString(nameof(Texts.Antivirus_QuarantineAutoDeleteOnboardingExistingUserDialog_Description), autoDeleteDays),
        primaryActionText: new LocalizedString(nameof(Texts.Antivirus_QuarantineAutoDeleteOnboardingDialog_PrimaryActionText)),
        primaryAction: StartQuarantineAutoDelete);

    private Task ShowDialogForNewUsers(int autoDeleteDays) => _dialogManager.Show(
        GenericDialogIconType.Warning,
        message: new LocalizedString(nameof(Texts.Antivirus_QuarantineAutoDeleteOnboardingNewUserDialog_Message)),
        description: new LocalizedString(nameof(Texts.Antivirus_QuarantineAutoDeleteOnboardingNewUserDialog_Description), autoDeleteDays),
        primaryActionText: new LocalizedString(nameof(Texts.Antivirus_QuarantineAutoDeleteOnboardingDialog_PrimaryActionText)),
        primaryAction: StartQuarantineAutoDelete);

    private void StartQuarantineAutoDelete()
    {
        _threatClient.StartQuarantineAutoDelete();
    }
}
