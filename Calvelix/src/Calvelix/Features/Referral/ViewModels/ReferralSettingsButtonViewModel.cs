/*
 * Settings referral button that loads referral info once when the screen opens and caches it. It
 * shows itself only if the info is non-null, with a description chosen by reward type. A click
 * does not query again. It opens the socials referral screen with a Settings-origin context built
 * from the cached info, or it shows the unavailable dialog.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Referral.Analytics.Controllers;
using Calvelix.Features.Referral.Models;
using Calvelix.Features.Referral.Queries;
using Calvelix.Features.Referral.Mappers;

namespace Calvelix.Features.Referral.ViewModels;

public class ReferralSettingsButtonViewModel : ReferralSettingsButtonBaseViewModel
{
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;

    /// <summary>
    /// Null until ScreenOpened runs, and null again whenever the query returns null.
    /// </summary>
    private ReferralInfo _referralInfo;

    public ReferralSettingsButtonViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IMediator mediator,
        IUserNotifier userNotifier,
        IAppNavigator appNavigator,
        IReferralAnalyticsController referralAnalyticsController)
        : base(eventAggregator, analyticsController, userNotifier, referralAnalyticsController)
    {
        _appNavigator = appNavigator;
        _mediator = mediator;
    }

    /// <summary>
    /// Assigned only when info exists, so a later open with no info keeps the previous description.
    /// </summary>
    public ITranslation DescriptionTranslation { get; private set; }

    protected override async Task ShowReferralSettings()
    {
        // Before ScreenOpened has run, or after it received null, this takes the dialog branch.
        if (_referralInfo?.IsAllowedToRefer == true)
        {
            await _appNavigator.OpenScreen<ReferralWithSocialsViewModel>(
                ReferralInfoMapper.ToContext(_referralInfo, ReferralOpenedVia.Settings));
        }
        else
        {
            await ShowNotAllowedToReferDialog();
        }
    }

    internal override async Task ScreenOpened()
    {
        var referralInfo = await _mediator.Send(new ReferralInfoQuery());
        _referralInfo = referralInfo;

        if (_referralInfo == null)
        {
            IsVisible.Value = false;
        }
        else
        {
            IsVisible.Value = true;
            DescriptionTranslation = GetDescriptionTranslation();
        }
    }

    private ITranslation GetDescriptionTranslation()
    {
        // No null check is needed because ScreenOpened only calls this with non-null info. For
        // example, MoneyAndMonths passes the money payout and then the month payout; None or any
        // unlisted reward uses the no-reward key.
        return _referralInfo.Reward switch
        {
            RewardType.Months => GetTranslation(
                "Referral_SettingsButton_Description_RewardMonths",
                _referralInfo.PossibleMonthPayout),
            RewardType.MoneyAndMonths => GetTranslation(
                "Referral_SettingsButton_Description_RewardMoneyAndMonths",
                _referralInfo.PossibleMoneyPayout,
                _referralInfo.PossibleMonthPayout),
            _ => GetTranslation("Referral_SettingsButton_Description_NoReward")
        };
    }
}
