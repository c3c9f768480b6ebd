/*
 * Backs the refer-a-friend screen. On activation it loads the stored dark-mode setting and the
 * referral link, and afterwards it follows dark mode through DarkModeChanged messages. A copy-link
 * click shows a toast, raises a stored copy counter and logs an analytics click. The rewards
 * command publishes a message asking for the referral page in a browser, then logs its own click.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Referral;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.ToastNotifications;
using Calvelix.Utilities;

namespace Calvelix.Referral.ViewModels;

public class ReferralViewModel : AppScreen, IWithHeader, IHandle<DarkModeChanged>
{
    private readonly IReferral _referral;
    private readonly SettingsStorage _settings;
    private readonly ICopyToastNotificationService _copyToastNotificationService;
    private string _link;
    private bool _isDarkMode;

    public ReferralViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IReferral referral,
        ICopyToastNotificationService copyToastNotificationService, SettingsStorage settings) : base(eventAggregator,
        analyticsController)
    {
        _referral = referral;
        _settings = settings;
        _copyToastNotificationService = copyToastNotificationService;
        // Holds one command, built once here; each execution awaits OpenRewards.
        OpenRewardCommands = new ICommand[] { new RelayCommand(async _ => await OpenRewards()) };
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Settings_ReferAndEarn_Text")
        };
    }

    public string Link
    {
        get => _link;
        set => Set(ref _link, value);
    }

    public bool IsDarkMode
    {
        get => _isDarkMode;
        set => Set(ref _isDarkMode, value);
    }

    public IReadOnlyList<ICommand> OpenRewardCommands { get; }

    /// <summary>
    /// Copies the message's flag into IsDarkMode and completes at once, with no asynchronous work.
    /// </summary>
    public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
    {
        IsDarkMode = message.IsOn;
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// The toast and the counter update are awaited in that order, so the counter rises only after
    /// the toast call finishes. The analytics event is started but not awaited, so it does not hold
    /// up the caller.
    /// </summary>
    public async Task HandleCopyLinkClicked()
    {
        await _copyToastNotificationService.ShowInSettings();
        await _settings.IncreaseTimesReferralLinkCopied();
        AnalyticsController.TriggerButtonClickEvent("RaFCopyReferralLink").Forget();
    }

    internal override async Task ActivateAsync()
    {
        // Base activation runs first. Dark mode is then read from stored settings, so the screen
        // starts from the saved value rather than waiting for a DarkModeChanged message.
        await base.ActivateAsync();
        IsDarkMode = await _settings.GetIsDarkMode();
        RefreshReferralStats();
        AnalyticsController.TriggerScreenViewEvent("ReferAFriend").Forget();
    }

    private async Task OpenRewards()
    {
        // Awaits publishing a ShowBrowserMessage for the referral link type, then starts the
        // analytics click event without awaiting it.
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.Referral, false, true));
        AnalyticsController.TriggerButtonClickEvent("RaFCheckRewards").Forget();
    }

    private void RefreshReferralStats()
    {
        // Link is read from the current referral info only here, which runs only on activation, so
        // a later change in that info shows on the next activation.
        Link = _referral.Info.Value.Link;
    }
}
