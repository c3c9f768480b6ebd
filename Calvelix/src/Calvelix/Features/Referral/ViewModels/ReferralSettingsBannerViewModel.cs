/*
 * Controls the referral banner on the settings page. Activation first asks the mediator whether
 * the banner should appear. If not, it hides the banner and stops; otherwise it loads referral
 * info, sends a viewed event, builds the title and only then makes the banner visible. Closing
 * hides the banner and publishes a ReferralSettingsBannerClosed message stamped with the current
 * UTC time. Inviting opens the socials referral screen or an unavailable dialog, and the title,
 * navigation and analytics helpers all read the cached referral info.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Commands;
using Calvelix.Common.Commands.Extensions;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Events;
using Calvelix.Features.Referral.Mappers;
using Calvelix.Features.Referral.Models;
using Calvelix.Features.Referral.Queries;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Features.Referral.ViewModels;

public class ReferralSettingsBannerViewModel : AppScreen
{
    private readonly ITimeProvider _timeProvider;
    private readonly IUserNotifier _userNotifier;
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;
    private readonly IReferralAnalyticsController _referralAnalyticsController;

    /// <summary>
    /// Set only by an activation that passes the show check. It is null before that or when the
    /// query returns null, and it is not cleared when a later activation hides the banner.
    /// </summary>
    private ReferralInfo _referralInfo;

    public ReferralSettingsBannerViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ITimeProvider timeProvider,
        IUserNotifier userNotifier,
        IAppNavigator appNavigator,
        IMediator mediator,
        IReferralAnalyticsController referralAnalyticsController)
        : base(eventAggregator, analyticsController)
    {
        _timeProvider = timeProvider;
        _userNotifier = userNotifier;
        _appNavigator = appNavigator;
        _mediator = mediator;
        _referralAnalyticsController = referralAnalyticsController;

        // Starts false so the banner stays hidden until ActivateAsync decides.
        IsBannerVisibleProperty = new ReactivePropertySlim<bool>(false).AddTo(Disposable);
        TitleTranslationProperty = new ReactivePropertySlim<ITranslation>().AddTo(Disposable);
        // Each command wraps its main action with the matching analytics helper as its pre-execute
        // action, and both helpers read the cached reward type.
        CloseCommand = new AsyncRelayPipelineCommand(CloseBanner).WithPreExecuteAction(SendBannerClosedEvent);
        InviteCommand = new AsyncRelayPipelineCommand(OpenReferralScreen).WithPreExecuteAction(SendBannerActivatedEvent);
    }

    public ReactivePropertySlim<bool> IsBannerVisibleProperty { get; }
    public ReactivePropertySlim<ITranslation> TitleTranslationProperty { get; }
    public IAsyncRelayCommand CloseCommand { get; }
    public IAsyncRelayCommand InviteCommand { get; }

    internal override async Task ActivateAsync()
    {
        var shouldShowBanner = await _mediator.Send(new ShouldShowReferralSettingsBannerQuery());
        // Returning here leaves the cached info and title from any earlier activation untouched.
        if (!shouldShowBanner)
        {
            IsBannerVisibleProperty.Value = false;
            return;
        }

        _referralInfo = await _mediator.Send(new ReferralInfoQuery());

        SendBannerViewedEvent();

        TitleTranslationProperty.Value = GetTitleTranslation();

        IsBannerVisibleProperty.Value = true;
    }

    private ITranslation GetTitleTranslation()
    {
        // Null info yields a null reward, which falls to the discard arm, so the two reward arms
        // only run when info exists. Months passes PossibleMonthPayout; MoneyAndMonths passes the
        // money payout first, then the months. Any other reward, including None, uses the
        // no-rewards key.
        return _referralInfo?.Reward switch
        {
            RewardType.Months => GetTranslation(
                "Referral_SettingsBanner_Title_RewardMonths",
                _referralInfo.PossibleMonthPayout),
            RewardType.MoneyAndMonths => GetTranslation(
                "Referral_SettingsBanner_Title_RewardMoneyAndMonths",
                _referralInfo.PossibleMoneyPayout,
                _referralInfo.PossibleMonthPayout),
            _ => GetTranslation("Referral_SettingsBanner_Title_NoRewards")
        };
    }

    private async Task CloseBanner()
    {
        // The banner is hidden before the message is published, so it stays hidden even if
        // publishing throws.
        IsBannerVisibleProperty.Value = false;
        await PublishMessageSilently(new ReferralSettingsBannerClosed
        {
            ClosedAt = _timeProvider.NowUtcWithOffset()
        });
    }

    private async Task OpenReferralScreen()
    {
        // Comparing with true treats missing info and a false flag alike; both lead to the dialog.
        if (_referralInfo?.IsAllowedToRefer == true)
        {
            await _appNavigator.OpenScreen<ReferralWithSocialsViewModel>(
                ReferralInfoMapper.ToContext(_referralInfo, ReferralOpenedVia.Settings));
        }
        else
        {
            await ShowReferralUnavailableDialog();
        }
    }

    private async Task ShowReferralUnavailableDialog()
    {
        // Uses the product-specific dialog with ProductType.Settings, and the primary action's
        // callback is empty. The analytics call is made only after this call completes.
        await _userNotifier.ShowProductDialog(ProductType.Settings, new DialogModel
        {
            Type = DialogIconType.Info,
            MainText = Texts.Referral_ModalDialog_HeaderText_Unavailable,
            Description = Texts.Referral_ModalDialog_DescriptionText_Unavailable,
            PrimaryAction = (Texts.OkScreen_ButtonText_GotIt, () => { }),
        });

        _referralAnalyticsController.SendReferralUnavailableDialogViewedAnalytics().Forget();
    }

    private void SendBannerViewedEvent()
    {
        _referralAnalyticsController.SendBannerViewedAnalytics(GetRewardType()).Forget();
    }

    private Task SendBannerClosedEvent()
    {
        _referralAnalyticsController.SendBannerClosedAnalytics(GetRewardType()).Forget();
        return Task.CompletedTask;
    }

    private Task SendBannerActivatedEvent()
    {
        _referralAnalyticsController.SendBannerActivatedAnalytics(GetRewardType()).Forget();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Missing info reports RewardType.None.
    /// </summary>
    private RewardType GetRewardType() => _referralInfo?.Reward ?? RewardType.None;
}
