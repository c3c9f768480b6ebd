namespace Calvelix.Application.Resources {
    public partial class Texts {
        public static string DedicatedIp_ActivateToken {
            get {
                return ResourceManager.GetString("DedicatedIp_ActivateToken", resourceCulture);
            }
        }
        
        public static string DedicatedIp_Activate_Button {
            get {
                return ResourceManager.GetString("DedicatedIp_Activate_Button", resourceCulture);
            }
        }
        
        public static string Date_Day {
            get {
                return ResourceManager.GetString("Date_Day", resourceCulture);
            }
        }
        
        public static string Date_Month {
            get {
                return ResourceManager.GetString("Date_Month", resourceCulture);
            }
        }
        
        public static string Date_Year {
            get {
                return ResourceManager.GetString("Date_Year", resourceCulture);
            }
        }
        
        public static string DaysAgo {
            get {
                return ResourceManager.GetString("DaysAgo", resourceCulture);
            }
        }
        
        public static string DarkMode {
            get {
                return ResourceManager.GetString("DarkMode", resourceCulture);
            }
        }
        
        public static string AutoLocationRequired_Details_Text {
            get {
                return ResourceManager.GetString("AutoLocationRequired_Details_Text", resourceCulture);
            }
        }
        
        public static string AutoLocationRequired_Header_Text {
            get {
                return ResourceManager.GetString("AutoLocationRequired_Header_Text", resourceCulture);
            }
        }
        
        public static string AutoRenewal_CantTurnOn {
            get {
                return ResourceManager.GetString("AutoRenewal_CantTurnOn", resourceCulture);
            }
        }
        
        public static string AutoRenewal_Off {
            get {
                return ResourceManager.GetString("AutoRenewal_Off", resourceCulture);
            }
        }
        
        public static string AutoRenewal_Off_TurningOnWillPreventInterruptions {
            get {
                return ResourceManager.GetString("AutoRenewal_Off_TurningOnWillPreventInterruptions", resourceCulture);
            }
        }
        
        public static string AutoRenewal_Off_UpdatePaymentMethod {
            get {
                return ResourceManager.GetString("AutoRenewal_Off_UpdatePaymentMethod", resourceCulture);
            }
        }
        
        public static string AutoRenewal_On {
            get {
                return ResourceManager.GetString("AutoRenewal_On", resourceCulture);
            }
        }
        
        public static string AutoRenewal_SomethingWentWrong {
            get {
                return ResourceManager.GetString("AutoRenewal_SomethingWentWrong", resourceCulture);
            }
        }
        
        public static string AutoRenewal_SubscriptionWillRenew {
            get {
                return ResourceManager.GetString("AutoRenewal_SubscriptionWillRenew", resourceCulture);
            }
        }
        
        public static string AutoRenewal_TryOnWeb {
            get {
                return ResourceManager.GetString("AutoRenewal_TryOnWeb", resourceCulture);
            }
        }
        
        public static string AutoRenewal_TurningOnWillPreventInterruptions {
            get {
                return ResourceManager.GetString("AutoRenewal_TurningOnWillPreventInterruptions", resourceCulture);
            }
        }
        
        public static string AutoRenewal_UpdatePaymentMethod {
            get {
                return ResourceManager.GetString("AutoRenewal_UpdatePaymentMethod", resourceCulture);
            }
        }
        
        public static string AV_Realtime_IsOff {
            get {
                return ResourceManager.GetString("AV_Realtime_IsOff", resourceCulture);
            }
        }
        
        public static string AV_Realtime_IsOff_Message {
            get {
                return ResourceManager.GetString("AV_Realtime_IsOff_Message", resourceCulture);
            }
        }
        
        public static string AV_Realtime_IsOn {
            get {
                return ResourceManager.GetString("AV_Realtime_IsOn", resourceCulture);
            }
        }
        
        public static string AV_Realtime_IsProtected {
            get {
                return ResourceManager.GetString("AV_Realtime_IsProtected", resourceCulture);
            }
        }
        
        public static string AV_Realtime_Off_Header {
            get {
                return ResourceManager.GetString("AV_Realtime_Off_Header", resourceCulture);
            }
        }
        
        public static string AV_Realtime_Off_Message {
            get {
                return ResourceManager.GetString("AV_Realtime_Off_Message", resourceCulture);
            }
        }
        
        public static string AV_Realtime_Pause_Header {
            get {
                return ResourceManager.GetString("AV_Realtime_Pause_Header", resourceCulture);
            }
        }
        
        public static string AV_Realtime_Pause_ManualOn {
            get {
                return ResourceManager.GetString("AV_Realtime_Pause_ManualOn", resourceCulture);
            }
        }
        
        public static string AV_Realtime_Pause_Message {
            get {
                return ResourceManager.GetString("AV_Realtime_Pause_Message", resourceCulture);
            }
        }
        
        public static string AV_Realtime_Pause_UntilRestart {
            get {
                return ResourceManager.GetString("AV_Realtime_Pause_UntilRestart", resourceCulture);
            }
        }
        
        public static string AV_Realtime_TurnBackOn {
            get {
                return ResourceManager.GetString("AV_Realtime_TurnBackOn", resourceCulture);
            }
        }
        
        public static string BackgroundProcessFailScreen_ButtonText {
            get {
                return ResourceManager.GetString("BackgroundProcessFailScreen_ButtonText", resourceCulture);
            }
        }
        
        public static string BackgroundProcessFailScreen_Details {
            get {
                return ResourceManager.GetString("BackgroundProcessFailScreen_Details", resourceCulture);
            }
        }
        
        public static string BackgroundProcessFailScreen_ErrorText_WhenStartButtonFailedToo_Explanation {
            get {
                return ResourceManager.GetString("BackgroundProcessFailScreen_ErrorText_WhenStartButtonFailedToo_Explanation", resourceCulture);
            }
        }
        
        public static string BackgroundProcessFailScreen_ErrorText_WhenStartButtonFailedToo_Header {
            get {
                return ResourceManager.GetString("BackgroundProcessFailScreen_ErrorText_WhenStartButtonFailedToo_Header", resourceCulture);
            }
        }
        
        public static string BackgroundProcessFailScreen_HeaderText {
            get {
                return ResourceManager.GetString("BackgroundProcessFailScreen_HeaderText", resourceCulture);
            }
        }
        
        public static string BackgroundService_Dialog_Header {
            get {
                return ResourceManager.GetString("BackgroundService_Dialog_Header", resourceCulture);
            }
        }
        
        public static string BackgroundService_Dialog_Text {
            get {
                return ResourceManager.GetString("BackgroundService_Dialog_Text", resourceCulture);
            }
        }
        
        public static string BlockedPortsMode_FeatureNotAvailable_Text {
            get {
                return ResourceManager.GetString("BlockedPortsMode_FeatureNotAvailable_Text", resourceCulture);
            }
        }
        
        public static string BlockedPortsMode_SomeProtocolsAreBlocked_Text {
            get {
                return ResourceManager.GetString("BlockedPortsMode_SomeProtocolsAreBlocked_Text", resourceCulture);
            }
        }
        
        public static string Bug_ProtocolError {
            get {
                return ResourceManager.GetString("Bug_ProtocolError", resourceCulture);
            }
        }
        
        public static string BugFailedToReport_Description {
            get {
                return ResourceManager.GetString("BugFailedToReport_Description", resourceCulture);
            }
        }
        
        public static string BugFailedToReport_SecondaryActionText {
            get {
                return ResourceManager.GetString("BugFailedToReport_SecondaryActionText", resourceCulture);
            }
        }
        
        public static string BugFailedToReport_TertiaryActionText {
            get {
                return ResourceManager.GetString("BugFailedToReport_TertiaryActionText", resourceCulture);
            }
        }
        
        public static string BugFailedToReport_Title {
            get {
                return ResourceManager.GetString("BugFailedToReport_Title", resourceCulture);
            }
        }
        
        public static string BugReported_BrowseGuides {
            get {
                return ResourceManager.GetString("BugReported_BrowseGuides", resourceCulture);
            }
        }
        
        public static string BugReported_BugReported {
            get {
                return ResourceManager.GetString("BugReported_BugReported", resourceCulture);
            }
        }
        
        public static string BugReported_ThanksForHelpingUsImprove {
            get {
                return ResourceManager.GetString("BugReported_ThanksForHelpingUsImprove", resourceCulture);
            }
        }
        
        public static string Bypasser_HeaderText {
            get {
                return ResourceManager.GetString("Bypasser_HeaderText", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CantReachAPI_ModalDescription_Text {
            get {
                return ResourceManager.GetString("CantReachAPI_ModalDescription_Text", resourceCulture);
            }
        }
        
        public static string CantReachAPI_ModalTitle_Text {
            get {
                return ResourceManager.GetString("CantReachAPI_ModalTitle_Text", resourceCulture);
            }
        }
        
        public static string ChangeExitLocation_Button_Text {
            get {
                return ResourceManager.GetString("ChangeExitLocation_Button_Text", resourceCulture);
            }
        }
        
        public static string Changelog_News_HeaderText {
            get {
                return ResourceManager.GetString("Changelog_News_HeaderText", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_ButtonText_ChangePassword {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_ButtonText_ChangePassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Error_CouldntChangePassword {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Error_CouldntChangePassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_ScreenHeaderText {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_ScreenHeaderText", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_TextBoxLabel_ConfirmNewPassword {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_TextBoxLabel_ConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_TextBoxLabel_CurrentPassword {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_TextBoxLabel_CurrentPassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_TextBoxLabel_NewPassword {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_TextBoxLabel_NewPassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_AllFieldsAreRequired {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_AllFieldsAreRequired", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_ConfirmNewPasswordRequired {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_ConfirmNewPasswordRequired", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_CurrentPasswordRequired {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_CurrentPasswordRequired", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_NewAndConfirmDoNotMatch {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_NewAndConfirmDoNotMatch", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_NewCannotBeTheSameAsOld {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_NewCannotBeTheSameAsOld", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_NewPasswordDoesNotMetRequirements {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_NewPasswordDoesNotMetRequirements", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_NewPasswordLength {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_NewPasswordLength", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_NewPasswordRequired {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_NewPasswordRequired", resourceCulture);
            }
        }
        
        public static string ChangePasswordScreen_Validate_WrongCurrentPassword {
            get {
                return ResourceManager.GetString("ChangePasswordScreen_Validate_WrongCurrentPassword", resourceCulture);
            }
        }
        
        public static string ChoosePreferredLocation {
            get {
                return ResourceManager.GetString("ChoosePreferredLocation", resourceCulture);
            }
        }
        
        public static string CleanWeb_ChangeProtocolWarning_Text {
            get {
                return ResourceManager.GetString("CleanWeb_ChangeProtocolWarning_Text", resourceCulture);
            }
        }
        
        public static string CleanWeb_ExtensionPromotion {
            get {
                return ResourceManager.GetString("CleanWeb_ExtensionPromotion", resourceCulture);
            }
        }
        
        public static string CleanWebScreen_ExplanationMainText {
            get {
                return ResourceManager.GetString("CleanWebScreen_ExplanationMainText", resourceCulture);
            }
        }
        
        public static string ClearList {
            get {
                return ResourceManager.GetString("ClearList", resourceCulture);
            }
        }
        
        public static string Close_Text {
            get {
                return ResourceManager.GetString("Close_Text", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_AgreeToSendData {
            get {
                return ResourceManager.GetString("CollectDiagnostics_AgreeToSendData", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_ChatWithSupport {
            get {
                return ResourceManager.GetString("CollectDiagnostics_ChatWithSupport", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_Description_Watermark_Text {
            get {
                return ResourceManager.GetString("CollectDiagnostics_Description_Watermark_Text", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_DiagnosticsSendExclamation {
            get {
                return ResourceManager.GetString("CollectDiagnostics_DiagnosticsSendExclamation", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_Explanation_Part_One {
            get {
                return ResourceManager.GetString("CollectDiagnostics_Explanation_Part_One", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_Explanation_Part_Three {
            get {
                return ResourceManager.GetString("CollectDiagnostics_Explanation_Part_Three", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_Explanation_Part_Two {
            get {
                return ResourceManager.GetString("CollectDiagnostics_Explanation_Part_Two", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_ForHelpPleaseContactSupport {
            get {
                return ResourceManager.GetString("CollectDiagnostics_ForHelpPleaseContactSupport", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_NegativeConnectionRating_Part1 {
            get {
                return ResourceManager.GetString("CollectDiagnostics_NegativeConnectionRating_Part1", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_NegativeConnectionRating_Part3 {
            get {
                return ResourceManager.GetString("CollectDiagnostics_NegativeConnectionRating_Part3", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_NegativeConnectionRating2 {
            get {
                return ResourceManager.GetString("CollectDiagnostics_NegativeConnectionRating2", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_ReportABug_Part1 {
            get {
                return ResourceManager.GetString("CollectDiagnostics_ReportABug_Part1", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_ReportABug_Part3 {
            get {
                return ResourceManager.GetString("CollectDiagnostics_ReportABug_Part3", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_SendDiagnosticsDescription {
            get {
                return ResourceManager.GetString("CollectDiagnostics_SendDiagnosticsDescription", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_TextBox_Watermark {
            get {
                return ResourceManager.GetString("CollectDiagnostics_TextBox_Watermark", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_Thanks {
            get {
                return ResourceManager.GetString("CollectDiagnostics_Thanks", resourceCulture);
            }
        }
        
        public static string CollectDiagnostics_TooManyLoginAttempts {
            get {
                return ResourceManager.GetString("CollectDiagnostics_TooManyLoginAttempts", resourceCulture);
            }
        }
        
        public static string Common_DayAgo {
            get {
                return ResourceManager.GetString("Common_DayAgo", resourceCulture);
            }
        }
        
        public static string Common_DaysAgo {
            get {
                return ResourceManager.GetString("Common_DaysAgo", resourceCulture);
            }
        }
        
        public static string Common_Deleted {
            get {
                return ResourceManager.GetString("Common_Deleted", resourceCulture);
            }
        }
        
        public static string Common_GetHelp_RepairAntivirus_Description {
            get {
                return ResourceManager.GetString("Common_GetHelp_RepairAntivirus_Description", resourceCulture);
            }
        }
        
        public static string Common_GetHelp_RepairAntivirus_Title {
            get {
                return ResourceManager.GetString("Common_GetHelp_RepairAntivirus_Title", resourceCulture);
            }
        }
        
        public static string Common_GoToHelpCenter {
            get {
                return ResourceManager.GetString("Common_GoToHelpCenter", resourceCulture);
            }
        }
        
        public static string Common_HourAgo {
            get {
                return ResourceManager.GetString("Common_HourAgo", resourceCulture);
            }
        }
        
        public static string Common_HoursAgo {
            get {
                return ResourceManager.GetString("Common_HoursAgo", resourceCulture);
            }
        }
        
        public static string Common_ManageStorage {
            get {
                return ResourceManager.GetString("Common_ManageStorage", resourceCulture);
            }
        }
        
        public static string Common_MinuteAgo {
            get {
                return ResourceManager.GetString("Common_MinuteAgo", resourceCulture);
            }
        }
        
        public static string Common_MinutesAgo {
            get {
                return ResourceManager.GetString("Common_MinutesAgo", resourceCulture);
            }
        }
        
        public static string Common_Restart {
            get {
                return ResourceManager.GetString("Common_Restart", resourceCulture);
            }
        }
        
        public static string Common_RestartComputer {
            get {
                return ResourceManager.GetString("Common_RestartComputer", resourceCulture);
            }
        }
        
        public static string Common_RestartingService {
            get {
                return ResourceManager.GetString("Common_RestartingService", resourceCulture);
            }
        }
        
        public static string Common_Restored {
            get {
                return ResourceManager.GetString("Common_Restored", resourceCulture);
            }
        }
        
        public static string Common_Stop {
            get {
                return ResourceManager.GetString("Common_Stop", resourceCulture);
            }
        }
        
        public static string Common_Subscribe {
            get {
                return ResourceManager.GetString("Common_Subscribe", resourceCulture);
            }
        }
        
        public static string Common_WeekAgo {
            get {
                return ResourceManager.GetString("Common_WeekAgo", resourceCulture);
            }
        }
        
        public static string Common_WeeksAgo {
            get {
                return ResourceManager.GetString("Common_WeeksAgo", resourceCulture);
            }
        }
        
        public static string Common_YearAgo {
            get {
                return ResourceManager.GetString("Common_YearAgo", resourceCulture);
            }
        }
        
        public static string Common_YearsAgo {
            get {
                return ResourceManager.GetString("Common_YearsAgo", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string Connect_Button_Text {
            get {
                return ResourceManager.GetString("Connect_Button_Text", resourceCulture);
            }
        }
        
        public static string Connecting {
            get {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }
        
        public static string ConnectionAttemptsText {
            get {
                return ResourceManager.GetString("ConnectionAttemptsText", resourceCulture);
            }
        }
        
        public static string ConnectionCreated_Description {
            get {
                return ResourceManager.GetString("ConnectionCreated_Description", resourceCulture);
            }
        }
        
        public static string ConnectionCreated_Title {
            get {
                return ResourceManager.GetString("ConnectionCreated_Title", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_AutomaticProtocol {
            get {
                return ResourceManager.GetString("ConnectionMetrics_AutomaticProtocol", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_ConnectionTime {
            get {
                return ResourceManager.GetString("ConnectionMetrics_ConnectionTime", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_Downloaded {
            get {
                return ResourceManager.GetString("ConnectionMetrics_Downloaded", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_IpAddress {
            get {
                return ResourceManager.GetString("ConnectionMetrics_IpAddress", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_NextRotation {
            get {
                return ResourceManager.GetString("ConnectionMetrics_NextRotation", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_NextRotationUnavailable {
            get {
                return ResourceManager.GetString("ConnectionMetrics_NextRotationUnavailable", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_Protocol {
            get {
                return ResourceManager.GetString("ConnectionMetrics_Protocol", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_Uploaded {
            get {
                return ResourceManager.GetString("ConnectionMetrics_Uploaded", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_VpnIpAddress {
            get {
                return ResourceManager.GetString("ConnectionMetrics_VpnIpAddress", resourceCulture);
            }
        }
        
        public static string ConnectionMetrics_YourLocation {
            get {
                return ResourceManager.GetString("ConnectionMetrics_YourLocation", resourceCulture);
            }
        }
        
        public static string ConnectivityIssues_OptimalLocation {
            get {
                return ResourceManager.GetString("ConnectivityIssues_OptimalLocation", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_ButtonText {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_ButtonText", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_DoesntSeemToHelp {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_DoesntSeemToHelp", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_ErrorText {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_ErrorText", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_GuideAboutConnectionIssues {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_GuideAboutConnectionIssues", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_HeaderText {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_HeaderText", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_IssueDescription {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_IssueDescription", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_LetUsPickOptimalLocation {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_LetUsPickOptimalLocation", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_NeedMoreHelp {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_NeedMoreHelp", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_OneThought {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_OneThought", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_OptimalLocation {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_OptimalLocation", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_OptimalLocationInCountry {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_OptimalLocationInCountry", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_RadioButton_ConnectionIssue {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_RadioButton_ConnectionIssue", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_RadioButton_ConnectivityIssue {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_RadioButton_ConnectivityIssue", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_RadioButton_ContentIssue {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_RadioButton_ContentIssue", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_RadioButton_Other {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_RadioButton_Other", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_RadioButton_SlowIssue {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_RadioButton_SlowIssue", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_RadioButton_SpeedIssue {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_RadioButton_SpeedIssue", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_ReadGuideAboutSpeedIssues {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_ReadGuideAboutSpeedIssues", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_ReadTheGuide {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_ReadTheGuide", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_SeveralIdeas {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_SeveralIdeas", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_Sorry {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_Sorry", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_TextBox_WatermarkText {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_TextBox_WatermarkText", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_TryReconnecting {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_TryReconnecting", resourceCulture);
            }
        }
        
        public static string ConnectivityIssuesModal_WhatYouWereTryingToAccess {
            get {
                return ResourceManager.GetString("ConnectivityIssuesModal_WhatYouWereTryingToAccess", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_AutoConnect_Preferences {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_AutoConnect_Preferences", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleAutoConnect_Details {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleAutoConnect_Details", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleAutoConnect_Header {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleAutoConnect_Header", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleStartMinimized {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleStartMinimized", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleStartMinimized2 {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleStartMinimized2", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleStartWithWindows_Details {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleStartWithWindows_Details", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleStartWithWindows_Header {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleStartWithWindows_Header", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_ToggleStartWithWindows_Header2 {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_ToggleStartWithWindows_Header2", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ButtonText_WiFiSettings_Details {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ButtonText_WiFiSettings_Details", resourceCulture);
            }
        }
        
        public static string ConnectivitySettingsScreen_ScreenHeaderText {
            get {
                return ResourceManager.GetString("ConnectivitySettingsScreen_ScreenHeaderText", resourceCulture);
            }
        }
        
        public static string ConnectOptions {
            get {
                return ResourceManager.GetString("ConnectOptions", resourceCulture);
            }
        }
        
        public static string ContactSupport {
            get {
                return ResourceManager.GetString("ContactSupport", resourceCulture);
            }
        }
        
        public static string ContextMenuCommandName {
            get {
                return ResourceManager.GetString("ContextMenuCommandName", resourceCulture);
            }
        }
        
        public static string Copied {
            get {
                return ResourceManager.GetString("Copied", resourceCulture);
            }
        }
        
        public static string CopiedToClipboard {
            get {
                return ResourceManager.GetString("CopiedToClipboard", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CreateConnection_Button_Text {
            get {
                return ResourceManager.GetString("CreateConnection_Button_Text", resourceCulture);
            }
        }
        
        public static string CurrentlyConnectedProtocol_Text {
            get {
                return ResourceManager.GetString("CurrentlyConnectedProtocol_Text", resourceCulture);
            }
        }
        
        public static string CurrentlyConnectedProtocol_Text2 {
            get {
                return ResourceManager.GetString("CurrentlyConnectedProtocol_Text2", resourceCulture);
            }
        }
        
        public static string CustomLocation_ConfirmationDialog_DeleteConfig {
            get {
                return ResourceManager.GetString("CustomLocation_ConfirmationDialog_DeleteConfig", resourceCulture);
            }
        }
        
        public static string CustomLocation_Description_ToAddCustomLocationImportConfiguration {
            get {
                return ResourceManager.GetString("CustomLocation_Description_ToAddCustomLocationImportConfiguration", resourceCulture);
            }
        }
        
        public static string CustomLocation_ErrorDialog_ImportError {
            get {
                return ResourceManager.GetString("CustomLocation_ErrorDialog_ImportError", resourceCulture);
            }
        }
        
        public static string CustomLocation_ErrorDialog_WeEncounteredErrorWhileTryingToImport {
            get {
                return ResourceManager.GetString("CustomLocation_ErrorDialog_WeEncounteredErrorWhileTryingToImport", resourceCulture);
            }
        }
        
        public static string CustomLocation_SectionTitle_CustomLocations {
            get {
                return ResourceManager.GetString("CustomLocation_SectionTitle_CustomLocations", resourceCulture);
            }
        }
        
        public static string CustomLocation_SuccessNotification_ConfigImportedSuccessfully {
            get {
                return ResourceManager.GetString("CustomLocation_SuccessNotification_ConfigImportedSuccessfully", resourceCulture);
            }
        }
        
        public static string CustomLocation_Title {
            get {
                return ResourceManager.GetString("CustomLocation_Title", resourceCulture);
            }
        }
    }
}
