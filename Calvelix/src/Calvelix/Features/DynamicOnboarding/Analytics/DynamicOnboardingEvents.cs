/*
 * Holds the snake_case strings used as analytics action and label values for the dynamic
 * onboarding flow. Actions name screens and steps, grouped by VPN, Alert, antivirus, search and
 * alternative ID, plus the start, final, exit and restart steps. Labels name user choices and
 * outcomes on those screens. Because the values are const strings, changing one changes what is
 * recorded for that event in every caller once it is rebuilt, and some values are shared between
 * the two groups.
 */
namespace Calvelix.Features.DynamicOnboarding.Analytics;

public static class DynamicOnboardingEvents
{
    /// <summary>
    /// The Day1 variants differ from the plain start and final screen values only by the _day1
    /// suffix.
    /// </summary>
    public static class Actions
    {
        public const string StartScreen = "start_screen";
        public const string StartScreenDay1 = "start_screen_day1";
        public const string FinalScreen = "final_screen";
        public const string FinalScreenDay1 = "final_screen_day1";

        public const string VpnIntroScreen = "vpn_intro_screen";
        public const string VpnConnectionsScreen = "vpn_connections_screen";
        public const string VpnFinalScreen = "vpn_final_screen";

        public const string AlertIntroScreen = "alert_intro_screen";
        public const string AlertVerificationScreen = "alert_verification_screen";
        public const string AlertFinalScreen = "alert_final_screen";

        /// <summary>
        /// Antivirus values use the shorter av_ prefix, and AntivirusModifyProtectionsScreen drops
        /// the _screen suffix: its value is av_modify_protections.
        /// </summary>
        public const string AntivirusIntroScreen = "av_intro_screen";
        public const string AntivirusSkipSetup = "av_skip_setup";
        public const string AntivirusProtectionsScreen = "av_protections_screen";
        public const string AntivirusModifyProtectionsScreen = "av_modify_protections";
        public const string AntivirusFinalScreen = "av_final_screen";

        public const string SearchIntroScreen = "search_intro_screen";
        public const string SearchFinalScreen = "search_final_screen";

        /// <summary>
        /// ExitSetup has the same value, exit_setup, here and in Labels, so the string alone does
        /// not tell which group it came from.
        /// </summary>
        public const string ExitSetup = "exit_setup";
        public const string Restart = "restart";

        public const string AltIdIntroScreen = "altid_intro_screen";
        /// <summary>
        /// Apart from the intro and final entries, the alternative ID screen values drop the
        /// _screen suffix, so, for example, AltIdEmailVerificationScreen is altid_verification.
        /// </summary>
        public const string AltIdEmailGeneratedScreen = "altid_email_generated";
        /// <summary>
        /// The same value, skip_altid, also appears as Labels.SkipAltId.
        /// </summary>
        public const string SkipAltId = "skip_altid";
        public const string AltIdEmailExplanationScreen = "altid_email_explanation";
        public const string AltIdEmailSendingScreen = "altid_email_sending";
        public const string AltIdEmailForwardingScreen = "altid_email_forwarding";
        public const string AltIdEmailVerificationScreen = "altid_verification";
        public const string AltIdFinalScreen = "altid_final_screen";
    }

    public static class Labels
    {
        public const string Skip = "skip";
        public const string SkipAlert = "skip_alert";
        public const string SkipAntivirus = "skip_antivirus";
        public const string SkipVpn = "skip_vpn";
        public const string Start = "start";
        public const string Continue = "continue";
        public const string ExitSetup = "exit_setup";
        public const string View = "view";
        public const string DoneAllProducts = "done_all_products";
        /// <summary>
        /// The Several and One variants extend done_all_products with a suffix, so all three remain
        /// distinct strings.
        /// </summary>
        public const string DoneAllProductsSeveral = "done_all_products_several";
        public const string DoneAllProductsOne = "done_all_products_one";
        public const string DoneSomeProducts = "done_some_products";
        public const string DoneNoProducts = "done_no_products";

        /// <summary>
        /// These values use a double underscore as a separator, as in
        /// quick_connect__change_country; a single underscore would give a different string.
        /// </summary>
        public const string QuickConnectChangeCountry = "quick_connect__change_country";
        public const string LocationsExplanation = "locations_explanation";
        public const string FirstConnectionLocationsList = "first_connection__locations_list";
        public const string QuickConnectExplanation = "quick_connect_explanation";
        public const string FirstConnectionQuickConnect = "first_connection__quick_connect";

        /// <summary>
        /// EmailVerificationSuccessful and EmailVerificationFailed differ from
        /// VerificationSuccessful and VerificationFailed below only by the email_ prefix.
        /// </summary>
        public const string AddEmailMonitor = "add_email_monitor";
        public const string EmailVerificationSuccessful = "email_verification_successful";
        public const string EmailVerificationFailed = "email_verification_failed";
        public const string EditEmail = "edit_email";
        public const string SendNewCode = "send_new_code";
        public const string TechnicalIssue = "technical_issue";

        public const string ScanDevice = "scan_device";
        public const string OutdatedOsVersion = "outdated_os_version";
        public const string OsNotSupported = "os_not_supported";
        /// <summary>
        /// The value drops the "is" of the constant name: another_antivirus_active.
        /// </summary>
        public const string AnotherAntivirusIsActive = "another_antivirus_active";

        public const string ManageProtections = "manage_protections";
        public const string TurnOn = "turn_on";
        public const string RealTimeOff = "real_time_off";
        public const string WebProtectionOff = "web_protection_off";
        public const string ScheduledScansOff = "scheduled_scans_off";
        public const string StartInitialScan = "start_initial_scan";
        public const string Confirm = "confirm";
        public const string Settings = "settings";

        public const string SkipSearch = "skip_search";
        public const string SearchEmptyQuery = "search_empty_query";
        public const string SearchQueryEntered = "search_query_entered";

        public const string SkipAltId = "skip_altid";
        public const string GenerateAltEmail = "generate_alt_email";
        public const string Next = "next";
        public const string EmailAlreadyVerified = "email_already_verified";
        public const string Verify = "verify";
        public const string VerificationSuccessful = "verification_successful";
        public const string VerificationFailed = "verification_failed";
    }
}
