namespace Calvelix.Application.Resources {
    public partial class Texts {
        
        public static string DynamicOnboarding_Complete_KeepExploringForMore {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_KeepExploringForMore", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_KeepExploringForMore_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_KeepExploringForMore_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_MainSecurityToolsAreNowSetUp {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_MainSecurityToolsAreNowSetUp", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_SecurityEssentialsCompleted {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_SecurityEssentialsCompleted", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_SecurityEssentialsCompletedPartial {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_SecurityEssentialsCompletedPartial", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_SecurityEssentialsCompletedPartialRecommendation {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_SecurityEssentialsCompletedPartialRecommendation", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_SecurityEssentialsWasNotCompleted {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_SecurityEssentialsWasNotCompleted", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Complete_SecurityEssentialsWasNotCompleted_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Complete_SecurityEssentialsWasNotCompleted_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_ExitSetup_ButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_ExitSetup_ButtonText", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_FeatureComplete_ExitButton_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_FeatureComplete_ExitButton_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_FeatureComplete_PrimaryButton_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_FeatureComplete_PrimaryButton_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_GenericError_SomethingWentWrong {
            get {
                return ResourceManager.GetString("DynamicOnboarding_GenericError_SomethingWentWrong", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_GenericError_SomethingWentWrongDetails {
            get {
                return ResourceManager.GetString("DynamicOnboarding_GenericError_SomethingWentWrongDetails", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Query_Watermark {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Query_Watermark", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Complete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Complete_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Complete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Complete_TitleDescription", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Complete_UsabilityFixes_NoCookies {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Complete_UsabilityFixes_NoCookies", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Complete_UsabilityFixes_NoSponsored {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Complete_UsabilityFixes_NoSponsored", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Complete_UsabilityFixes_NoTailoredForYou {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Complete_UsabilityFixes_NoTailoredForYou", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Complete_UsabilityFixes_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Complete_UsabilityFixes_TitleDescription", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_CompletedScreen_UsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_CompletedScreen_UsabilityFixes_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_DescriptionDetails {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_DescriptionDetails", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_NotComplete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_NotComplete_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_NotComplete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_NotComplete_TitleDescription", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_SearchButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_SearchButtonText", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_SkipSearchButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_SkipSearchButtonText", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_UsabilityFixes_Description_FirstPart {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_UsabilityFixes_Description_FirstPart", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_UsabilityFixes_Description_SecondPart {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_UsabilityFixes_Description_SecondPart", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Search_UsabilityFixes_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Search_UsabilityFixes_Title", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_AlertChecksForDataLeaks {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_AlertChecksForDataLeaks", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_AltIdMasksYourIdentityOnline {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_AltIdMasksYourIdentityOnline", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_AntivirusProtectsYourDevice {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_AntivirusProtectsYourDevice", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_GetProtectedImmediately {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_GetProtectedImmediately", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_LevelUpYourProtection {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_LevelUpYourProtection", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_PrimaryButton_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_PrimaryButton_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_ProtectMore {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_ProtectMore", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_SearchHidesYourWebSearch {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_SearchHidesYourWebSearch", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_SecureYourDigitalLife {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_SecureYourDigitalLife", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_SecureYourDigitalLifeWithCalvelix {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_SecureYourDigitalLifeWithCalvelix", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_SetUpSecurityEssentials {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_SetUpSecurityEssentials", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_VPNSecuresYourConnection {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_VPNSecuresYourConnection", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_WelcomeBack {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_WelcomeBack", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Start_WelcomeToCalvelix {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Start_WelcomeToCalvelix", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_advanced {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_advanced", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_beginner {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_beginner", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_intermediate {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_intermediate", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_privateConnection {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_privateConnection", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_protectDevice {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_protectDevice", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_protectIdentity {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_protectIdentity", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_stopAds {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_stopAds", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Answer_streaming {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Answer_streaming", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Question_CountLabel {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Question_CountLabel", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Question_knowledgeLevel {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Question_knowledgeLevel", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Survey_Question_useCase {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Survey_Question_useCase", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_CodeSent {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_CodeSent", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_Error_DidntGetOne {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_Error_DidntGetOne", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_Error_IncorrectCode {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_Error_IncorrectCode", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_Error_PleaseEnterCode {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_Error_PleaseEnterCode", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_Hyperlink_SendNewCode {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_Hyperlink_SendNewCode", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_ResendCodeTimerText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_ResendCodeTimerText", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_TextBox_BottomWaterMark {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_TextBox_BottomWaterMark", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VerifyEmail_TextBox_WaterMark {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VerifyEmail_TextBox_WaterMark", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_CantConnectTitle {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_CantConnectTitle", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Complete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Complete_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Complete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Complete_TitleDescription", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Complete_TitleName {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Complete_TitleName", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Connect_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Connect_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Connect_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Connect_Title", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_ErrorDescriptionPart1 {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_ErrorDescriptionPart1", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_ErrorDescriptionPart2 {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_ErrorDescriptionPart2", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Locations_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Locations_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Locations_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Locations_Title", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_NotComplete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_NotComplete_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_NotComplete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_NotComplete_TitleDescription", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_PartialComplete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_PartialComplete_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_PartialComplete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_PartialComplete_TitleDescription", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Paused_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Paused_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_Paused_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_Paused_Title", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_RightNowYouAreNotProtected {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_RightNowYouAreNotProtected", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_TitleScreen_Continue {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_TitleScreen_Continue", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_TitleScreen_SkipVpn {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_TitleScreen_SkipVpn", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_YouAlreadyConnected {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_YouAlreadyConnected", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_YourInternetConnectionIsNotSecure {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_YourInternetConnectionIsNotSecure", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_Vpn_YourInternetConnectionIsSecure {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Vpn_YourInternetConnectionIsSecure", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnCompleted_ConnectedTo_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnCompleted_ConnectedTo_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnCompleted_IpAddress_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnCompleted_IpAddress_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnCompleted_Security_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnCompleted_Security_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnCompleted_Streaming_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnCompleted_Streaming_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnCompleted_Streaming_OldLocation_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnCompleted_Streaming_OldLocation_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnConnected_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnConnected_Title", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnNotCompleted_IpAddress_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnNotCompleted_IpAddress_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnNotCompleted_Isp_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnNotCompleted_Isp_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnNotCompleted_Location_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnNotCompleted_Location_Text", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnNotConnected_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnNotConnected_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnNotConnected_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnNotConnected_Title", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnStart_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnStart_Description", resourceCulture);
            }
        }
        
        public static string DynamicOnboarding_VpnStart_SecureYourProtection {
            get {
                return ResourceManager.GetString("DynamicOnboarding_VpnStart_SecureYourProtection", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_FeatureInfo_Description1 {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_FeatureInfo_Description1", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_FeatureInfo_Description2 {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_FeatureInfo_Description2", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_FeatureInfo_Description3 {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_FeatureInfo_Description3", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_FeatureInfo_YourDataIsPrivate_Description {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_FeatureInfo_YourDataIsPrivate_Description", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_FeatureInfo_YourDataIsPrivate_Title {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_FeatureInfo_YourDataIsPrivate_Title", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_Header {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_Header", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_LinkToBrowser_ButtonText {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_LinkToBrowser_ButtonText", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_LinkToBrowser_Description {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_LinkToBrowser_Description", resourceCulture);
            }
        }
        
        public static string EmailScamChecker_Settings_LinkToBrowser_Title {
            get {
                return ResourceManager.GetString("EmailScamChecker_Settings_LinkToBrowser_Title", resourceCulture);
            }
        }
        
        public static string Error_CanNotChangeProtocol {
            get {
                return ResourceManager.GetString("Error_CanNotChangeProtocol", resourceCulture);
            }
        }
        
        public static string ErrorModal_ChooseNewLocation_ButtonText {
            get {
                return ResourceManager.GetString("ErrorModal_ChooseNewLocation_ButtonText", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ButtonText_Cancel {
            get {
                return ResourceManager.GetString("ErrorScreen_ButtonText_Cancel", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ButtonText_ContactSupport {
            get {
                return ResourceManager.GetString("ErrorScreen_ButtonText_ContactSupport", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_ConnectToVpnProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_ConnectToVpnProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_DisconnectFromVpnProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_DisconnectFromVpnProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_LoginTooManyRequests {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_LoginTooManyRequests", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_LoginTooManyRequests_Description {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_LoginTooManyRequests_Description", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_ToggleAutoStartProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_ToggleAutoStartProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_ToggleInternetKillProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_ToggleInternetKillProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_ToggleInternetKillProblem2 {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_ToggleInternetKillProblem2", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_ToggleLocalNetworkVisibilityProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_ToggleLocalNetworkVisibilityProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_ToggleTranferredDataProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_ToggleTranferredDataProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_UpdateAppWhitelisterProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_UpdateAppWhitelisterProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_UpdateWhitelisterWebpages {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_UpdateWhitelisterWebpages", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_VpnConnectionProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_VpnConnectionProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ErrorHeader_WhitelisterForWebpagesStartProblem {
            get {
                return ResourceManager.GetString("ErrorScreen_ErrorHeader_WhitelisterForWebpagesStartProblem", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ApiException {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ApiException", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ApiTooManyRequests {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ApiTooManyRequests", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ConflictingConfigWithArg {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ConflictingConfigWithArg", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_DnsExceptionWithArg {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_DnsExceptionWithArg", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_NoCurrentUser {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_NoCurrentUser", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_NonExistingDomain {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_NonExistingDomain", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_NoOptimalLocation {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_NoOptimalLocation", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_RegistryExceptionWithArg {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_RegistryExceptionWithArg", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ServiceCommunicationException {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ServiceCommunicationException", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ServiceMethodNonZeroResultWithArg {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ServiceMethodNonZeroResultWithArg", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ServiceNotRunning {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ServiceNotRunning", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_ServiceStartException {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_ServiceStartException", resourceCulture);
            }
        }
        
        public static string ErrorScreen_ExceptionDetails_TwoFAIsRequired {
            get {
                return ResourceManager.GetString("ErrorScreen_ExceptionDetails_TwoFAIsRequired", resourceCulture);
            }
        }
        
        public static string ErrorScreen_Text_ErrorDetailsWithContactSupport {
            get {
                return ResourceManager.GetString("ErrorScreen_Text_ErrorDetailsWithContactSupport", resourceCulture);
            }
        }
        
        public static string Europe {
            get {
                return ResourceManager.GetString("Europe", resourceCulture);
            }
        }
        
        public static string ExclusionSettings_ItemsInExclusions {
            get {
                return ResourceManager.GetString("ExclusionSettings_ItemsInExclusions", resourceCulture);
            }
        }
        
        public static string FastestLocation_Description {
            get {
                return ResourceManager.GetString("FastestLocation_Description", resourceCulture);
            }
        }
        
        public static string Favorites_EmptyListDescription {
            get {
                return ResourceManager.GetString("Favorites_EmptyListDescription", resourceCulture);
            }
        }
        
        public static string Favorites_Header {
            get {
                return ResourceManager.GetString("Favorites_Header", resourceCulture);
            }
        }
        
        public static string FeatureFeedbackDialog_HeaderText {
            get {
                return ResourceManager.GetString("FeatureFeedbackDialog_HeaderText", resourceCulture);
            }
        }
        
        public static string Features_Alert_DetailsText {
            get {
                return ResourceManager.GetString("Features_Alert_DetailsText", resourceCulture);
            }
        }
        
        public static string Features_Search_DetailsText {
            get {
                return ResourceManager.GetString("Features_Search_DetailsText", resourceCulture);
            }
        }
        
        public static string FeaturesScreen_ShadowsocksNotAvailable_Text {
            get {
                return ResourceManager.GetString("FeaturesScreen_ShadowsocksNotAvailable_Text", resourceCulture);
            }
        }
        
        public static string Feedback_FeatureDialog_DetailsWatermark {
            get {
                return ResourceManager.GetString("Feedback_FeatureDialog_DetailsWatermark", resourceCulture);
            }
        }
        
        public static string Feedback_FeatureDialog_DisruptsMyWorkflowOption {
            get {
                return ResourceManager.GetString("Feedback_FeatureDialog_DisruptsMyWorkflowOption", resourceCulture);
            }
        }
        
        public static string Feedback_FeatureDialog_DoesNotWorkAsExpectedOption {
            get {
                return ResourceManager.GetString("Feedback_FeatureDialog_DoesNotWorkAsExpectedOption", resourceCulture);
            }
        }
    }
}
