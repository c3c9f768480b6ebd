namespace Calvelix.Application.Resources {
    /// <summary>
    /// The texts that the code reads and that no other Designer part of Texts declared; each reads
    /// the resource of its own name, like the generated properties.
    /// </summary>
    public partial class Texts {
        /// <summary>
        /// Each property name equals its resource key, but only the quoted string is used for the
        /// lookup. Renaming the property alone changes nothing at runtime, while changing the
        /// string needs a resource entry of exactly that name.
        /// </summary>
        public static string LoginWithCode_EnterValidCode {
            get {
                // When resourceCulture is null, the lookup uses the thread's current UI culture
                // and then falls back through parent cultures to the neutral resources. GetString
                // returns null when no resource set holds the key, so a missing entry shows up as
                // null text rather than as an exception.
                return ResourceManager.GetString("LoginWithCode_EnterValidCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the entry under this key is not a string, GetString throws instead of returning it.
        /// </summary>
        public static string None {
            get {
                // Nothing is cached here, so each read reflects the culture in effect at that
                // moment. A caller that kept an earlier value keeps the old language until it
                // reads again.
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        public static string SuccessDialog_Title {
            get {
                return ResourceManager.GetString("SuccessDialog_Title", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_AdminRightsRejected_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_AdminRightsRejected_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_AdminRightsRejected_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_AdminRightsRejected_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_AdminRightsRejected_SecondaryAction {
            get {
                return ResourceManager.GetString("AntivirusSetup_AdminRightsRejected_SecondaryAction", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_DownloadFailedDuringUpdate_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_DownloadFailedDuringUpdate_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_DownloadFailedDuringUpdate_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_DownloadFailedDuringUpdate_Notification_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_DownloadFailed_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_DownloadFailed_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_DownloadFailed_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_DownloadFailed_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_DownloadFailed_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_DownloadFailed_Notification_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedOsNotSupported_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedOsNotSupported_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedOsNotSupported_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedOsNotSupported_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedOutOfDiskSpaceDuringUpdate_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedOutOfDiskSpaceDuringUpdate_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedOutOfDiskSpace_Dialog_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedOutOfDiskSpace_Dialog_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedOutOfDiskSpace_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedOutOfDiskSpace_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedOutOfDiskSpace_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedOutOfDiskSpace_Notification_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is spelled RestartNedded, unlike the RestartNeeded keys around it. Names are
        /// matched exactly, so the string must equal the stored resource name as written.
        /// </summary>
        public static string AntivirusSetup_InstallFailedRestartNedded_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedRestartNedded_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DuringUpdate keys are entries separate from the plain ones. A culture that lacks one
        /// of them falls back for that key only, so the two can appear in different languages.
        /// </summary>
        public static string AntivirusSetup_InstallFailedRestartNeededDuringUpdate_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedRestartNeededDuringUpdate_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedRestartNeededDuringUpdate_Notification_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedRestartNeededDuringUpdate_Notification_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedRestartNeeded_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedRestartNeeded_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedRestartNeeded_Notification_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedRestartNeeded_Notification_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedRestartNeeded_PrimaryAction {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedRestartNeeded_PrimaryAction", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedTechnicalIssueDuringUpdate_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedTechnicalIssueDuringUpdate_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedTechnicalIssueDuringUpdate_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedTechnicalIssueDuringUpdate_Notification_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedTechnicalIssue_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedTechnicalIssue_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedTechnicalIssue_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedTechnicalIssue_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallFailedTechnicalIssue_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallFailedTechnicalIssue_Notification_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceededRestartNeeded_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceededRestartNeeded_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceededRestartNeeded_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceededRestartNeeded_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceededRestartNeeded_Notification_MainText {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceededRestartNeeded_Notification_MainText", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceeded_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceeded_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceeded_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceeded_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceeded_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceeded_Notification_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_InstallSucceeded_Notification_MainText {
            get {
                return ResourceManager.GetString("AntivirusSetup_InstallSucceeded_Notification_MainText", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_UpdateFailedDialog_PrimaryActionText {
            get {
                return ResourceManager.GetString("AntivirusSetup_UpdateFailedDialog_PrimaryActionText", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_UpdateFailedOutOfDiskSpace_Dialog_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_UpdateFailedOutOfDiskSpace_Dialog_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_UpdateFailedOutOfDiskSpace_Notification_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_UpdateFailedOutOfDiskSpace_Notification_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// UpdatedNeeded is the stored form of these three keys. A string written as UpdateNeeded
        /// would find no entry and return null.
        /// </summary>
        public static string AntivirusSetup_UpdatedNeeded_Description {
            get {
                return ResourceManager.GetString("AntivirusSetup_UpdatedNeeded_Description", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_UpdatedNeeded_Message {
            get {
                return ResourceManager.GetString("AntivirusSetup_UpdatedNeeded_Message", resourceCulture);
            }
        }
        
        public static string AntivirusSetup_UpdatedNeeded_PrimaryButtonText {
            get {
                return ResourceManager.GetString("AntivirusSetup_UpdatedNeeded_PrimaryButtonText", resourceCulture);
            }
        }
        
        public static string AppSettings_SectionName_Notifications {
            get {
                return ResourceManager.GetString("AppSettings_SectionName_Notifications", resourceCulture);
            }
        }
        
        public static string AutoConnect_ErrorModal_ContinueFastest_ButtonText {
            get {
                return ResourceManager.GetString("AutoConnect_ErrorModal_ContinueFastest_ButtonText", resourceCulture);
            }
        }
        
        public static string AutoConnect_ModalError_Details3_Text {
            get {
                return ResourceManager.GetString("AutoConnect_ModalError_Details3_Text", resourceCulture);
            }
        }
        
        public static string AutoConnect_ModalError_Header3_Text {
            get {
                return ResourceManager.GetString("AutoConnect_ModalError_Header3_Text", resourceCulture);
            }
        }
        
        public static string AutoConnect_VpnVasDisconnectedBecauseYouAreOnTrustedNetwork {
            get {
                return ResourceManager.GetString("AutoConnect_VpnVasDisconnectedBecauseYouAreOnTrustedNetwork", resourceCulture);
            }
        }
        
        public static string AutoConnect_YouWereConnectedBecauseAutoConnectOn {
            get {
                return ResourceManager.GetString("AutoConnect_YouWereConnectedBecauseAutoConnectOn", resourceCulture);
            }
        }
        
        public static string LocationSelectionScreen_SearchNoResults_Details {
            get {
                return ResourceManager.GetString("LocationSelectionScreen_SearchNoResults_Details", resourceCulture);
            }
        }
        
        public static string LocationType_DedicatedIp {
            get {
                return ResourceManager.GetString("LocationType_DedicatedIp", resourceCulture);
            }
        }
        
        public static string LocationType_Locations {
            get {
                return ResourceManager.GetString("LocationType_Locations", resourceCulture);
            }
        }
        
        public static string LocationType_MultiHop {
            get {
                return ResourceManager.GetString("LocationType_MultiHop", resourceCulture);
            }
        }
        
        public static string LocationType_Static {
            get {
                return ResourceManager.GetString("LocationType_Static", resourceCulture);
            }
        }
        
        public static string LoginScreen_ButtonText_LogIn {
            get {
                return ResourceManager.GetString("LoginScreen_ButtonText_LogIn", resourceCulture);
            }
        }
        
        public static string LoginScreen_ButtonText_LogInWithCode {
            get {
                return ResourceManager.GetString("LoginScreen_ButtonText_LogInWithCode", resourceCulture);
            }
        }
        
        public static string LoginScreen_ButtonText_SignUp {
            get {
                return ResourceManager.GetString("LoginScreen_ButtonText_SignUp", resourceCulture);
            }
        }
        
        public static string ManualConnection_HeaderText {
            get {
                return ResourceManager.GetString("ManualConnection_HeaderText", resourceCulture);
            }
        }
        
        public static string LoginScreen_DisabledButtonText_TryAgainInSeconds {
            get {
                return ResourceManager.GetString("LoginScreen_DisabledButtonText_TryAgainInSeconds", resourceCulture);
            }
        }
        
        public static string LoginScreen_ErrorMessage_TooManyAttempts {
            get {
                return ResourceManager.GetString("LoginScreen_ErrorMessage_TooManyAttempts", resourceCulture);
            }
        }
        
        public static string LoginScreen_Validate_EmailAndPasswordAreRequired {
            get {
                return ResourceManager.GetString("LoginScreen_Validate_EmailAndPasswordAreRequired", resourceCulture);
            }
        }
        
        public static string LoginScreen_Validate_PasswordRequired {
            get {
                return ResourceManager.GetString("LoginScreen_Validate_PasswordRequired", resourceCulture);
            }
        }
        
        public static string LoginScreen_Validate_WrongCredentials {
            get {
                return ResourceManager.GetString("LoginScreen_Validate_WrongCredentials", resourceCulture);
            }
        }
        
        public static string LoginWithCode_ItMightTakeFewSecondsToRefresh {
            get {
                return ResourceManager.GetString("LoginWithCode_ItMightTakeFewSecondsToRefresh", resourceCulture);
            }
        }
        
        public static string LoginWithCode_LoggedIn {
            get {
                return ResourceManager.GetString("LoginWithCode_LoggedIn", resourceCulture);
            }
        }
        
        public static string Login_RestartBackgroundService_Description {
            get {
                return ResourceManager.GetString("Login_RestartBackgroundService_Description", resourceCulture);
            }
        }
        
        public static string Login_RestartBackgroundService_MainText {
            get {
                return ResourceManager.GetString("Login_RestartBackgroundService_MainText", resourceCulture);
            }
        }
        
        public static string MinutesAgo {
            get {
                return ResourceManager.GetString("MinutesAgo", resourceCulture);
            }
        }
        
        public static string ModalDialogManager_SeeAGuide {
            get {
                return ResourceManager.GetString("ModalDialogManager_SeeAGuide", resourceCulture);
            }
        }
        
        public static string MultiHop_ChosenExitLocationIsUnavailableMessage {
            get {
                return ResourceManager.GetString("MultiHop_ChosenExitLocationIsUnavailableMessage", resourceCulture);
            }
        }
        
        public static string MultiHop_ExitLocationIsBackOnMessage {
            get {
                return ResourceManager.GetString("MultiHop_ExitLocationIsBackOnMessage", resourceCulture);
            }
        }
        
        public static string MultiHop_ExitLocationIsDownMessage {
            get {
                return ResourceManager.GetString("MultiHop_ExitLocationIsDownMessage", resourceCulture);
            }
        }
        
        public static string MultiHop_TrySearchingForLocation {
            get {
                return ResourceManager.GetString("MultiHop_TrySearchingForLocation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Multihop here has a lowercase h, unlike the MultiHop keys above. ResourceManager matches
        /// names case-sensitively by default, so the casing must stay as stored.
        /// </summary>
        public static string Multihop_Beta_Description {
            get {
                return ResourceManager.GetString("Multihop_Beta_Description", resourceCulture);
            }
        }
        
        public static string Multihop_Beta_Message {
            get {
                return ResourceManager.GetString("Multihop_Beta_Message", resourceCulture);
            }
        }
        
        public static string MyAccountScreen_CurrentVersionText {
            get {
                return ResourceManager.GetString("MyAccountScreen_CurrentVersionText", resourceCulture);
            }
        }
        
        public static string MyAccountScreen_NewVersionText {
            get {
                return ResourceManager.GetString("MyAccountScreen_NewVersionText", resourceCulture);
            }
        }
        
        public static string MyAccountScreen_NewVersionText_UsingLatestVersion {
            get {
                return ResourceManager.GetString("MyAccountScreen_NewVersionText_UsingLatestVersion", resourceCulture);
            }
        }
        
        public static string MyAccountScreen_UpdateAvailableText {
            get {
                return ResourceManager.GetString("MyAccountScreen_UpdateAvailableText", resourceCulture);
            }
        }
        
        public static string Never {
            get {
                return ResourceManager.GetString("Never", resourceCulture);
            }
        }
        
        public static string NoSubscriptionOrExpired_Notification_HeaderText {
            get {
                return ResourceManager.GetString("NoSubscriptionOrExpired_Notification_HeaderText", resourceCulture);
            }
        }
        
        public static string NotificationCenter_YouAreAllCaughtUp {
            get {
                return ResourceManager.GetString("NotificationCenter_YouAreAllCaughtUp", resourceCulture);
            }
        }
        
        public static string NotificationSettings_AntivirusSection_FullScanStartingSoon_Description {
            get {
                return ResourceManager.GetString("NotificationSettings_AntivirusSection_FullScanStartingSoon_Description", resourceCulture);
            }
        }
        
        public static string NotificationSettings_AntivirusSection_FullScanStartingSoon_Title {
            get {
                return ResourceManager.GetString("NotificationSettings_AntivirusSection_FullScanStartingSoon_Title", resourceCulture);
            }
        }
        
        public static string NotificationSettings_AntivirusSection_PauseEndingSoon_Description {
            get {
                return ResourceManager.GetString("NotificationSettings_AntivirusSection_PauseEndingSoon_Description", resourceCulture);
            }
        }
        
        public static string NotificationSettings_AntivirusSection_PauseEndingSoon_Title {
            get {
                return ResourceManager.GetString("NotificationSettings_AntivirusSection_PauseEndingSoon_Title", resourceCulture);
            }
        }
        
        public static string NotificationSettings_GeneralSection_HelpSettingUp_Description {
            get {
                return ResourceManager.GetString("NotificationSettings_GeneralSection_HelpSettingUp_Description", resourceCulture);
            }
        }
        
        public static string NotificationSettings_GeneralSection_HelpSettingUp_Title {
            get {
                return ResourceManager.GetString("NotificationSettings_GeneralSection_HelpSettingUp_Title", resourceCulture);
            }
        }
        
        public static string NotificationSettings_Title {
            get {
                return ResourceManager.GetString("NotificationSettings_Title", resourceCulture);
            }
        }
        
        public static string NotificationSettings_VpnSection_TrustedNetworkJoined_Description {
            get {
                return ResourceManager.GetString("NotificationSettings_VpnSection_TrustedNetworkJoined_Description", resourceCulture);
            }
        }
        
        public static string Notification_Button_DoNotShowAgain {
            get {
                return ResourceManager.GetString("Notification_Button_DoNotShowAgain", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_LeaveConfirmation {
            get {
                return ResourceManager.GetString("PublicBetaTesting_LeaveConfirmation", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_LeaveConfirmation_Description {
            get {
                return ResourceManager.GetString("PublicBetaTesting_LeaveConfirmation_Description", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_LeaveConfirmation_MainText {
            get {
                return ResourceManager.GetString("PublicBetaTesting_LeaveConfirmation_MainText", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_Notification_JoinCalvelixBeta_Description {
            get {
                return ResourceManager.GetString("PublicBetaTesting_Notification_JoinCalvelixBeta_Description", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_Notification_JoinCalvelixBeta_PrimaryActionText {
            get {
                return ResourceManager.GetString("PublicBetaTesting_Notification_JoinCalvelixBeta_PrimaryActionText", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_Notification_JoinCalvelixBeta_Title {
            get {
                return ResourceManager.GetString("PublicBetaTesting_Notification_JoinCalvelixBeta_Title", resourceCulture);
            }
        }
        
        public static string QuestionScreen_ButtonText_DisconnectOnQuit {
            get {
                return ResourceManager.GetString("QuestionScreen_ButtonText_DisconnectOnQuit", resourceCulture);
            }
        }
        
        public static string QuestionScreen_ButtonText_Logout {
            get {
                return ResourceManager.GetString("QuestionScreen_ButtonText_Logout", resourceCulture);
            }
        }
        
        public static string QuestionScreen_DetailsText_DisconnectOnQuit {
            get {
                return ResourceManager.GetString("QuestionScreen_DetailsText_DisconnectOnQuit", resourceCulture);
            }
        }
        
        public static string QuestionScreen_DetailsText_Logout {
            get {
                return ResourceManager.GetString("QuestionScreen_DetailsText_Logout", resourceCulture);
            }
        }
        
        public static string QuestionScreen_HeaderText_DisconnectOnQuit {
            get {
                return ResourceManager.GetString("QuestionScreen_HeaderText_DisconnectOnQuit", resourceCulture);
            }
        }
        
        public static string QuestionScreen_HeaderText_Logout {
            get {
                return ResourceManager.GetString("QuestionScreen_HeaderText_Logout", resourceCulture);
            }
        }
        
        public static string RealLocation_Hidden {
            get {
                return ResourceManager.GetString("RealLocation_Hidden", resourceCulture);
            }
        }
        
        public static string RealLocation_LocationCanBeSeen {
            get {
                return ResourceManager.GetString("RealLocation_LocationCanBeSeen", resourceCulture);
            }
        }
        
        public static string RealLocation_LocationCantBeSeen {
            get {
                return ResourceManager.GetString("RealLocation_LocationCantBeSeen", resourceCulture);
            }
        }
        
        public static string RealLocation_LocationVisible {
            get {
                return ResourceManager.GetString("RealLocation_LocationVisible", resourceCulture);
            }
        }
        
        public static string RealLocation_NewIpAndLocation {
            get {
                return ResourceManager.GetString("RealLocation_NewIpAndLocation", resourceCulture);
            }
        }
        
        public static string ReconnectScreen_DetailsText_ChangeProtocol {
            get {
                return ResourceManager.GetString("ReconnectScreen_DetailsText_ChangeProtocol", resourceCulture);
            }
        }
        
        public static string ReconnectToVpn_Button_Text {
            get {
                return ResourceManager.GetString("ReconnectToVpn_Button_Text", resourceCulture);
            }
        }
        
        public static string Referral_ModalDialog_DescriptionText_Unavailable {
            get {
                return ResourceManager.GetString("Referral_ModalDialog_DescriptionText_Unavailable", resourceCulture);
            }
        }
        
        public static string Referral_ModalDialog_HeaderText_Unavailable {
            get {
                return ResourceManager.GetString("Referral_ModalDialog_HeaderText_Unavailable", resourceCulture);
            }
        }
        
        public static string RegisterAccountFailed_Description {
            get {
                return ResourceManager.GetString("RegisterAccountFailed_Description", resourceCulture);
            }
        }
        
        public static string RegisterAccountFailed_TitleText {
            get {
                return ResourceManager.GetString("RegisterAccountFailed_TitleText", resourceCulture);
            }
        }
        
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        public static string RotatingIp_ChangesUnavailableWillInform {
            get {
                return ResourceManager.GetString("RotatingIp_ChangesUnavailableWillInform", resourceCulture);
            }
        }
        
        public static string RotatingIp_ConnectionSecure {
            get {
                return ResourceManager.GetString("RotatingIp_ConnectionSecure", resourceCulture);
            }
        }
        
        public static string RotatingIp_FeatureWontWork {
            get {
                return ResourceManager.GetString("RotatingIp_FeatureWontWork", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveChangesQuestion {
            get {
                return ResourceManager.GetString("SaveChangesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        /// Zero, One and Plural are three separate keys for one button. Each is looked up on its
        /// own, so a culture missing one falls back for that key alone.
        /// </summary>
        public static string SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedOne {
            get {
                return ResourceManager.GetString("SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedOne", resourceCulture);
            }
        }
        
        public static string SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedPlural {
            get {
                return ResourceManager.GetString("SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedPlural", resourceCulture);
            }
        }
        
        public static string SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedZero {
            get {
                return ResourceManager.GetString("SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedZero", resourceCulture);
            }
        }
        
        public static string SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedOne {
            get {
                return ResourceManager.GetString("SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedOne", resourceCulture);
            }
        }
        
        public static string SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedPlural {
            get {
                return ResourceManager.GetString("SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedPlural", resourceCulture);
            }
        }
        
        public static string SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedZero {
            get {
                return ResourceManager.GetString("SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedZero", resourceCulture);
            }
        }
        
        public static string ServerIncident_Notification_Text {
            get {
                return ResourceManager.GetString("ServerIncident_Notification_Text", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionButtonText_HadSubscription {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionButtonText_HadSubscription", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionButtonText_HasSubscription {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionButtonText_HasSubscription", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionButtonText_NoSubscription {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionButtonText_NoSubscription", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionDetailsText_NoSubscription {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionDetailsText_NoSubscription", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionExpired {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionExpired", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionNotRenewable {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionNotRenewable", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionRenewable {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionDetailsText_SubscriptionRenewable", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionDetailsText_Unknown {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionDetailsText_Unknown", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionHeaderText_NoSubscription {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionHeaderText_NoSubscription", resourceCulture);
            }
        }
        
        public static string SettingsScreen_MyPlanSection_SubscriptionHeaderText_Unknown {
            get {
                return ResourceManager.GetString("SettingsScreen_MyPlanSection_SubscriptionHeaderText_Unknown", resourceCulture);
            }
        }
        
        public static string SettingsScreen_SectionName_MyAccount {
            get {
                return ResourceManager.GetString("SettingsScreen_SectionName_MyAccount", resourceCulture);
            }
        }
        
        public static string Settings_WebContentBlockerSettings_Header {
            get {
                return ResourceManager.GetString("Settings_WebContentBlockerSettings_Header", resourceCulture);
            }
        }
        
        public static string Settings_WebContentBlocker_InfoDescription1 {
            get {
                return ResourceManager.GetString("Settings_WebContentBlocker_InfoDescription1", resourceCulture);
            }
        }
        
        public static string Settings_WebContentBlocker_Lock {
            get {
                return ResourceManager.GetString("Settings_WebContentBlocker_Lock", resourceCulture);
            }
        }
        
        public static string Settings_WebContentBlocker_Unlock {
            get {
                return ResourceManager.GetString("Settings_WebContentBlocker_Unlock", resourceCulture);
            }
        }
        
        public static string Start_SendDiagnostics {
            get {
                return ResourceManager.GetString("Start_SendDiagnostics", resourceCulture);
            }
        }
        
        public static string TrayPopUp_CleanWeb_ReconnectMessageDisable {
            get {
                return ResourceManager.GetString("TrayPopUp_CleanWeb_ReconnectMessageDisable", resourceCulture);
            }
        }
        
        public static string TrayPopUp_CleanWeb_ReconnectMessageEnable {
            get {
                return ResourceManager.GetString("TrayPopUp_CleanWeb_ReconnectMessageEnable", resourceCulture);
            }
        }
        
        public static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }
        
        public static string TurnOn {
            get {
                return ResourceManager.GetString("TurnOn", resourceCulture);
            }
        }
        
        public static string UnsecureNetwork_Detected_Description {
            get {
                return ResourceManager.GetString("UnsecureNetwork_Detected_Description", resourceCulture);
            }
        }
        
        public static string UnsecureNetwork_Detected_Heading {
            get {
                return ResourceManager.GetString("UnsecureNetwork_Detected_Heading", resourceCulture);
            }
        }
        
        public static string UnsecureNetwork_Detected_PrimaryAction_Text {
            get {
                return ResourceManager.GetString("UnsecureNetwork_Detected_PrimaryAction_Text", resourceCulture);
            }
        }
        
        public static string UpdateAvailable_Header_Text {
            get {
                return ResourceManager.GetString("UpdateAvailable_Header_Text", resourceCulture);
            }
        }
        
        public static string UserNotFound_ButtonText {
            get {
                return ResourceManager.GetString("UserNotFound_ButtonText", resourceCulture);
            }
        }
        
        public static string UserNotFound_Description {
            get {
                return ResourceManager.GetString("UserNotFound_Description", resourceCulture);
            }
        }
        
        public static string UserNotFound_TitleText {
            get {
                return ResourceManager.GetString("UserNotFound_TitleText", resourceCulture);
            }
        }
        
        public static string VpnConnectionError_DiagnosticsSent {
            get {
                return ResourceManager.GetString("VpnConnectionError_DiagnosticsSent", resourceCulture);
            }
        }
        
        public static string VpnConnectionError_DiagnosticsSent_Description {
            get {
                return ResourceManager.GetString("VpnConnectionError_DiagnosticsSent_Description", resourceCulture);
            }
        }
        
        public static string Vpn_BypasserFailedInstallationResultDialog_Description {
            get {
                return ResourceManager.GetString("Vpn_BypasserFailedInstallationResultDialog_Description", resourceCulture);
            }
        }
        
        public static string Vpn_BypasserFailedInstallationResultDialog_MainText {
            get {
                return ResourceManager.GetString("Vpn_BypasserFailedInstallationResultDialog_MainText", resourceCulture);
            }
        }
        
        public static string Vpn_BypasserFailedInstallationResultDialog_PrimaryActionText {
            get {
                return ResourceManager.GetString("Vpn_BypasserFailedInstallationResultDialog_PrimaryActionText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Succsesful is the stored spelling for these three keys. It differs from the Failed
        /// counterparts above, so the strings must be kept as written and not built from a shared
        /// pattern.
        /// </summary>
        public static string Vpn_BypasserSuccsesfulInstallationResultDialog_Description {
            get {
                return ResourceManager.GetString("Vpn_BypasserSuccsesfulInstallationResultDialog_Description", resourceCulture);
            }
        }
        
        public static string Vpn_BypasserSuccsesfulInstallationResultDialog_MainText {
            get {
                return ResourceManager.GetString("Vpn_BypasserSuccsesfulInstallationResultDialog_MainText", resourceCulture);
            }
        }
        
        public static string Vpn_BypasserSuccsesfulInstallationResultDialog_PrimaryActionText {
            get {
                return ResourceManager.GetString("Vpn_BypasserSuccsesfulInstallationResultDialog_PrimaryActionText", resourceCulture);
            }
        }
        
        public static string Vpn_Connection_Notification_ConnectedAutomatically_Description {
            get {
                return ResourceManager.GetString("Vpn_Connection_Notification_ConnectedAutomatically_Description", resourceCulture);
            }
        }
        
        public static string Vpn_Connection_Notification_ConnectedAutomatically_Title {
            get {
                return ResourceManager.GetString("Vpn_Connection_Notification_ConnectedAutomatically_Title", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string PublicBetaTesting_Navigation_DefaultHeader {
            get {
                return ResourceManager.GetString("PublicBetaTesting_Navigation_DefaultHeader", resourceCulture);
            }
        }
        
        public static string Antivirus_Paywall_NotIncludedInPlan {
            get {
                return ResourceManager.GetString("Antivirus_Paywall_NotIncludedInPlan", resourceCulture);
            }
        }

        public static string Settings_ReferAndEarn_Text {
            get {
                return ResourceManager.GetString("Settings_ReferAndEarn_Text", resourceCulture);
            }
        }

        public static string ManualConnection_ClearSetup {
            get {
                return ResourceManager.GetString("ManualConnection_ClearSetup", resourceCulture);
            }
        }

        public static string ManualConnection_GetCredentials {
            get {
                return ResourceManager.GetString("ManualConnection_GetCredentials", resourceCulture);
            }
        }

        public static string ManualConnection_HostLabel {
            get {
                return ResourceManager.GetString("ManualConnection_HostLabel", resourceCulture);
            }
        }

        public static string ManualConnection_PasswordLabel {
            get {
                return ResourceManager.GetString("ManualConnection_PasswordLabel", resourceCulture);
            }
        }

        public static string ManualConnection_PortLabel {
            get {
                return ResourceManager.GetString("ManualConnection_PortLabel", resourceCulture);
            }
        }

        public static string ManualConnection_PreviousSetups {
            get {
                return ResourceManager.GetString("ManualConnection_PreviousSetups", resourceCulture);
            }
        }

        public static string ManualConnection_UsernameLabel {
            get {
                return ResourceManager.GetString("ManualConnection_UsernameLabel", resourceCulture);
            }
        }
    }
}
