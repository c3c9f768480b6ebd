/*
 * Contract for sending referral analytics for screen views, clicks, share and copy actions,
 * notifications and banners. Every method is asynchronous and returns only a Task.
 */
using System.Threading.Tasks;
using Calvelix.Features.Referral.Models;

namespace Calvelix.Features.Referral.Analytics.Controllers;

public interface IReferralAnalyticsController
{
    Task SendReferralUnavailableDialogViewedAnalytics();
    Task SendReferralLegacyScreenViewedAnalytics();
    Task SendRewardCheckClickedAnalytics();
    /// <summary>
    /// Share, copy and socials-screen methods take both the reward tier and the opening screen,
    /// unlike the legacy, notification and banner methods.
    /// </summary>
    Task SendShareOnFacebookClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendShareOnTwitterClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendShareOnRedditClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendShareOnDiscordClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendDiscordCopyMessageClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendCopyLinkClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendLegacyCopyLinkClickedAnalytics();
    Task SendReferralWithSocialsScreenViewedAnalytics(RewardType reward, ReferralOpenedVia openedVia);
    Task SendNotificationViewedAnalytics(RewardType reward);
    Task SendNotificationClosedAnalytics(RewardType reward);
    Task SendNotificationActivatedAnalytics(RewardType reward);
    Task SendBannerViewedAnalytics(RewardType reward);
    Task SendBannerClosedAnalytics(RewardType reward);
    Task SendBannerActivatedAnalytics(RewardType reward);
}
