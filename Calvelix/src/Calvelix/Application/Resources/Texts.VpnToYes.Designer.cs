namespace Calvelix.Application.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Texts {
        
        public static string VpnConnectionError_IfStillExperiencingSendUsDiagnostics {
            get {
                return ResourceManager.GetString("VpnConnectionError_IfStillExperiencingSendUsDiagnostics", resourceCulture);
            }
        }
        
        public static string VpnConnectionError_SendDiagnostics_Part1 {
            get {
                return ResourceManager.GetString("VpnConnectionError_SendDiagnostics_Part1", resourceCulture);
            }
        }
        
        public static string VpnConnectionError_SendDiagnostics_Part3 {
            get {
                return ResourceManager.GetString("VpnConnectionError_SendDiagnostics_Part3", resourceCulture);
            }
        }
        
        public static string VpnConnectionError_TryReconnecting {
            get {
                return ResourceManager.GetString("VpnConnectionError_TryReconnecting", resourceCulture);
            }
        }
        
        public static string VpnFeaturesHeader_Text {
            get {
                return ResourceManager.GetString("VpnFeaturesHeader_Text", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_ClearRecentLocations {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_ClearRecentLocations", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_Delete {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_Delete", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_Favorites {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_Favorites", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_Favorites_Remove {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_Favorites_Remove", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_Latency {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_Latency", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_Notifications {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_Notifications", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_ReceivedData {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_ReceivedData", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_SentData {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_SentData", resourceCulture);
            }
        }
        
        public static string VpnScreenTooltips_TestSpeeds {
            get {
                return ResourceManager.GetString("VpnScreenTooltips_TestSpeeds", resourceCulture);
            }
        }
        
        public static string VpnSettings_Bypasser_InstallBypasser {
            get {
                return ResourceManager.GetString("VpnSettings_Bypasser_InstallBypasser", resourceCulture);
            }
        }
        
        public static string WarningMessage_Bypasser_ChangeToAutoProtocolToUseBypasser {
            get {
                return ResourceManager.GetString("WarningMessage_Bypasser_ChangeToAutoProtocolToUseBypasser", resourceCulture);
            }
        }
        
        public static string WebContentBlocker {
            get {
                return ResourceManager.GetString("WebContentBlocker", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_BlockAccessToAdultContent {
            get {
                return ResourceManager.GetString("WebContentBlocker_BlockAccessToAdultContent", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_DeviceName {
            get {
                return ResourceManager.GetString("WebContentBlocker_DeviceName", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_DeviceNameInvalid {
            get {
                return ResourceManager.GetString("WebContentBlocker_DeviceNameInvalid", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_DeviceNameRequired {
            get {
                return ResourceManager.GetString("WebContentBlocker_DeviceNameRequired", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_DeviceNameTooLong {
            get {
                return ResourceManager.GetString("WebContentBlocker_DeviceNameTooLong", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_DiagnosticsAgreement_Dialog_PostActionSlot {
            get {
                return ResourceManager.GetString("WebContentBlocker_DiagnosticsAgreement_Dialog_PostActionSlot", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_Error_CantTurnOn {
            get {
                return ResourceManager.GetString("WebContentBlocker_Error_CantTurnOn", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_InvitationNotification_Text {
            get {
                return ResourceManager.GetString("WebContentBlocker_InvitationNotification_Text", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_IsNowActive {
            get {
                return ResourceManager.GetString("WebContentBlocker_IsNowActive", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_IsTurnedOff {
            get {
                return ResourceManager.GetString("WebContentBlocker_IsTurnedOff", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_LockTheFeature {
            get {
                return ResourceManager.GetString("WebContentBlocker_LockTheFeature", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_ManageWebAccess {
            get {
                return ResourceManager.GetString("WebContentBlocker_ManageWebAccess", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_NameThisDevice {
            get {
                return ResourceManager.GetString("WebContentBlocker_NameThisDevice", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_PartOfCalvelixOneBundle {
            get {
                return ResourceManager.GetString("WebContentBlocker_PartOfCalvelixOneBundle", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_PleaseSendDiagnostics_Dialog_Description {
            get {
                return ResourceManager.GetString("WebContentBlocker_PleaseSendDiagnostics_Dialog_Description", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_RenameDevice_Dialog_Header {
            get {
                return ResourceManager.GetString("WebContentBlocker_RenameDevice_Dialog_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SaveChangesDialogDescription {
            get {
                return ResourceManager.GetString("WebContentBlocker_SaveChangesDialogDescription", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SelectCategories {
            get {
                return ResourceManager.GetString("WebContentBlocker_SelectCategories", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SelectCategoriesDescription {
            get {
                return ResourceManager.GetString("WebContentBlocker_SelectCategoriesDescription", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SettingsLocked_Description {
            get {
                return ResourceManager.GetString("WebContentBlocker_SettingsLocked_Description", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SettingsLocked_Title {
            get {
                return ResourceManager.GetString("WebContentBlocker_SettingsLocked_Title", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SettingsUnlocked_Description {
            get {
                return ResourceManager.GetString("WebContentBlocker_SettingsUnlocked_Description", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SettingsUnlocked_Title {
            get {
                return ResourceManager.GetString("WebContentBlocker_SettingsUnlocked_Title", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_SetupThisDevice {
            get {
                return ResourceManager.GetString("WebContentBlocker_SetupThisDevice", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_StoppedWorking {
            get {
                return ResourceManager.GetString("WebContentBlocker_StoppedWorking", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_TryAgainOrVisitHelpCenter {
            get {
                return ResourceManager.GetString("WebContentBlocker_TryAgainOrVisitHelpCenter", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_UpgradeToOne {
            get {
                return ResourceManager.GetString("WebContentBlocker_UpgradeToOne", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_UpgradeToOneDescription {
            get {
                return ResourceManager.GetString("WebContentBlocker_UpgradeToOneDescription", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_WebsiteCategories_DescriptionText {
            get {
                return ResourceManager.GetString("WebContentBlocker_WebsiteCategories_DescriptionText", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_WebsiteCategories_HeaderText {
            get {
                return ResourceManager.GetString("WebContentBlocker_WebsiteCategories_HeaderText", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_YourDevices_Description {
            get {
                return ResourceManager.GetString("WebContentBlocker_YourDevices_Description", resourceCulture);
            }
        }
        
        public static string WebContentBlocker_YourDevices_Title {
            get {
                return ResourceManager.GetString("WebContentBlocker_YourDevices_Title", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Adult_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Adult_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Adult_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Adult_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Drugs_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Drugs_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Drugs_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Drugs_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Gambling_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Gambling_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Gambling_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Gambling_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Hate_And_Profanity_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Hate_And_Profanity_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Hate_And_Profanity_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Hate_And_Profanity_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Malware_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Malware_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Malware_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Malware_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Phishing_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Phishing_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Phishing_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Phishing_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Scam_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Scam_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Scam_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Scam_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Spam_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Spam_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Spam_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Spam_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Tobacco_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Tobacco_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Tobacco_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Tobacco_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Weapon_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Weapon_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Weapon_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Weapon_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Weapons_Header {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Weapons_Header", resourceCulture);
            }
        }
        
        public static string WebContentBlockerCategory_Weapons_Slug {
            get {
                return ResourceManager.GetString("WebContentBlockerCategory_Weapons_Slug", resourceCulture);
            }
        }
        
        public static string WebContentBlockerSettings_IsDisabled_ButtonDescriptionText {
            get {
                return ResourceManager.GetString("WebContentBlockerSettings_IsDisabled_ButtonDescriptionText", resourceCulture);
            }
        }
        
        public static string WebContentBlockerSettings_IsEnabled_ButtonDescriptionText {
            get {
                return ResourceManager.GetString("WebContentBlockerSettings_IsEnabled_ButtonDescriptionText", resourceCulture);
            }
        }
        
        public static string WebContentBlockerSettings_IsEnabled_ButtonHeaderText {
            get {
                return ResourceManager.GetString("WebContentBlockerSettings_IsEnabled_ButtonHeaderText", resourceCulture);
            }
        }
        
        public static string Wednesday {
            get {
                return ResourceManager.GetString("Wednesday", resourceCulture);
            }
        }
        
        public static string WhitelisterAddEmailModal_ButtonText {
            get {
                return ResourceManager.GetString("WhitelisterAddEmailModal_ButtonText", resourceCulture);
            }
        }
        
        public static string WhitelisterAddEmailModal_HeaderText {
            get {
                return ResourceManager.GetString("WhitelisterAddEmailModal_HeaderText", resourceCulture);
            }
        }
        
        public static string WhitelisterEditEmailModal_HeaderText {
            get {
                return ResourceManager.GetString("WhitelisterEditEmailModal_HeaderText", resourceCulture);
            }
        }
        
        public static string WhitelisterForApps_AddApplicationButtonLabel_ReconnectWarningText {
            get {
                return ResourceManager.GetString("WhitelisterForApps_AddApplicationButtonLabel_ReconnectWarningText", resourceCulture);
            }
        }
        
        public static string WhitelisterForApps_AddApplicationButtonText {
            get {
                return ResourceManager.GetString("WhitelisterForApps_AddApplicationButtonText", resourceCulture);
            }
        }
        
        public static string WhitelisterForWebsites_AddWebsiteButtonLabel_ReconnectWarningText {
            get {
                return ResourceManager.GetString("WhitelisterForWebsites_AddWebsiteButtonLabel_ReconnectWarningText", resourceCulture);
            }
        }
        
        public static string WhitelisterForWebsites_AddWebsiteButtonText {
            get {
                return ResourceManager.GetString("WhitelisterForWebsites_AddWebsiteButtonText", resourceCulture);
            }
        }
        
        public static string WhitelisterForWebsites_InputExplanation_Text {
            get {
                return ResourceManager.GetString("WhitelisterForWebsites_InputExplanation_Text", resourceCulture);
            }
        }
        
        public static string WhitelisterForWebsites_Label_ForTextBoxToEnterWebsite {
            get {
                return ResourceManager.GetString("WhitelisterForWebsites_Label_ForTextBoxToEnterWebsite", resourceCulture);
            }
        }
        
        public static string WhitelisterForWebsites_Validate_NotValidUrl {
            get {
                return ResourceManager.GetString("WhitelisterForWebsites_Validate_NotValidUrl", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_AppBadgeText {
            get {
                return ResourceManager.GetString("WhitelisterScreen_AppBadgeText", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_Apps_BypassVpn {
            get {
                return ResourceManager.GetString("WhitelisterScreen_Apps_BypassVpn", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_Apps_Description {
            get {
                return ResourceManager.GetString("WhitelisterScreen_Apps_Description", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_Apps_RouteViaVpn {
            get {
                return ResourceManager.GetString("WhitelisterScreen_Apps_RouteViaVpn", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_ExplanationMainText {
            get {
                return ResourceManager.GetString("WhitelisterScreen_ExplanationMainText", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_ExplanationMainText2 {
            get {
                return ResourceManager.GetString("WhitelisterScreen_ExplanationMainText2", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_Web_BypassWeb {
            get {
                return ResourceManager.GetString("WhitelisterScreen_Web_BypassWeb", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_Web_BypassWebDescription {
            get {
                return ResourceManager.GetString("WhitelisterScreen_Web_BypassWebDescription", resourceCulture);
            }
        }
        
        public static string WhitelisterScreen_WebBadgeText {
            get {
                return ResourceManager.GetString("WhitelisterScreen_WebBadgeText", resourceCulture);
            }
        }
        
        public static string WifiSettingsScreen_ClearAll_ButtonText {
            get {
                return ResourceManager.GetString("WifiSettingsScreen_ClearAll_ButtonText", resourceCulture);
            }
        }
        
        public static string WifiSettingsScreen_Explanation_Header {
            get {
                return ResourceManager.GetString("WifiSettingsScreen_Explanation_Header", resourceCulture);
            }
        }
        
        public static string WifiSettingsScreen_Header_Text {
            get {
                return ResourceManager.GetString("WifiSettingsScreen_Header_Text", resourceCulture);
            }
        }
        
        public static string WireGuardProtocolDescription {
            get {
                return ResourceManager.GetString("WireGuardProtocolDescription", resourceCulture);
            }
        }
        
        public static string WireGuardQuantumSafe {
            get {
                return ResourceManager.GetString("WireGuardQuantumSafe", resourceCulture);
            }
        }
        
        public static string WouldYouLikeToChangeAnyway {
            get {
                return ResourceManager.GetString("WouldYouLikeToChangeAnyway", resourceCulture);
            }
        }
        
        public static string WouldYouLikeToChangeAnywayAndRestartYourVpnConnection {
            get {
                return ResourceManager.GetString("WouldYouLikeToChangeAnywayAndRestartYourVpnConnection", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string YesContinue {
            get {
                return ResourceManager.GetString("YesContinue", resourceCulture);
            }
        }
    }
}
