/*
 * Antivirus screen that offers an upgrade prompt, a quarantine strip and an antivirus reminder
 * whose button and description texts follow the current reminder. On activation it loads the saved
 * culture for date formatting, offers a warning dialog about unresolved threats at most once, sets
 * the reminder text when the antivirus is compatible, and then fires a screen-view event. After
 * that, AntivirusReminderChanged messages rewrite the reminder texts, and ThreatsChanged
 * re-announces HasUnresolvedThreats to the view. A reminder message handled before activation
 * formats its date with a null provider, which string.Format treats as the current culture.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Scan.ViewModels;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using Calvelix.Application;
using Calvelix.AntivirusReminder.Messages;
using Calvelix.AntivirusReminder.Observers;
using Calvelix.Application.Resources;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Settings;
using Calvelix.Features.CalvelixOne.ViewModels;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Features.Antivirus.ViewModels;

public class NoAntivirusViewModel : AppScreen,
                                    IHandle<AntivirusReminderChanged>,
                                    IHandle<ThreatsChanged>
{
    private readonly IAntivirusReminderManager _antivirusReminderManager;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly SettingsStorage _settingsStorage;
    private readonly IThreatsStore _threatsStore;
    private readonly IAntivirusReminderObserver _antivirusReminderObserver;
    private readonly IAntivirusCompatibilityChecker _antivirusCompatibilityChecker;
    private readonly IAppNavigator _appNavigator;

    private string _antivirusReminderButtonText;
    private string _antivirusReminderDescriptionText;
    /// <summary>
    /// Culture built from the saved culture name in ActivateAsync; it is used only to format the
    /// reminder date.
    /// </summary>
    private CultureInfo _cultureInfo;

    public NoAntivirusViewModel(IEventAggregator eventAggregator,
                                IAnalyticsController analyticsController,
                                CalvelixOneUpgradeViewModel.Factory calvelixOneUpgradeViewModel,
                                QuarantineStripLegacyViewModel quarantineStripViewModel,
                                ILegacyDialogManager dialogManager,
                                SettingsStorage settingsStorage,
                                IThreatsStore threatsStore,
                                IAntivirusReminderManager antivirusReminderManager,
                                IAntivirusCompatibilityChecker antivirusCompatibilityChecker,
                                IAntivirusReminderObserver antivirusReminderObserver,
                                IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
    {
        _dialogManager = dialogManager;
        _settingsStorage = settingsStorage;
        _threatsStore = threatsStore;
        _antivirusReminderManager = antivirusReminderManager;
        _antivirusReminderObserver = antivirusReminderObserver;
        _antivirusCompatibilityChecker = antivirusCompatibilityChecker;
        _appNavigator = appNavigator;
        QuarantineStripViewModel = quarantineStripViewModel;
        CalvelixOneUpgrade = calvelixOneUpgradeViewModel.Invoke("Antivirus");
    }

    /// <summary>
    /// Bound by the view; Set stores the value and raises PropertyChanged, so the label updates
    /// whenever SetReminderText changes it.
    /// </summary>
    public string AntivirusReminderButtonText
    {
        get => _antivirusReminderButtonText;

        set => Set(ref _antivirusReminderButtonText, value);
    }

    public string AntivirusReminderDescriptionText
    {
        get => _antivirusReminderDescriptionText;

        set => Set(ref _antivirusReminderDescriptionText, value);
    }

    /// <summary>
    /// Read from the threats store on every access; the view sees a change only when the
    /// ThreatsChanged handler raises a notification.
    /// </summary>
    public bool HasUnresolvedThreats => _threatsStore.HasUnresolvedThreats;

    /// <summary>
    /// Queries the compatibility checker on every read; RefreshAntivirusReminder uses it to skip
    /// all reminder work.
    /// </summary>
    public bool IsAntivirusSupported => _antivirusCompatibilityChecker.IsAntivirusCompatible();

    public CalvelixOneUpgradeViewModel CalvelixOneUpgrade { get; }

    public QuarantineStripLegacyViewModel QuarantineStripViewModel { get; }

    public Task HandleAsync(AntivirusReminderChanged message, CancellationToken cancellationToken)
    {
        SetReminderText(message.AntivirusReminder);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
    {
        // Nothing is cached here, so raising the change is enough for the binding to re-read the
        // store.
        NotifyOfPropertyChange(nameof(HasUnresolvedThreats));
        return Task.CompletedTask;
    }

    public async Task OpenAntivirusReminderDialog()
    {
        await _dialogManager.LegacyShowAntivirusReminderDialog();
    }

    internal override async Task ActivateAsync()
    {
        // The culture is loaded first so that the reminder date set below is formatted with it.
        var cultureName = await _settingsStorage.GetCultureName();
        _cultureInfo = new CultureInfo(cultureName);

        // The threats dialog call is awaited before the reminder refresh, so the reminder text is
        // set only after that call returns.
        await HandleRemainingThreats();
        await RefreshAntivirusReminder();
        AnalyticsController.TriggerScreenViewEvent("CalvelixOneNotPurchased", "Antivirus").Forget();
    }

    private async Task RefreshAntivirusReminder()
    {
        if (!IsAntivirusSupported)
        {
            return;
        }

        // Text is set from the observer's current reminder before the refresh call, so the view
        // has a value while the refresh is awaited.
        SetReminderText(_antivirusReminderObserver.AntivirusReminder);
        await _antivirusReminderManager.RefreshAntivirusReminder();
    }

    private async Task HandleRemainingThreats()
    {
        // Once the flag is saved, later activations skip the dialog even if threats still remain.
        if (await _settingsStorage.GetWasThreatsRemainingShown())
        {
            return;
        }

        if (_threatsStore.HasUnresolvedThreats)
        {
            await ShowRemainingThreatsDialog();
        }

        // The flag is saved even when no threats were unresolved, so a first activation with a
        // clean store also disables the dialog for later activations.
        await _settingsStorage.SaveWasThreatsRemainingShown();
    }

    /// <summary>
    /// A present reminder gives the change-reminder wording with its date formatted in the loaded
    /// culture; an empty Option gives the set-reminder wording and the default description.
    /// </summary>
    private void SetReminderText(Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> reminder)
    {
        if (reminder.HasValue)
        {
            AntivirusReminderButtonText = Texts.AntivirusReminder_ChangeReminderData;
            AntivirusReminderDescriptionText = string.Format(_cultureInfo, Texts.AntivirusReminder_ReminderSetOn, reminder.Value.ReminderDate);
        }
        else
        {
            AntivirusReminderButtonText = Texts.AntivirusReminder_SetReminder;
            AntivirusReminderDescriptionText = Texts.AntivirusReminder_SetReminderForCurrentSubscriptionEnd;
        }
    }

    private async Task ShowRemainingThreatsDialog()
    {
        // The threat count is formatted with the invariant culture; for example, three threats put
        // "3" into the message in any language.
        var message = string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_Quarantine_NoAvThreatsRemainingDialogMessage, _threatsStore.Threats.Count);
        // The last argument is a callback that opens the quarantine screen on the modal route.
        await _dialogManager.Show(DialogTemplate.DialogIconType.Warning,
                                  message,
                                  Texts.Antivirus_Quarantine_NoAvThreatsRemainingDialogDescription,
                                  null,
                                  Texts.Antivirus_Quarantine_NoAvThreatsRemainingDialogPrimaryButtonText,
                                  null,
                                  null,
                                  async () => await ShowQuarantine());
    }

    private async Task ShowQuarantine()
    {
        await _appNavigator.OpenScreen<QuarantineViewModel>(RouterType.Modal);
    }
}
