/*
 * Exposes localized interface text for the antivirus screens, dialogs, notifications and
 * protection history as static read-only string properties. Each getter passes a fixed key,
 * spelled exactly like the property, to ResourceManager.GetString together with resourceCulture,
 * so every read is a fresh lookup and not a stored value. No property takes arguments or changes
 * the text, so choosing between variants and inserting values into the text happen in the code
 * that reads these properties. The getters keep no state of their own and share only the resource
 * manager and the culture field.
 */
namespace Calvelix.Application.Resources {
    public partial class Texts {
        
        /// <summary>
        /// The key literal is the property name written out in full. Renaming the property alone
        /// leaves the lookup working. Editing the literal alone breaks it, because ResourceManager
        /// matches names case-sensitively unless its IgnoreCase flag is set.
        /// </summary>
        public static string Antivirus_FeedbackDialog_PleaseSelectNumber_Warning {
            get {
                // When resourceCulture is null, GetString uses the calling thread's
                // CurrentUICulture. Otherwise it tries that culture, then each parent culture,
                // then the neutral resources, and returns null only if none of them holds the key.
                return ResourceManager.GetString("Antivirus_FeedbackDialog_PleaseSelectNumber_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing is cached in this getter. Two reads can return different text if resourceCulture
        /// or the thread's UI culture changes between them.
        /// </summary>
        public static string Antivirus_FeedbackDialog_SubmitButtonText {
            get {
                // A null result here means the key exists in no culture of the fallback chain. The
                // caller receives null, not an exception, so a missing entry can go unnoticed
                // until the text is shown.
                return ResourceManager.GetString("Antivirus_FeedbackDialog_SubmitButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The stored text comes back as it is, with no trimming, formatting or escaping. If the
        /// resource holds placeholders, the caller has to fill them.
        /// </summary>
        public static string Antivirus_FeedbackDialog_VerySafe_SelectionDetails {
            get {
                return ResourceManager.GetString("Antivirus_FeedbackDialog_VerySafe_SelectionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// The full-scan and quick-scan first-run descriptions are separate keys. Because the
        /// getters take no input, the choice of which one to show is made wherever these properties
        /// are read.
        /// </summary>
        public static string Antivirus_FirstScan_Full_Description {
            get {
                return ResourceManager.GetString("Antivirus_FirstScan_Full_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Static access means no Texts instance is needed. Every call goes through the single
        /// ResourceManager used by all properties of the class.
        /// </summary>
        public static string Antivirus_FirstScan_LetsCheckYourSystem_Title {
            get {
                return ResourceManager.GetString("Antivirus_FirstScan_LetsCheckYourSystem_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Changing the translated value of this key needs only a resource edit, because the getter
        /// holds no copy of the text.
        /// </summary>
        public static string Antivirus_FirstScan_Quick_Description {
            get {
                return ResourceManager.GetString("Antivirus_FirstScan_Quick_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// A translation with an empty value returns an empty string, not null, so only a key that
        /// is absent from every culture gives null.
        /// </summary>
        public static string Antivirus_FirstScan_RunScanToCheckForThreats_Description {
            get {
                return ResourceManager.GetString("Antivirus_FirstScan_RunScanToCheckForThreats_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a new string means adding both a resource entry and a getter like this one with
        /// the same name; either one alone does not produce usable text.
        /// </summary>
        public static string Antivirus_FirstScan_StartYourFirstScan_ButtonText {
            get {
                return ResourceManager.GetString("Antivirus_FirstScan_StartYourFirstScan_ButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and Antivirus_ManualScans_FullScanTitle are independent entries. Changing the
        /// wording of one does not affect the other, even if they read the same in some language.
        /// </summary>
        public static string Antivirus_FullScan {
            get {
                return ResourceManager.GetString("Antivirus_FullScan", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each home-screen button label is its own lookup. A missing translation for one falls
        /// back through the culture chain on its own without affecting its neighbours.
        /// </summary>
        public static string Antivirus_Home_ExtraToolsButtonText {
            get {
                return ResourceManager.GetString("Antivirus_Home_ExtraToolsButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter does not depend on other properties in the class, so labels can be read in
        /// any order and any number of times.
        /// </summary>
        public static string Antivirus_Home_ManualScansButtonText {
            get {
                return ResourceManager.GetString("Antivirus_Home_ManualScansButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter runs on whatever thread reads it and uses that thread's UI culture whenever
        /// resourceCulture is null, so a background thread with a different culture can get a
        /// different language.
        /// </summary>
        public static string Antivirus_Home_QuarantineButtonText {
            get {
                return ResourceManager.GetString("Antivirus_Home_QuarantineButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Initialization_Step keys are read one at a time. This class puts no order on them,
        /// so the order in which the steps appear is set by the caller.
        /// </summary>
        public static string Antivirus_Initialization_Step_CheckingDb {
            get {
                return ResourceManager.GetString("Antivirus_Initialization_Step_CheckingDb", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns text only and reports nothing about initialization itself, so showing
        /// it does not mean the step has started.
        /// </summary>
        public static string Antivirus_Initialization_Step_Initializing {
            get {
                return ResourceManager.GetString("Antivirus_Initialization_Step_Initializing", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key holds a label for a step. Reading it starts no scan.
        /// </summary>
        public static string Antivirus_Initialization_Step_Scanning {
            get {
                return ResourceManager.GetString("Antivirus_Initialization_Step_Scanning", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like its sibling step labels, this value falls back to the neutral resources when the
        /// active culture has no entry for the key.
        /// </summary>
        public static string Antivirus_Initialization_Step_Updating {
            get {
                return ResourceManager.GetString("Antivirus_Initialization_Step_Updating", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text for the installation entry point. Its key shares the Antivirus_InstallAntivirus
        /// prefix with the next property, but the two are unrelated lookups.
        /// </summary>
        public static string Antivirus_InstallAntivirus {
            get {
                return ResourceManager.GetString("Antivirus_InstallAntivirus", resourceCulture);
            }
        }
        
        /// <summary>
        /// A key that begins with another key's name is still a separate entry, because resource
        /// names are matched as whole strings and not by prefix.
        /// </summary>
        public static string Antivirus_InstallAntivirus_RootCertificateDescription {
            get {
                return ResourceManager.GetString("Antivirus_InstallAntivirus_RootCertificateDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Singular and plural last-scan ages, such as DayAgo and DaysAgo, are separate keys. The
        /// getter has no count parameter and cannot choose between them, so the caller must pick
        /// the form.
        /// </summary>
        public static string Antivirus_LastScan_DayAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_DayAgo", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the stored text holds a slot for a number, that slot is filled outside this class,
        /// since the value comes back unformatted.
        /// </summary>
        public static string Antivirus_LastScan_DaysAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_DaysAgo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Hour, minute, month and year forms follow the same pattern as the day forms: one key for
        /// the singular and one for the plural.
        /// </summary>
        public static string Antivirus_LastScan_HourAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_HourAgo", resourceCulture);
            }
        }
        
        public static string Antivirus_LastScan_HoursAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_HoursAgo", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has no count variant. It is a single fixed text and has no singular or plural
        /// pair.
        /// </summary>
        public static string Antivirus_LastScan_LessThanMinute {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_LessThanMinute", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up under the same culture rules as the other age texts, so every age string shown
        /// at one time comes from the same language only if the culture does not change between
        /// reads.
        /// </summary>
        public static string Antivirus_LastScan_MinuteAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_MinuteAgo", resourceCulture);
            }
        }
        
        public static string Antivirus_LastScan_MinutesAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_MinutesAgo", resourceCulture);
            }
        }
        
        /// <summary>
        /// If a translation defines only some of the age keys, the others come from the neutral
        /// resources, and one screen can then mix two languages.
        /// </summary>
        public static string Antivirus_LastScan_MonthAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_MonthAgo", resourceCulture);
            }
        }
        
        public static string Antivirus_LastScan_MonthsAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_MonthsAgo", resourceCulture);
            }
        }
        
        /// <summary>
        /// The year forms are the largest unit among the last-scan age keys here. Nothing in this
        /// class caps or converts ages, so any such limit lives in the caller.
        /// </summary>
        public static string Antivirus_LastScan_YearAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_YearAgo", resourceCulture);
            }
        }
        
        public static string Antivirus_LastScan_YearsAgo {
            get {
                return ResourceManager.GetString("Antivirus_LastScan_YearsAgo", resourceCulture);
            }
        }
        
        /// <summary>
        /// A general last-scan label, kept separate from the age texts above, so the two can be
        /// combined in whatever order a translation needs.
        /// </summary>
        public static string Antivirus_LastScanText {
            get {
                return ResourceManager.GetString("Antivirus_LastScanText", resourceCulture);
            }
        }
        
        /// <summary>
        /// A plain lookup with no side effects. Reading it does not change any setting that the
        /// text may describe.
        /// </summary>
        public static string Antivirus_Lightweight {
            get {
                return ResourceManager.GetString("Antivirus_Lightweight", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the ManualScans group below are distinct entries, so a shared wording has
        /// to be kept in step by hand in each translation.
        /// </summary>
        public static string Antivirus_ManualScan {
            get {
                return ResourceManager.GetString("Antivirus_ManualScan", resourceCulture);
            }
        }
        
        /// <summary>
        /// Button caption only. The getter triggers no scan and no navigation.
        /// </summary>
        public static string Antivirus_ManualScans_CheckScansButtonText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_CheckScansButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// This text is read fresh on each access, so a dialog built after a culture switch picks
        /// up the new language.
        /// </summary>
        public static string Antivirus_ManualScans_ChooseFileOrFolder {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_ChooseFileOrFolder", resourceCulture);
            }
        }
        
        /// <summary>
        /// The custom scan title and description are stored as two keys, so each can be translated
        /// to fit its own layout.
        /// </summary>
        public static string Antivirus_ManualScans_CustomScanDescription {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_CustomScanDescription", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualScans_CustomScanTitle {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_CustomScanTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text for a drag-and-drop hint. This class does not handle dropped items and only
        /// supplies the words.
        /// </summary>
        public static string Antivirus_ManualScans_DragAndDropDescription {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_DragAndDropDescription", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualScans_FullScanDescription {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_FullScanDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// "ScheduledAt" and "ScheduledTodayAt" are separate keys for full scans. The getter
        /// returns raw text, so any time or date must be inserted by the caller, and the choice
        /// between "today" and a general date is also made there.
        /// </summary>
        public static string Antivirus_ManualScans_FullScanScheduledAtMessageText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_FullScanScheduledAtMessageText", resourceCulture);
            }
        }
        
        /// <summary>
        /// This pair exists once for full scans and once for quick scans. Editing one translation
        /// leaves the other three texts untouched.
        /// </summary>
        public static string Antivirus_ManualScans_FullScanScheduledTodayAtMessageText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_FullScanScheduledTodayAtMessageText", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualScans_FullScanTitle {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_FullScanTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Quick scan title, description and scheduling texts mirror the full-scan set key for key,
        /// each resolved on its own.
        /// </summary>
        public static string Antivirus_ManualScans_QuickScanDescription {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_QuickScanDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern as the full-scan scheduled text: the getter does no formatting, and a
        /// placeholder in the value stays literal until the caller fills it.
        /// </summary>
        public static string Antivirus_ManualScans_QuickScanScheduledAtMessageText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_QuickScanScheduledAtMessageText", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualScans_QuickScanScheduledTodayAtMessageText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_QuickScanScheduledTodayAtMessageText", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualScans_QuickScanTitle {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_QuickScanTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Generic scan button caption. Any screen that reads it gets the same text for the active
        /// culture.
        /// </summary>
        public static string Antivirus_ManualScans_ScanButtonText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_ScanButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The scheduled-scans-off button and message are separate keys so that they can be placed
        /// in different parts of the interface.
        /// </summary>
        public static string Antivirus_ManualScans_ScheduledScansOffButtonText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_ScheduledScansOffButtonText", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualScans_ScheduledScansOffMessageText {
            get {
                return ResourceManager.GetString("Antivirus_ManualScans_ScheduledScansOffMessageText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The manual update dialog uses three keys: description, message and secondary action. The
        /// dialog has to read each one, because no getter combines them.
        /// </summary>
        public static string Antivirus_ManualUpdateDialog_Description {
            get {
                return ResourceManager.GetString("Antivirus_ManualUpdateDialog_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_ManualUpdateDialog_Message {
            get {
                return ResourceManager.GetString("Antivirus_ManualUpdateDialog_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// Secondary-action text is looked up like any other string; which button it ends up on is
        /// decided by the caller.
        /// </summary>
        public static string Antivirus_ManualUpdateDialog_SecondaryActionText {
            get {
                return ResourceManager.GetString("Antivirus_ManualUpdateDialog_SecondaryActionText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Title and description for the restart prompt are separate lookups, and nothing here
        /// checks whether a restart is actually needed.
        /// </summary>
        public static string Antivirus_Needs_Restart_Description {
            get {
                return ResourceManager.GetString("Antivirus_Needs_Restart_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_Needs_Restart_Title {
            get {
                return ResourceManager.GetString("Antivirus_Needs_Restart_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four AddWebsiteToExclusionsRequest keys (checkbox, main text, primary and secondary
        /// button) each resolve on their own. A partial translation can leave some of them in the
        /// neutral language.
        /// </summary>
        public static string Antivirus_NetProtection_AddWebsiteToExclusionsRequestCheckbox {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_AddWebsiteToExclusionsRequestCheckbox", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_AddWebsiteToExclusionsRequestMainText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_AddWebsiteToExclusionsRequestMainText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_AddWebsiteToExclusionsRequestPrimaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_AddWebsiteToExclusionsRequestPrimaryButton", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_AddWebsiteToExclusionsRequestSecondaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_AddWebsiteToExclusionsRequestSecondaryButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// Download-blocked texts use description, main text, secondary and tertiary button keys.
        /// There is no primary-button key in this group, so a primary button would have to use text
        /// from elsewhere.
        /// </summary>
        public static string Antivirus_NetProtection_DownloadBlockedDescription {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_DownloadBlockedDescription", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_DownloadBlockedMainText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_DownloadBlockedMainText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_DownloadBlockedSecondaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_DownloadBlockedSecondaryButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tertiary-button text. The getter does not say which action the button performs.
        /// </summary>
        public static string Antivirus_NetProtection_DownloadBlockedTertiaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_DownloadBlockedTertiaryButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Exclusions keys cover the title, description, text box, checkbox and button of the
        /// exclusions screen, and each one is a separate resource entry.
        /// </summary>
        public static string Antivirus_NetProtection_Exclusions_ButtonText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_ButtonText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Exclusions_CheckboxText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_CheckboxText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Exclusions_DescriptionText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_DescriptionText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The exclusions error messages have three variants: no address, already excluded and does
        /// not exist. Deciding which one applies happens outside this class, since the getter only
        /// returns text.
        /// </summary>
        public static string Antivirus_NetProtection_Exclusions_Error_NoUrl {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_Error_NoUrl", resourceCulture);
            }
        }
        
        /// <summary>
        /// Error text returned as stored. No address is inserted here, so a message that names the
        /// address depends on the caller's formatting.
        /// </summary>
        public static string Antivirus_NetProtection_Exclusions_Error_UrlAlreadyExcluded {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_Error_UrlAlreadyExcluded", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Exclusions_Error_UrlDoesNotExist {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_Error_UrlDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text-box error text is a separate key from the three specific error messages, so both
        /// can appear together without sharing wording.
        /// </summary>
        public static string Antivirus_NetProtection_Exclusions_TextboxErrorText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_TextboxErrorText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Exclusions_TextboxText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_TextboxText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Exclusions_TitleText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Exclusions_TitleText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The introduction screen uses a title, a description and a button key, all read
        /// independently through resourceCulture.
        /// </summary>
        public static string Antivirus_NetProtection_Introduction_ButtonText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Introduction_ButtonText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Introduction_DescriptionText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Introduction_DescriptionText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_Introduction_TitleText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Introduction_TitleText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Loader text is a static string here. Any progress value shown next to it comes from
        /// outside.
        /// </summary>
        public static string Antivirus_NetProtection_Loader_Text {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_Loader_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// UrlExcluded and WebsiteExcluded are separate key sets, each with a main text and a
        /// primary button, so the two notices can be worded differently.
        /// </summary>
        public static string Antivirus_NetProtection_UrlExcludedMainText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_UrlExcludedMainText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_UrlExcludedPrimaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_UrlExcludedPrimaryButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// Added and removed exclusion confirmations are separate keys. Choosing between them
        /// follows the result of an operation that this class does not perform.
        /// </summary>
        public static string Antivirus_NetProtection_WebsiteAddedToExclusions {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteAddedToExclusions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Website-blocked texts provide main, secondary and tertiary keys, matching the
        /// download-blocked group but stored separately.
        /// </summary>
        public static string Antivirus_NetProtection_WebsiteBlockedMainText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteBlockedMainText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_WebsiteBlockedSecondaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteBlockedSecondaryButton", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_WebsiteBlockedTertiaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteBlockedTertiaryButton", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_WebsiteExcludedMainText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteExcludedMainText", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_WebsiteExcludedPrimaryButton {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteExcludedPrimaryButton", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtection_WebsiteRemovedFromExclusions {
            get {
                return ResourceManager.GetString("Antivirus_NetProtection_WebsiteRemovedFromExclusions", resourceCulture);
            }
        }
        
        /// <summary>
        /// A single feedback text with no variants. It resolves like every other key and falls back
        /// to the neutral resources when untranslated.
        /// </summary>
        public static string Antivirus_NetProtectionFeedback_Text {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionFeedback_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// Initialization failure texts come in three message and description pairs: general,
        /// repeated failures and network availability. Which pair is shown is decided by the
        /// caller.
        /// </summary>
        public static string Antivirus_NetProtectionInitializationFailure_Description {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionInitializationFailure_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtectionInitializationFailure_Message {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionInitializationFailure_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// The repeated-failure variant is its own key. Nothing here counts failures, so whatever
        /// counting decides to show this text lives elsewhere.
        /// </summary>
        public static string Antivirus_NetProtectionInitializationFailureMultipleTimes_Description {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionInitializationFailureMultipleTimes_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtectionInitializationFailureMultipleTimes_Message {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionInitializationFailureMultipleTimes_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// The network-availability pair is selected outside this class. The getter itself performs
        /// no network check.
        /// </summary>
        public static string Antivirus_NetProtectionInitializationFailureNetworkAvailability_Description {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionInitializationFailureNetworkAvailability_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtectionInitializationFailureNetworkAvailability_Message {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionInitializationFailureNetworkAvailability_Message", resourceCulture);
            }
        }
        
        /// <summary>
        /// Title and description for the pause dialog. Pausing is not done here; only the dialog's
        /// words are provided.
        /// </summary>
        public static string Antivirus_NetProtectionPauseDialog_Description {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionPauseDialog_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtectionPauseDialog_Title {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionPauseDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resumed-notification texts split into a main text and a description, each a standalone
        /// lookup.
        /// </summary>
        public static string Antivirus_NetProtectionResumedNotification_Description {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionResumedNotification_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_NetProtectionResumedNotification_MainText {
            get {
                return ResourceManager.GetString("Antivirus_NetProtectionResumedNotification_MainText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text for a status notice with no threats to report. The getter returns it regardless of
        /// the real protection state.
        /// </summary>
        public static string Antivirus_Notification_AllGood {
            get {
                return ResourceManager.GetString("Antivirus_Notification_AllGood", resourceCulture);
            }
        }
        
        /// <summary>
        /// The 15-minute and 1-hour keys are labels only. No duration is computed, stored or
        /// scheduled in this class.
        /// </summary>
        public static string Antivirus_Notification_DelayRealtimeUnpause_15Min {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayRealtimeUnpause_15Min", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_DelayRealtimeUnpause_1Hour {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayRealtimeUnpause_1Hour", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_DelayRealtimeUnpause_MainText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayRealtimeUnpause_MainText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Title for a delayed scheduled scan. The delay itself is handled by code that reads this
        /// text, not by the getter.
        /// </summary>
        public static string Antivirus_Notification_DelayScheduledScan_Title {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayScheduledScan_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Web-protection delay labels repeat the real-time delay pattern under their own keys, so
        /// the two features can word their choices differently.
        /// </summary>
        public static string Antivirus_Notification_DelayWebProtectionUnpause_15Min {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayWebProtectionUnpause_15Min", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_DelayWebProtectionUnpause_1Hour {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayWebProtectionUnpause_1Hour", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_DelayWebProtectionUnpause_MainText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_DelayWebProtectionUnpause_MainText", resourceCulture);
            }
        }
        
        /// <summary>
        /// One threat and several threats are separate keys, so the singular or plural choice again
        /// belongs to the caller. For example, a count of 1 would need FoundOneThreat and a count
        /// of 2 FoundThreats.
        /// </summary>
        public static string Antivirus_Notification_FoundOneThreat {
            get {
                return ResourceManager.GetString("Antivirus_Notification_FoundOneThreat", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_FoundThreats {
            get {
                return ResourceManager.GetString("Antivirus_Notification_FoundThreats", resourceCulture);
            }
        }
        
        /// <summary>
        /// A missed-scan notice is kept apart from the regular starting-soon texts, so the two
        /// situations can carry different wording.
        /// </summary>
        public static string Antivirus_Notification_MissedScheduledFullScanStartingSoon_Description {
            get {
                return ResourceManager.GetString("Antivirus_Notification_MissedScheduledFullScanStartingSoon_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The single suspicious pattern text pairs with the SuspiciousPatterns key further down
        /// for the plural case.
        /// </summary>
        public static string Antivirus_Notification_OneSuspiciousPattern {
            get {
                return ResourceManager.GetString("Antivirus_Notification_OneSuspiciousPattern", resourceCulture);
            }
        }
        
        /// <summary>
        /// Real-time threat notifications come as primary and secondary text for one threat and for
        /// several threats. That gives four keys, each resolved independently.
        /// </summary>
        public static string Antivirus_Notification_RealtimeMultipleThreatFound_PrimaryText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RealtimeMultipleThreatFound_PrimaryText", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_RealtimeMultipleThreatFound_SecondaryText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RealtimeMultipleThreatFound_SecondaryText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Pause-ending-soon main text and primary action are separate keys, so the action label
        /// can change without touching the message.
        /// </summary>
        public static string Antivirus_Notification_RealtimePauseEndingSoon_MainText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RealtimePauseEndingSoon_MainText", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_RealtimePauseEndingSoon_PrimaryActionText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RealtimePauseEndingSoon_PrimaryActionText", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_RealtimeThreatFound_PrimaryText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RealtimeThreatFound_PrimaryText", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_RealtimeThreatFound_SecondaryText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RealtimeThreatFound_SecondaryText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Short action labels such as Resolve and Results are shared keys. Every notification that
        /// reads them shows the same wording.
        /// </summary>
        public static string Antivirus_Notification_Resolve {
            get {
                return ResourceManager.GetString("Antivirus_Notification_Resolve", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_Results {
            get {
                return ResourceManager.GetString("Antivirus_Notification_Results", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns only the text. The getter does not start a scan or check whether one has run.
        /// </summary>
        public static string Antivirus_Notification_RunFullScanToKeepSafe {
            get {
                return ResourceManager.GetString("Antivirus_Notification_RunFullScanToKeepSafe", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ScanIsDone {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScanIsDone", resourceCulture);
            }
        }
        
        /// <summary>
        /// A not-completed notice is its own key, separate from the scan-done text. Whichever one
        /// is read is chosen by the caller from the scan's outcome.
        /// </summary>
        public static string Antivirus_Notification_ScanWasNotCompleted {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScanWasNotCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the next one belong to the same notice, one for the description and one for
        /// the title.
        /// </summary>
        public static string Antivirus_Notification_ScanWillStartWhenCurrentFinishes_Description {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScanWillStartWhenCurrentFinishes_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ScanWillStartWhenCurrentFinishes_TItle {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScanWillStartWhenCurrentFinishes_TItle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The starting-soon full-scan notice uses title, description and secondary action keys,
        /// with no primary action key in this group.
        /// </summary>
        public static string Antivirus_Notification_ScheduledFullScanStartingSoon_Description {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScheduledFullScanStartingSoon_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ScheduledFullScanStartingSoon_SecondaryActionText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScheduledFullScanStartingSoon_SecondaryActionText", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ScheduledFullScanStartingSoon_Title {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScheduledFullScanStartingSoon_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The scheduled-scans-updated notice uses three keys (description, message and primary
        /// action), each read through the same culture rules.
        /// </summary>
        public static string Antivirus_Notification_ScheduledScansUpdated_Description {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScheduledScansUpdated_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ScheduledScansUpdated_Message {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScheduledScansUpdated_Message", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ScheduledScansUpdated_PrimaryActionText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ScheduledScansUpdated_PrimaryActionText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Security alert heading text. It carries no severity or threat data of its own.
        /// </summary>
        public static string Antivirus_Notification_SecurityAlert {
            get {
                return ResourceManager.GetString("Antivirus_Notification_SecurityAlert", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_SuspiciousPatterns {
            get {
                return ResourceManager.GetString("Antivirus_Notification_SuspiciousPatterns", resourceCulture);
            }
        }
        
        /// <summary>
        /// The single-threat and multiple-threat scan-again texts are separate keys, and the caller
        /// picks one by count.
        /// </summary>
        public static string Antivirus_Notification_ThreatFoundScanAgain {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ThreatFoundScanAgain", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ThreatsFoundScanAgain {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ThreatsFoundScanAgain", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_ViewDetails {
            get {
                return ResourceManager.GetString("Antivirus_Notification_ViewDetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// This main-text key reads WebProtectionEndingSoon while its action partner reads
        /// WebProtectionPauseEndingSoon. Code that builds key names by pattern would miss one of
        /// them, so the literals must be used exactly as written.
        /// </summary>
        public static string Antivirus_Notification_WebProtectionEndingSoon_MainText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_WebProtectionEndingSoon_MainText", resourceCulture);
            }
        }
        
        public static string Antivirus_Notification_WebProtectionPauseEndingSoon_PrimaryActionText {
            get {
                return ResourceManager.GetString("Antivirus_Notification_WebProtectionPauseEndingSoon_PrimaryActionText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Real-time threat button and description keys use the NotificationRealtime prefix without
        /// an underscore after Notification. They are still distinct from the Notification_Realtime
        /// keys above.
        /// </summary>
        public static string Antivirus_NotificationRealtimeMultipleThreatsFound_PrimaryButtonText {
            get {
                return ResourceManager.GetString("Antivirus_NotificationRealtimeMultipleThreatsFound_PrimaryButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Multi-threat and single-threat descriptions are separate entries, and only the caller
        /// knows how many threats there are.
        /// </summary>
        public static string Antivirus_NotificationRealtimeThreatFound_MultiThreatsDescription {
            get {
                return ResourceManager.GetString("Antivirus_NotificationRealtimeThreatFound_MultiThreatsDescription", resourceCulture);
            }
        }
        
        public static string Antivirus_NotificationRealtimeThreatFound_PrimaryButtonText {
            get {
                return ResourceManager.GetString("Antivirus_NotificationRealtimeThreatFound_PrimaryButtonText", resourceCulture);
            }
        }
        
        public static string Antivirus_NotificationRealtimeThreatFound_SingleThreatDescription {
            get {
                return ResourceManager.GetString("Antivirus_NotificationRealtimeThreatFound_SingleThreatDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Button text for an out-of-space situation. Nothing here measures disk space.
        /// </summary>
        public static string Antivirus_OutOfSpace_Button_Text {
            get {
                return ResourceManager.GetString("Antivirus_OutOfSpace_Button_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ProtectionHistory keys supply titles and headers for history entries. Each entry
        /// kind has its own key, and no entry data is stored here.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ActivityShown_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ActivityShown_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_AntivirusInstalled_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_AntivirusInstalled_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_AntivirusRepaired_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_AntivirusRepaired_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_AntivirusUpdated_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_AntivirusUpdated_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Custom-scan history texts split into completed and stopped headers, each with a
        /// threats-found and a no-threats title. That gives six keys, and the caller chooses among
        /// them from the scan result.
        /// </summary>
        public static string Antivirus_ProtectionHistory_CustomScanCompleted_Header {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanCompleted_Header", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_CustomScanCompletedNoThreatsFound_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanCompletedNoThreatsFound_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_CustomScanCompletedThreatsFound_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanCompletedThreatsFound_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The failed custom-scan title has no threats-found or no-threats variant, unlike the
        /// completed and stopped cases.
        /// </summary>
        public static string Antivirus_ProtectionHistory_CustomScanFailed_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanFailed_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_CustomScanStopped_Header {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanStopped_Header", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_CustomScanStoppedNoThreatsFound_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanStoppedNoThreatsFound_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_CustomScanStoppedThreatsFound_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_CustomScanStoppedThreatsFound_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The empty-history title and description are shown together by the caller when there is
        /// nothing to list. The getters do not inspect the history.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Empty_Description {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Empty_Description", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_Empty_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Empty_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// External-scan titles come in NoDrive and plain forms for both outcomes. The plain form
        /// can name a drive through caller formatting, while the NoDrive form is the text the
        /// caller can read when no drive name is available.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanCompletedNoThreatsFound_NoDrive_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanCompletedNoThreatsFound_NoDrive_Title", resourceCulture);
            }
        }
        
        public static string Antivirus_ProtectionHistory_ExternalScanCompletedNoThreatsFound_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanCompletedNoThreatsFound_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last history key here. It follows the same exact-name lookup and culture
        /// fallback as every other property in the class.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanCompletedThreatsFound_NoDrive_Title {
            get {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanCompletedThreatsFound_NoDrive_Title", resourceCulture);
            }
        }
    }
}
