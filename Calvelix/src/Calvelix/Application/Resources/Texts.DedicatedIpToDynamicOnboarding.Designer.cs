namespace Calvelix.Application.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Texts {
        
        /// <summary>
        ///   Looks up a localized string similar to Connect Now.
        /// </summary>
        public static string DedicatedIp_ConnectNow_Button {
            get {
                return ResourceManager.GetString("DedicatedIp_ConnectNow_Button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press the Connect Now button to connect to your dedicated IP&apos;s virtual location..
        /// </summary>
        public static string DedicatedIp_ConnectNow_Description {
            get {
                return ResourceManager.GetString("DedicatedIp_ConnectNow_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter your dedicated IP token below:.
        /// </summary>
        public static string DedicatedIp_EnterToken {
            get {
                return ResourceManager.GetString("DedicatedIp_EnterToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You will no longer be able to use this dedicated IP address..
        /// </summary>
        public static string DedicatedIp_NoLongerAbleToUse {
            get {
                return ResourceManager.GetString("DedicatedIp_NoLongerAbleToUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready to use:.
        /// </summary>
        public static string DedicatedIp_Ready {
            get {
                return ResourceManager.GetString("DedicatedIp_Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string DedicatedIp_Remove {
            get {
                return ResourceManager.GetString("DedicatedIp_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please save token before removing, unsaved changes will be lost.
        /// </summary>
        public static string DedicatedIp_SaveBeforeRemoving {
            get {
                return ResourceManager.GetString("DedicatedIp_SaveBeforeRemoving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your dedicated IP subscription has expired. To continue using this IP, please renew your subscription through your Calvelix account..
        /// </summary>
        public static string DedicatedIp_SubscriptionExpired {
            get {
                return ResourceManager.GetString("DedicatedIp_SubscriptionExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Token.
        /// </summary>
        public static string DedicatedIp_Token {
            get {
                return ResourceManager.GetString("DedicatedIp_Token", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This token is not valid. Please, try again..
        /// </summary>
        public static string DedicatedIp_TokenInvalid {
            get {
                return ResourceManager.GetString("DedicatedIp_TokenInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can find your dedicated IP token in your online account. Sign in to your account, go to VPN → Manual set up → Dedicated IP, then generate or view your token. Each token is unique to the device it’s used with..
        /// </summary>
        public static string DedicatedIp_TokenKey {
            get {
                return ResourceManager.GetString("DedicatedIp_TokenKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Something unexpected happened. Please check your token or try again later..
        /// </summary>
        public static string DedicatedIp_UnexpectedIssue {
            get {
                return ResourceManager.GetString("DedicatedIp_UnexpectedIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use a dedicated IP address:.
        /// </summary>
        public static string DedicatedIp_UseDedicatedIpAddress {
            get {
                return ResourceManager.GetString("DedicatedIp_UseDedicatedIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string Delete_ButtonText {
            get {
                return ResourceManager.GetString("Delete_ButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to to change the multihop connection, you must first disconnect.
        /// </summary>
        public static string DeleteMultiHopLocation_ModalDescription_Text {
            get {
                return ResourceManager.GetString("DeleteMultiHopLocation_ModalDescription_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You&apos;re already connected!.
        /// </summary>
        public static string DeleteMultiHopLocation_ModalTitle_Text {
            get {
                return ResourceManager.GetString("DeleteMultiHopLocation_ModalTitle_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your location: {0}.
        /// </summary>
        public static string DesktopNotification_LocationLabel_WhenConnected {
            get {
                return ResourceManager.GetString("DesktopNotification_LocationLabel_WhenConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting to {0}.
        /// </summary>
        public static string DesktopNotification_LocationLabel_WhenConnecting {
            get {
                return ResourceManager.GetString("DesktopNotification_LocationLabel_WhenConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your last location was: {0}.
        /// </summary>
        public static string DesktopNotification_LocationLabel_WhenDisconnected {
            get {
                return ResourceManager.GetString("DesktopNotification_LocationLabel_WhenDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network Adapter Status.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_Adapter {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_Adapter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apps Information.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_Apps {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_Apps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drivers Installed.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_Drivers {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_Drivers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPU Information.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_GPU {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_GPU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Network Parameters.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_Internet {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_Internet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logs for Hardware-Related Issues.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_Logs {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_Logs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operating System Version.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_OS {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_OS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calvelix VPN Logs.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_ListText_VPN {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_ListText_VPN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to These files will be automatically deleted after our contact.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_Text_InfoDelete {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_Text_InfoDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following will be included in the diagnostics file:.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_Text_ListHeader {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_Text_ListHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calvelix Support will contact you within 24h to help solve your problem.
        /// </summary>
        public static string Diagnostics_DiagnosticsExplanation_Text_WillContact {
            get {
                return ResourceManager.GetString("Diagnostics_DiagnosticsExplanation_Text_WillContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to collect diagnostics.
        /// </summary>
        public static string Diagnostics_FailedToCollect {
            get {
                return ResourceManager.GetString("Diagnostics_FailedToCollect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Try again or chat with us for help.
        /// </summary>
        public static string Diagnostics_FailedToCollect_ChatWithUs {
            get {
                return ResourceManager.GetString("Diagnostics_FailedToCollect_ChatWithUs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Learn more.
        /// </summary>
        public static string Diagnostics_FailureModal_Details {
            get {
                return ResourceManager.GetString("Diagnostics_FailureModal_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to send diagnostics.
        /// </summary>
        public static string Diagnostics_FailureModal_Header {
            get {
                return ResourceManager.GetString("Diagnostics_FailureModal_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can either send diagnostics to Calvelix Support or save diagnostics locally. You may view the saved file to troubleshoot the issue or attach it to an email to our Support team..
        /// </summary>
        public static string Diagnostics_Notification_DescriptionPart1 {
            get {
                return ResourceManager.GetString("Diagnostics_Notification_DescriptionPart1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To learn what diagnostics consist of and see the descriptions of all files pulled in, please refer.
        /// </summary>
        public static string Diagnostics_Notification_DescriptionPart2 {
            get {
                return ResourceManager.GetString("Diagnostics_Notification_DescriptionPart2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diagnostics are collected once you press Send.
        /// </summary>
        public static string DiagnosticsModal_Description_Text {
            get {
                return ResourceManager.GetString("DiagnosticsModal_Description_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will help us solve your issue faster.
        /// </summary>
        public static string DiagnosticsModal_Header_Text {
            get {
                return ResourceManager.GetString("DiagnosticsModal_Header_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable.
        /// </summary>
        public static string DisableKillSwitch_ButtonText {
            get {
                return ResourceManager.GetString("DisableKillSwitch_ButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;Kill Switch&lt;/b&gt; is not available while connected to a Multihop location..
        /// </summary>
        public static string DisableKillSwitch_Text {
            get {
                return ResourceManager.GetString("DisableKillSwitch_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard Changes.
        /// </summary>
        public static string DiscardChanges {
            get {
                return ResourceManager.GetString("DiscardChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You&apos;ll have to check the manual to configure your router..
        /// </summary>
        public static string Disconnect_ModalDescription_Text {
            get {
                return ResourceManager.GetString("Disconnect_ModalDescription_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Kill Switch.
        /// </summary>
        public static string Disconnect_ModalMainButton_Text {
            get {
                return ResourceManager.GetString("Disconnect_ModalMainButton_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Will Disconnect.
        /// </summary>
        public static string Disconnect_ModalSecondaryButton_Text {
            get {
                return ResourceManager.GetString("Disconnect_ModalSecondaryButton_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For Multihop to work, you need to set up Calvelix VPN on your computer..
        /// </summary>
        public static string Disconnect_ModalTitle_Text {
            get {
                return ResourceManager.GetString("Disconnect_ModalTitle_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Donate.
        /// </summary>
        public static string Donate {
            get {
                return ResourceManager.GetString("Donate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download.
        /// </summary>
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get an email if your details are compromised in a data breach.
        ///
        ///We&apos;ll check your personal account information against known data breaches monthly and send you an email notification if we find something suspicious..
        /// </summary>
        public static string DynamicOnboarding_Alert_Complete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_Complete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get an email if your details are compromised in a data breach.
        /// </summary>
        public static string DynamicOnboarding_Alert_Complete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_Complete_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert.
        /// </summary>
        public static string DynamicOnboarding_Alert_Complete_TitleName {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_Complete_TitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get an email if your details are compromised in a data breach.
        ///
        ///We&apos;ll check your personal information against known data breaches monthly and send you an email notification if we find something..
        /// </summary>
        public static string DynamicOnboarding_Alert_CompleteUsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_CompleteUsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly scan.
        /// </summary>
        public static string DynamicOnboarding_Alert_CompleteUsabilityFixes_Info {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_CompleteUsabilityFixes_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get an email if your details are compromised in a data breach.
        /// </summary>
        public static string DynamicOnboarding_Alert_CompleteUsabilityFixes_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_CompleteUsabilityFixes_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to Calvelix&apos;s Monitor.
        /// </summary>
        public static string DynamicOnboarding_Alert_MonitorButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_MonitorButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email address to your monitor.
        /// </summary>
        public static string DynamicOnboarding_Alert_MonitorEmailAddress {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_MonitorEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your email address will be altered if we detect that it has been exposed in a data breach..
        /// </summary>
        public static string DynamicOnboarding_Alert_MonitorEmailAddressDetails {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_MonitorEmailAddressDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter your email address... I&apos;m sure it exists.
        /// </summary>
        public static string DynamicOnboarding_Alert_MonitorEmailAddressTextBoxWatermarkText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_MonitorEmailAddressTextBoxWatermarkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get notified if your details are compromised in a data breach.
        ///
        ///We&apos;ll check your personal information against known data breaches monthly and send you an email notification if we find something suspicious..
        /// </summary>
        public static string DynamicOnboarding_Alert_NotComplete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_NotComplete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get notified if your details are compromised in a data breach.
        /// </summary>
        public static string DynamicOnboarding_Alert_NotComplete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_NotComplete_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get notified if your details are compromised in a data breach.
        ///
        ///We&apos;ll check your personal information against known data breaches monthly and send you an email notification if we find something..
        /// </summary>
        public static string DynamicOnboarding_Alert_NotCompleteUsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_NotCompleteUsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly scan.
        /// </summary>
        public static string DynamicOnboarding_Alert_NotCompleteUsabilityFixes_Info {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_NotCompleteUsabilityFixes_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get notified if your details are compromised in a data breach.
        /// </summary>
        public static string DynamicOnboarding_Alert_NotCompleteUsabilityFixes_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_NotCompleteUsabilityFixes_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip for now.
        /// </summary>
        public static string DynamicOnboarding_Alert_SkipAlertButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_SkipAlertButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up a scan on the data breach monitoring service.
        ///
        ///What&apos;s monitoring service for? We make a new scan eac month and check if there are any data leaks. We can&apos;t wait to tell you in case that happens..
        /// </summary>
        public static string DynamicOnboarding_Alert_UsabilityFixes_DescriptionText_1 {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_UsabilityFixes_DescriptionText_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify your email first to get an alert if your details are compromised in a data breach.
        /// </summary>
        public static string DynamicOnboarding_Alert_UsabilityFixes_DescriptionText_2 {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_UsabilityFixes_DescriptionText_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly scan.
        /// </summary>
        public static string DynamicOnboarding_Alert_UsabilityFixes_TitleText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_UsabilityFixes_TitleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify address.
        /// </summary>
        public static string DynamicOnboarding_Alert_VerifyButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_VerifyButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter code to verify email.
        /// </summary>
        public static string DynamicOnboarding_Alert_VerifyEmail_EnterCodeDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_VerifyEmail_EnterCodeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify email address.
        /// </summary>
        public static string DynamicOnboarding_Alert_VerifyEmailAddress {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Alert_VerifyEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alternative ID.
        /// </summary>
        public static string DynamicOnboarding_AlternativeId_Complete_TitleName {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AlternativeId_Complete_TitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rather not give away your real email? Use your Alt ID.
        /// </summary>
        public static string DynamicOnboarding_AlternativeId_Complete_UsabilityFixes_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AlternativeId_Complete_UsabilityFixes_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Alt ID is.
        /// </summary>
        public static string DynamicOnboarding_AlternativeId_Complete_UsabilityFixes_YourAltEmail {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AlternativeId_Complete_UsabilityFixes_YourAltEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up Alt ID to create an alternative email address that&apos;s more secure to use than your own..
        ///
        ///Alt ID helps you avoid spam and phishing by keeping your real inbox private. Use your Alt ID for any online sign-ups, like streaming or newsletters - and keep your personal email safe.
        /// </summary>
        public static string DynamicOnboarding_AlternativeId_CompletedScreen_UsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AlternativeId_CompletedScreen_UsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rather not give away your real email? You can for now. Your Alt ID can be generated at any time..
        /// </summary>
        public static string DynamicOnboarding_AlternativeId_Skipped_Complete_UsabilityFixes_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AlternativeId_Skipped_Complete_UsabilityFixes_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can generate an Alt ID anytime. No hurry, but it&apos;s easy to set up anytime after verifying your email address..
        ///
        ///An Alt ID helps protect your real email, making it harder for anyone to find you online. Give it a try, It&apos;s completely optional, but a great way to keep your inbox clean, private and less targeted..
        /// </summary>
        public static string DynamicOnboarding_AlternativeId_Skipped_CompletedScreen_UsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AlternativeId_Skipped_CompletedScreen_UsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up an Alt ID to use an alternative email address more secure than using your personal one.
        /// </summary>
        public static string DynamicOnboarding_AltId_Complete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_Complete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get virtual email backup using Calvelix&apos;s Alt ID.
        /// </summary>
        public static string DynamicOnboarding_AltId_Complete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_Complete_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alternative ID.
        /// </summary>
        public static string DynamicOnboarding_AltId_Complete_TitleName {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_Complete_TitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate email.
        /// </summary>
        public static string DynamicOnboarding_AltId_GenerateAltEmailButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_GenerateAltEmailButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up Alt ID to create an alternative email address that&apos;s more secure to use than your own..
        /// </summary>
        public static string DynamicOnboarding_AltId_NotComplete_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_NotComplete_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get virtual email backup using Calvelix&apos;s Alt ID.
        /// </summary>
        public static string DynamicOnboarding_AltId_NotComplete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_NotComplete_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip for now.
        /// </summary>
        public static string DynamicOnboarding_AltId_SkipAltIdButtonText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_SkipAltIdButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your email address won&apos;t work if you skip ID set up..
        /// </summary>
        public static string DynamicOnboarding_AltId_YourEmailWontWorkIfYouSkipSetup {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_YourEmailWontWorkIfYouSkipSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up Alt ID to create an alternative email address that&apos;s more secure to use than your own.
        /// </summary>
        public static string DynamicOnboarding_AltId_YourEmailWontWorkIfYouSkipSetupDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltId_YourEmailWontWorkIfYouSkipSetupDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose how you want your emails to be sent:.
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainForwarding_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainForwarding_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linked email.
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainForwarding_LinkedEmailLabel {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainForwarding_LinkedEmailLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We will forward messages to the linked email.
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainForwarding_WeWillForwardToLinkedEmail {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainForwarding_WeWillForwardToLinkedEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alt ID will receive messages sent to it..
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainReceiving_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainReceiving_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages sent to Alt ID email will still be received.
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainReceiving_MessageSentToAltEmail {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainReceiving_MessageSentToAltEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Here&apos;s how to use your new Alt ID email:.
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainUsage_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainUsage_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Alt ID email.
        /// </summary>
        public static string DynamicOnboarding_AltIdExplainUsage_UsageForAltEmail {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdExplainUsage_UsageForAltEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string DynamicOnboarding_AltIdGeneratedEmail_AltEmailLabel {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdGeneratedEmail_AltEmailLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your new Alt ID has been created. Here&apos;s your unique email address..
        /// </summary>
        public static string DynamicOnboarding_AltIdGeneratedEmail_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdGeneratedEmail_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We generated email for you:.
        /// </summary>
        public static string DynamicOnboarding_AltIdGeneratedEmail_WeGeneratedEmailForYou {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdGeneratedEmail_WeGeneratedEmailForYou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up Alt ID to create an alternative email address that&apos;s more secure to use than your own..
        /// </summary>
        public static string DynamicOnboarding_AltIdStart_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdStart_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Protect your real email from spam, scams and hidden trackers..
        /// </summary>
        public static string DynamicOnboarding_AltIdStart_ProtectYourIdentity {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdStart_ProtectYourIdentity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set up your Alt ID to keep your real email private from scam emails and hidden trackers..
        ///
        ///An Alt ID is a disposable alternative email that forwards messages to your inbox. Use it for newsletters, discounts, deliveries or virtually anywhere where you know you want to minimize spam or have your email leaked..
        /// </summary>
        public static string DynamicOnboarding_AltIdStart_UsabilityFixes_Description_1 {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdStart_UsabilityFixes_Description_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secure your inbox with Alt ID.
        /// </summary>
        public static string DynamicOnboarding_AltIdStart_UsabilityFixes_Description_2 {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdStart_UsabilityFixes_Description_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rather not give away your real email? Use your Alt ID.
        /// </summary>
        public static string DynamicOnboarding_AltIdStart_UsabilityFixes_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdStart_UsabilityFixes_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter code to verify email.
        /// </summary>
        public static string DynamicOnboarding_AltIdVerifyEmail_EnterCodeToVerfiyEmail {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdVerifyEmail_EnterCodeToVerfiyEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To generate Alt ID send verification code to:.
        /// </summary>
        public static string DynamicOnboarding_AltIdVerifyEmail_PleaseVerifyLinkedEmail {
            get {
                return ResourceManager.GetString("DynamicOnboarding_AltIdVerifyEmail_PleaseVerifyLinkedEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To set up Antivirus, please close other installed antivirus software. We’ll let you know when it’s time to install Calvelix Antivirus Protection..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_AcsUnsupportedScreen_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_AcsUnsupportedScreen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close other antivirus software.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_AcsUnsupportedScreen_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_AcsUnsupportedScreen_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stand protected against risky files and sites with Antivirus. Regular scans help optimize your device, removing unnecessary system junk..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Complete_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Complete_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antivirus.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Complete_TitleName {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Complete_TitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blocks virus and websites downloading them.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Complete_UsabilityFixes_BlocksVirusAndWebsites {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Complete_UsabilityFixes_BlocksVirusAndWebsites", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checks files before they open.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Complete_UsabilityFixes_ChecksAllFiles {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Complete_UsabilityFixes_ChecksAllFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runs regular scans to protect against malware.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Complete_UsabilityFixes_RunsRegularScans {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Complete_UsabilityFixes_RunsRegularScans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay protected against dangerous files, devices and online sites downloading them..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Complete_UsabilityFixes_TitleDescription {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Complete_UsabilityFixes_TitleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You’re not fully protected yet. Set up Antivirus to stay protected against risky files and devices even if you&apos;re not usually online..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_CompletedScreen_AllProtectionOff_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_CompletedScreen_AllProtectionOff_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your device is protected against threats and viruses over the internet.
        ///
        ///Scheduled scans are set up to run weekly at the time you select.
        ///
        ///Adding webcam and microphone protection adds another layer of real-time protection and keeps apps from accessing your webcam or microphone without your knowledge..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_CompletedScreen_AllProtectionOn_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_CompletedScreen_AllProtectionOn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable all protection to stay completely safe from online threats. Scheduled scans let us automatically get more control..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_CompletedScreen_SomeProtectionIsOn_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_CompletedScreen_SomeProtectionIsOn_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the installed antivirus service to stay protected against risky files and sites even if you are not usually online..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_CompletedScreen_UsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_CompletedScreen_UsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Essential real-time protection against risky files and sites.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsDialog_HeadlineText {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsDialog_HeadlineText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antivirus blocks viruses/websites any time threats occur..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsDialog_RealtimeEssential {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsDialog_RealtimeEssential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay protected against threats with basic and optional real-time protections. Run scans regularly to remove unnecessary system junk..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the device is being scanned only when you are online.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_DeviceBeingScanned {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_DeviceBeingScanned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage protections.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_ManageProtections {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_ManageProtections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Real-time protection.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn on essential protection.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_TurnOn {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ConfigureProtectionsScreen_TurnOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabling these protections will leave your device vulnerable to certain threats. It will result in slower internet speed..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ManageProtectionScreen_ConfirmationDialog_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ManageProtectionScreen_ConfirmationDialog_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed over security.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ManageProtectionScreen_ConfirmationDialog_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ManageProtectionScreen_ConfirmationDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A real-time service to efficiently identify online threats such as malware and viruses..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_NetProtection_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_NetProtection_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To set up Antivirus, please close the Windows Defender app. We’ll let you know when it’s time to install Calvelix Antivirus Protection..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_OtherProductScreen_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_OtherProductScreen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close Windows Defender.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_OtherProductScreen_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_OtherProductScreen_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Online threat protection.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_OtherProductScreen_Uninstall {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_OtherProductScreen_Uninstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blocks viruses/websites while you are downloading them..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_Realtime_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_Realtime_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lets you schedule scans to detect viruses and get your device cleaned weekly..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_ScheduledScans_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_ScheduledScans_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip Antivirus installation.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_SkipAntivirusSetup {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_SkipAntivirusSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay protected against risky files and sites. Regular scans help optimize your device, removing unnecessary system junk..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_AlreadyInstalled_UsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_AlreadyInstalled_UsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay protected against risky files and sites. Regular scans helping removing unwanted system junk..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activate Antivirus by going to Go to protection → Antivirus.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_Information_AlreadyInstalled_UsabilityFixes_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_Information_AlreadyInstalled_UsabilityFixes_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay protected against risks.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_Information_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_Information_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Antivirus by going to Track local → Antivirus.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_Information_UsabilityFixes_Text {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_Information_UsabilityFixes_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan device.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_ScanDevice {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_ScanDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip Antivirus.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_SkipAntivirus {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_SkipAntivirus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if malicious files are stealing your data, slowing down your device or encrypting your files..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn on your Antivirus.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_TurnOn {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_TurnOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay protected against risky files and sites. Regular scans help optimize your device, removing unnecessary system junk..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_UsabilityFixes_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_UsabilityFixes_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check if your device is infected.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_TitleScreen_UsabilityFixes_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_TitleScreen_UsabilityFixes_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfortunately your device does not support Antivirus. We’ll let you know when it does..
        /// </summary>
        public static string DynamicOnboarding_Antivirus_UnsupportedScreen_Description {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_UnsupportedScreen_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported device.
        /// </summary>
        public static string DynamicOnboarding_Antivirus_UnsupportedScreen_Title {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Antivirus_UnsupportedScreen_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string DynamicOnboarding_Common_Save {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Common_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip for now.
        /// </summary>
        public static string DynamicOnboarding_Common_SkipForNow {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Common_SkipForNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn on.
        /// </summary>
        public static string DynamicOnboarding_Common_TurnOn {
            get {
                return ResourceManager.GetString("DynamicOnboarding_Common_TurnOn", resourceCulture);
            }
        }
    }
}
