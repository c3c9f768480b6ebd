/*
 * Holds snake_case analytics action and label strings for the web content blocker. Actions cover
 * the intro, setup steps, upgrade, errors, saving, two-factor authentication, device renaming and
 * the banner. Labels cover toggles, lock states, device and save choices, and failure outcomes. As
 * const strings, changed values reach callers in other assemblies only once those are rebuilt.
 */
namespace Calvelix.Features.WebContentBlocker.Analytics;

public static class AnalyticEvents
{
    public static class Actions
    {
        public const string WebContentBlockerIntro = "web_content_blocker_intro";

        /// <summary>
        /// Setup1 and Setup2 differ from WebContentBlockerSetup only by the trailing step digit.
        /// </summary>
        public const string WebContentBlockerSetup1 = "web_content_blocker_setup1";
        public const string WebContentBlockerSetup2 = "web_content_blocker_setup2";

        /// <summary>
        /// web_content_blocker is also the value of Labels.WebContentBlocker, so the string alone
        /// does not tell action from label.
        /// </summary>
        public const string WebContentBlocker = "web_content_blocker";
        public const string WebContentBlockerSetup = "web_content_blocker_setup";
        public const string WebContentBlockerUpgrade = "web_content_blocker_upgrade";

        public const string WebContentBlockerError = "web_content_blocker_error";

        public const string WebContentBlockerSaveChanges = "web_content_blocker_save_changes";

        /// <summary>
        /// The two values differ only by the enable_ prefix.
        /// </summary>
        public const string WebContentBlockerEnable2Fa = "web_content_blocker_enable_2fa";
        public const string WebContentBlocker2Fa = "web_content_blocker_2fa";

        public const string WebContentBlockerRenameDevice = "web_content_blocker_rename_device";

        public const string WebContentBlockerBanner = "web_content_blocker_banner";
    }

    public static class Labels
    {
        public const string On = "on";
        public const string Off = "off";
        public const string Completed = "completed";
        public const string Verify = "verify";

        public const string LockSettings = "lock_settings";
        public const string UnlockSettings = "unlock_settings";

        public const string YourDevices = "your_devices";
        public const string Save = "save";
        /// <summary>
        /// The Global variant differs only by its _global suffix.
        /// </summary>
        public const string StoppedWorkingRestart = "stopped_working_restart";
        public const string StoppedWorkingRestartGlobal = "stopped_working_restart_global";
        public const string DiscardChanges = "discard_changes";
        public const string Close = "close";
        public const string SetUpThisDevice = "set_up_this_device";
        /// <summary>
        /// next is also the value of DynamicOnboardingEvents.Labels.Next, so the string alone does
        /// not tell the feature.
        /// </summary>
        public const string Next = "next";
        public const string UpgradeToOne = "upgrade_to_one";

        public const string CantTurnOnClose = "cant_turn_on_close";
        public const string CantTurnOn = "cant_turn_on";
        public const string CantTurnOnGoToHelpCenter = "cant_turn_on_go_to_help_center";

        public const string AccountSettings = "account_settings";
        public const string WebContentBlocker = "web_content_blocker";
        public const string EditDeviceName = "edit_device_name";
        public const string NoIpv4DnsAddress = "no_ipv4_dns_address";
    }
}
