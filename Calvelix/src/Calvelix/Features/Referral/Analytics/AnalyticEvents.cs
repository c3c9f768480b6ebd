/*
 * String constants for referral analytics events, split into action names, label postfixes and
 * labels. Action names use either a "RaF" camel-case prefix or snake_case "raf_" reward names. The
 * home and settings reward strings appear with identical values in both Actions and Labels, so
 * either class gives the same text for those events.
 */
using Calvelix.Features.Referral.Models;
namespace Calvelix.Features.Referral.Analytics;

public static class AnalyticEvents
{
    public static class Actions
    {
        public const string ReferAFriend = "ReferAFriend";
        public const string ReferralCheckRewards = "RaFCheckRewards";
        public const string ReferralCopyReferralLink = "RaFCopyReferralLink";
        public const string ReferralCopyReferralMessage = "RaFCopyReferralMessage";
        public const string ReferralShareLink = "RaFShareLink";
        public const string Error = "Error";

        /// <summary>
        /// Three reward-tier names whose suffixes parallel the RewardType values None, Months and
        /// MoneyAndMonths.
        /// </summary>
        public const string ReferralMoneyAndMonthsReward = "raf_money_or_free_months";
        public const string ReferralMonthsReward = "raf_free_months";
        public const string ReferralNoRewards = "raf_no_rewards";

        /// <summary>
        /// The same three tiers, prefixed with the screen that opened the referral feature,
        /// matching ReferralOpenedVia.Home.
        /// </summary>
        public const string HomeReferralMoneyAndMonthsReward = "home_raf_money_or_free_months";
        public const string HomeReferralMonthsReward = "home_raf_free_months";
        public const string HomeReferralNoRewards = "home_raf_no_rewards";

        /// <summary>
        /// Settings-prefixed counterparts of the home tier names, matching
        /// ReferralOpenedVia.Settings.
        /// </summary>
        public const string SettingsReferralMoneyAndMonthsReward = "settings_raf_money_or_free_months";
        public const string SettingsReferralMonthsReward = "settings_raf_free_months";
        public const string SettingsReferralNoRewards = "settings_raf_no_rewards";
    }

    /// <summary>
    /// Each postfix starts with an underscore, so appending one to a label gives a joined name, for
    /// example "home" + "_discord" = "home_discord".
    /// </summary>
    public static class LabelPostfixes
    {
        public const string Discord = "_discord";
        public const string Facebook = "_facebook";
        public const string Reddit = "_reddit";
        public const string Twitter = "_twitter";
    }

    public static class Labels
    {
        public const string Home = "home";
        public const string Settings = "settings";
        public const string CallForAction = "cta";
        public const string Close = "close";

        /// <summary>
        /// Uses the camel-case "RaF" style of the action names rather than the snake_case of its
        /// neighbours.
        /// </summary>
        public const string ReferralNoActivePlan = "RaFNoActivePlan";

        public const string HomeReferralMoneyAndMonthsReward = "home_raf_money_or_free_months";
        public const string HomeReferralMonthsReward = "home_raf_free_months";
        public const string HomeReferralNoRewards = "home_raf_no_rewards";

        public const string SettingsReferralMoneyAndMonthsReward = "settings_raf_money_or_free_months";
        public const string SettingsReferralMonthsReward = "settings_raf_free_months";
        public const string SettingsReferralNoRewards = "settings_raf_no_rewards";
    }
}
