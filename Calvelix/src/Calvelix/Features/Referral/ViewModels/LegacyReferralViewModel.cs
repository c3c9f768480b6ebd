/*
 * Backs the older refer-and-earn screen. On activation it reads the dark-mode setting and asks the
 * mediator for the referral link, and afterwards IsDarkMode follows DarkModeChanged messages.
 * Copying the link awaits a toast and a stored copy-count increase before it sends analytics. The
 * rewards command publishes a browser message for the referral link type. Analytics tasks are
 * passed to Forget rather than awaited, so none of these flows wait on them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using MediatR;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Queries;
using Calvelix.ToastNotifications;
using Calvelix.Utilities;

namespace Calvelix.Features.Referral.ViewModels;

public class LegacyReferralViewModel :
    AppScreen,
    IWithHeader,
    IHandle<DarkModeChanged>
{
    private readonly ISettingsStorage _settings;
    private readonly ICopyToastNotificationService _copyToastNotificationService;
    private readonly IMediator _mediator;
    private readonly IReferralAnalyticsController _referralAnalyticsController;
    private string _link;
    private bool _isDarkMode;

    public LegacyReferralViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ICopyToastNotificationService copyToastNotificationService,
        ISettingsStorage settings,
        IMediator mediator,
        IReferralAnalyticsController referralAnalyticsController)
        : base(eventAggregator, analyticsController)
    {
        _settings = settings;
        _copyToastNotificationService = copyToastNotificationService;
        _mediator = mediator;
        _referralAnalyticsController = referralAnalyticsController;

        // A single-element list holding one RelayCommand; its parameter is ignored and it runs
        // OpenRewards.
        OpenRewardCommands = new[] { new RelayCommand(async _ => await OpenRewards()) };
        // The header text is resolved once here, and nothing in this class updates it later.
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

    public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
    {
        IsDarkMode = message.IsOn;
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Each step is awaited in turn, so if the toast or the counter update throws, the later steps
    /// are skipped.
    /// </summary>
    public async Task HandleCopyLinkClicked()
    {
        await _copyToastNotificationService.ShowInSettings();
        await _settings.IncreaseTimesReferralLinkCopied();
        _referralAnalyticsController.SendLegacyCopyLinkClickedAnalytics().Forget();
    }

    /// <summary>
    /// Base activation runs first, and the screen-viewed analytics are sent only after both the
    /// dark-mode read and the link query have completed.
    /// </summary>
    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();
        IsDarkMode = await _settings.GetIsDarkMode();
        await RefreshReferralLink();

        _referralAnalyticsController.SendReferralLegacyScreenViewedAnalytics().Forget();
    }

    private async Task OpenRewards()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.Referral));
        _referralAnalyticsController.SendRewardCheckClickedAnalytics().Forget();
    }

    private async Task RefreshReferralLink()
    {
        var referralInfo = await _mediator.Send(new ReferralInfoQuery());
        // A null query result leaves Link null instead of throwing.
        Link = referralInfo?.Link;
    }
}
