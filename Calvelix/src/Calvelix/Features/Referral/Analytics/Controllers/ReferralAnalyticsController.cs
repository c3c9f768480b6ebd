/*
 * Turns referral screen, notification, banner and share interactions into analytics events sent
 * through the injected IAnalyticsController as button clicks, screen views or dialog events. Each
 * public method uses a fixed action name. Most also build a label from the reward type and from
 * where the referral screen was opened, using private lookup helpers. Share and copy-message
 * events append a platform suffix such as "_discord". Every call awaits the underlying trigger, so
 * its failures reach the caller.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Referral.Models;

namespace Calvelix.Features.Referral.Analytics.Controllers
{
    public class ReferralAnalyticsController : IReferralAnalyticsController
    {
        private readonly IAnalyticsController _analyticsController;

        public ReferralAnalyticsController(IAnalyticsController analyticsController)
        {
            _analyticsController = analyticsController;
        }

        /// <summary>
        /// Legacy variant: the copy-link action with no label.
        /// </summary>
        public async Task SendLegacyCopyLinkClickedAnalytics()
        {
            await _analyticsController.TriggerButtonClickEvent("RaFCopyReferralLink");
        }

        /// <summary>
        /// Same action as the legacy copy-link event, but labelled by reward and source; for
        /// example, Months opened from Home gives "home_raf_free_months".
        /// </summary>
        public async Task SendCopyLinkClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: "RaFCopyReferralLink",
                label: GetReferralRewardsAnalyticsLabel(reward, openedVia)
            );
        }

        /// <summary>
        /// Discord is the only platform with a copy-message event; for example, the label can be
        /// "settings_raf_no_rewards_discord".
        /// </summary>
        public async Task SendDiscordCopyMessageClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await SendCopyMessageClickedAnalytics(reward, openedVia, labelPostfix: "_discord");
        }

        /// <summary>
        /// Screen-view counterpart of the copy-link label: the "ReferAFriend" action with the
        /// reward and source label.
        /// </summary>
        public async Task SendReferralWithSocialsScreenViewedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await _analyticsController.TriggerScreenViewEvent(
                action: "ReferAFriend",
                label: GetReferralRewardsAnalyticsLabel(reward, openedVia)
            );
        }

        /// <summary>
        /// The four share methods differ only in their suffix. For example, MoneyAndMonths opened
        /// from Settings and shared on Twitter sends "RaFShareLink" with
        /// "settings_raf_money_or_free_months_twitter".
        /// </summary>
        public async Task SendShareOnFacebookClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await SendShareOnSocialsClickedAnalytics(reward, openedVia, labelPostfix: "_facebook");
        }

        public async Task SendShareOnTwitterClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await SendShareOnSocialsClickedAnalytics(reward, openedVia, labelPostfix: "_twitter");
        }

        public async Task SendShareOnRedditClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await SendShareOnSocialsClickedAnalytics(reward, openedVia, labelPostfix: "_reddit");
        }

        public async Task SendShareOnDiscordClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia)
        {
            await SendShareOnSocialsClickedAnalytics(reward, openedVia, labelPostfix: "_discord");
        }

        public async Task SendRewardCheckClickedAnalytics()
        {
            await _analyticsController.TriggerButtonClickEvent("RaFCheckRewards");
        }

        /// <summary>
        /// Fixed action and label that do not depend on the reward.
        /// </summary>
        public async Task SendReferralUnavailableDialogViewedAnalytics()
        {
            await _analyticsController.TriggerScreenViewEvent(
                action: "Error",
                label: "RaFNoActivePlan"
            );
        }

        public async Task SendReferralLegacyScreenViewedAnalytics()
        {
            await _analyticsController.TriggerScreenViewEvent(action: "ReferAFriend");
        }

        /// <summary>
        /// Notification and banner views are dialog events whose action is the unprefixed reward
        /// name and whose label is the place, "home" or "settings". Their close and CTA clicks use
        /// the prefixed name as the action instead.
        /// </summary>
        public async Task SendNotificationViewedAnalytics(RewardType reward)
        {
            await _analyticsController.TriggerDialogEvent(
                action: GetReferralAnalyticsAction(reward),
                label: "home"
            );
        }

        public async Task SendNotificationClosedAnalytics(RewardType reward)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: GetNotificationAnalyticsActionForClick(reward),
                label: "close"
            );
        }

        public async Task SendNotificationActivatedAnalytics(RewardType reward)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: GetNotificationAnalyticsActionForClick(reward),
                label: "cta"
            );
        }

        public async Task SendBannerViewedAnalytics(RewardType reward)
        {
            await _analyticsController.TriggerDialogEvent(
                action: GetReferralAnalyticsAction(reward),
                label: "settings"
            );
        }

        public async Task SendBannerClosedAnalytics(RewardType reward)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: GetBannerAnalyticsActionForClick(reward),
                label: "close"
            );
        }

        public async Task SendBannerActivatedAnalytics(RewardType reward)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: GetBannerAnalyticsActionForClick(reward),
                label: "cta"
            );
        }

        private async Task SendShareOnSocialsClickedAnalytics(RewardType reward, ReferralOpenedVia openedVia, string labelPostfix)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: "RaFShareLink",
                label: GetReferralRewardsAnalyticsLabel(reward, openedVia) + labelPostfix
            );
        }

        /// <summary>
        /// Settings selects the "settings_" label set and Home selects the "home_" set. Any other
        /// value throws InvalidEnumArgumentException, which surfaces from every public method
        /// taking openedVia.
        /// </summary>
        private static string GetReferralRewardsAnalyticsLabel(RewardType reward, ReferralOpenedVia openedVia)
        {
            return openedVia switch
            {
                ReferralOpenedVia.Settings => GetReferralRewardsAnalyticsLabelWhenSourceIsBanner(reward),
                ReferralOpenedVia.Home => GetReferralRewardsAnalyticsLabelWhenSourceIsNotification(reward),
                _ => throw new InvalidEnumArgumentException(nameof(openedVia), (int)openedVia, openedVia.GetType()),
            };
        }

        private async Task SendCopyMessageClickedAnalytics(
            RewardType reward,
            ReferralOpenedVia openedVia,
            string labelPostfix)
        {
            await _analyticsController.TriggerButtonClickEvent(
                action: "RaFCopyReferralMessage",
                label: GetReferralRewardsAnalyticsLabel(reward, openedVia) + labelPostfix
            );
        }

        /// <summary>
        /// Any reward other than Months or MoneyAndMonths falls back to the no-rewards label
        /// instead of throwing.
        /// </summary>
        private static string GetReferralRewardsAnalyticsLabelWhenSourceIsBanner(RewardType reward)
        {
            return reward switch
            {
                RewardType.Months => "settings_raf_free_months",
                RewardType.MoneyAndMonths => "settings_raf_money_or_free_months",
                _ => "settings_raf_no_rewards",
            };
        }

        private static string GetReferralRewardsAnalyticsLabelWhenSourceIsNotification(RewardType reward)
        {
            return reward switch
            {
                RewardType.Months => "home_raf_free_months",
                RewardType.MoneyAndMonths => "home_raf_money_or_free_months",
                _ => "home_raf_no_rewards",
            };
        }

        /// <summary>
        /// Returns the same strings as the Home label helper, here used as the click action.
        /// </summary>
        private static string GetNotificationAnalyticsActionForClick(RewardType reward)
        {
            return reward switch
            {
                RewardType.Months => "home_raf_free_months",
                RewardType.MoneyAndMonths => "home_raf_money_or_free_months",
                _ => "home_raf_no_rewards",
            };
        }

        /// <summary>
        /// Unprefixed dialog actions; for example, Months gives "raf_free_months".
        /// </summary>
        private static string GetReferralAnalyticsAction(RewardType reward)
        {
            return reward switch
            {
                RewardType.Months => "raf_free_months",
                RewardType.MoneyAndMonths => "raf_money_or_free_months",
                _ => "raf_no_rewards",
            };
        }

        /// <summary>
        /// Returns the same strings as the Settings label helper, used as the action for banner
        /// close and CTA clicks.
        /// </summary>
        private static string GetBannerAnalyticsActionForClick(RewardType reward)
        {
            return reward switch
            {
                RewardType.Months => "settings_raf_free_months",
                RewardType.MoneyAndMonths => "settings_raf_money_or_free_months",
                _ => "settings_raf_no_rewards",
            };
        }
    }
}
