namespace Calvelix.Application.Resources {
	public partial class Texts {
		
		/// <summary>
		///   Looks up a localized string similar to Create.
		/// </summary>
		public static string Antivirus_Scheduler_Create {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_Create", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to {0} at {1}.
		/// </summary>
		public static string Antivirus_Scheduler_Create_Description {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_Create_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Create schedule.
		/// </summary>
		public static string Antivirus_Scheduler_HeaderText {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_HeaderText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Scan days.
		/// </summary>
		public static string Antivirus_Scheduler_ScanDays {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_ScanDays", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Time.
		/// </summary>
		public static string Antivirus_Scheduler_ScanTime {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_ScanTime", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Scan type.
		/// </summary>
		public static string Antivirus_Scheduler_ScanType {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_ScanType", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Scheduled scan.
		/// </summary>
		public static string Antivirus_Scheduler_ScheduledScan {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_ScheduledScan", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Time.
		/// </summary>
		public static string Antivirus_Scheduler_TimeHeader {
			get {
				return ResourceManager.GetString("Antivirus_Scheduler_TimeHeader", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Edit.
		/// </summary>
		public static string Antivirus_ScheduleSettings_ScheduleEditButtonText {
			get {
				return ResourceManager.GetString("Antivirus_ScheduleSettings_ScheduleEditButtonText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repairing antivirus.
		/// </summary>
		public static string Antivirus_ServiceRestart_DialogScreen_Text {
			get {
				return ResourceManager.GetString("Antivirus_ServiceRestart_DialogScreen_Text", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Your antivirus will stop scanning and protecting until it’s updated on your next app launch..
		/// </summary>
		public static string Antivirus_ServiceStoppedWorking_Description {
			get {
				return ResourceManager.GetString("Antivirus_ServiceStoppedWorking_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Antivirus has stopped working.
		/// </summary>
		public static string Antivirus_ServiceStoppedWorking_Message {
			get {
				return ResourceManager.GetString("Antivirus_ServiceStoppedWorking_Message", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Restart.
		/// </summary>
		public static string Antivirus_ServiceStoppedWorking_PrimaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_ServiceStoppedWorking_PrimaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to CloudProtect.
		/// </summary>
		public static string Antivirus_Settings_CloudProtect {
			get {
				return ResourceManager.GetString("Antivirus_Settings_CloudProtect", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Sends info about suspected malware for deep analysis.
		/// </summary>
		public static string Antivirus_Settings_CloudProtect_Description {
			get {
				return ResourceManager.GetString("Antivirus_Settings_CloudProtect_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Coming Soon.
		/// </summary>
		public static string Antivirus_Settings_ComingSoon {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ComingSoon", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Continuously scans and protects files you open or transfer.
		/// </summary>
		public static string Antivirus_Settings_ContinuouslyScansAndProtects {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ContinuouslyScansAndProtects", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Exclude from scanning.
		/// </summary>
		public static string Antivirus_Settings_ExcludeFromScanning {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExcludeFromScanning", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Exclusions.
		/// </summary>
		public static string Antivirus_Settings_Exclusions {
			get {
				return ResourceManager.GetString("Antivirus_Settings_Exclusions", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Exclusions.
		/// </summary>
		public static string Antivirus_Settings_Exclusions_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_Exclusions_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Scan connected USB sticks and similar external devices..
		/// </summary>
		public static string Antivirus_Settings_ExternalDeviceDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalDeviceDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to External devices.
		/// </summary>
		public static string Antivirus_Settings_ExternalDeviceTitle {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalDeviceTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Notify if a malicious item is detected on external storage.
		/// </summary>
		public static string Antivirus_Settings_ExternalStorageScans_NotificationDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalStorageScans_NotificationDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Notification.
		/// </summary>
		public static string Antivirus_Settings_ExternalStorageScans_NotificationTitle {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalStorageScans_NotificationTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Automatically scan external storage when connected..
		/// </summary>
		public static string Antivirus_Settings_ExternalStorageScans_ScanDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalStorageScans_ScanDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Auto-scan.
		/// </summary>
		public static string Antivirus_Settings_ExternalStorageScans_ScanTitle {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalStorageScans_ScanTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to External storage scans.
		/// </summary>
		public static string Antivirus_Settings_ExternalStorageScans_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ExternalStorageScans_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Can’t install Webcam Protection.
		/// </summary>
		public static string Antivirus_Settings_FeatureCouldNotInstallWebcamProtection {
			get {
				return ResourceManager.GetString("Antivirus_Settings_FeatureCouldNotInstallWebcamProtection", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Install.
		/// </summary>
		public static string Antivirus_Settings_Install {
			get {
				return ResourceManager.GetString("Antivirus_Settings_Install", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to to install Webcam Protection.
		/// </summary>
		public static string Antivirus_Settings_InstallWebcamProtection {
			get {
				return ResourceManager.GetString("Antivirus_Settings_InstallWebcamProtection", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to items.
		/// </summary>
		public static string Antivirus_Settings_Items {
			get {
				return ResourceManager.GetString("Antivirus_Settings_Items", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Alert when browsing to malicious destinations..
		/// </summary>
		public static string Antivirus_Settings_NetProtectionDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_NetProtectionDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Net Protection.
		/// </summary>
		public static string Antivirus_Settings_NetProtectionTitle {
			get {
				return ResourceManager.GetString("Antivirus_Settings_NetProtectionTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to item.
		/// </summary>
		public static string Antivirus_Settings_OneItem {
			get {
				return ResourceManager.GetString("Antivirus_Settings_OneItem", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Detected threats are saved in quarantine so they can’t harm your device..
		/// </summary>
		public static string Antivirus_Settings_Quarantine_InfoDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_Quarantine_InfoDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Quarantine.
		/// </summary>
		public static string Antivirus_Settings_Quarantine_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_Quarantine_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Delete after 24 hours..
		/// </summary>
		public static string Antivirus_Settings_QuarantineAutoDeleteToggleDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_QuarantineAutoDeleteToggleDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Auto-delete.
		/// </summary>
		public static string Antivirus_Settings_QuarantineAutoDeleteToggleTitle {
			get {
				return ResourceManager.GetString("Antivirus_Settings_QuarantineAutoDeleteToggleTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Real-time protection.
		/// </summary>
		public static string Antivirus_Settings_RealTimeProtection {
			get {
				return ResourceManager.GetString("Antivirus_Settings_RealTimeProtection", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Offers real-time protection of essential paths for malicious files..
		/// </summary>
		public static string Antivirus_Settings_RealtimeProtection_InfoDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_RealtimeProtection_InfoDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Real-time protection.
		/// </summary>
		public static string Antivirus_Settings_RealtimeProtection_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_RealtimeProtection_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Restart device.
		/// </summary>
		public static string Antivirus_Settings_RestartDevice {
			get {
				return ResourceManager.GetString("Antivirus_Settings_RestartDevice", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to If you restart your PC, Webcam Protection will continue working as usual.
		/// </summary>
		public static string Antivirus_Settings_RestartPcWebcamProtection {
			get {
				return ResourceManager.GetString("Antivirus_Settings_RestartPcWebcamProtection", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Scheduled scan.
		/// </summary>
		public static string Antivirus_Settings_ScheduledScan {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ScheduledScan", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Set up when to automatically scan all files on this device for malware..
		/// </summary>
		public static string Antivirus_Settings_ScheduledScans_InfoDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ScheduledScans_InfoDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Full background scan.
		/// </summary>
		public static string Antivirus_Settings_ScheduledScans_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_ScheduledScans_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Manage.
		/// </summary>
		public static string Antivirus_Settings_TrustedAppsButton {
			get {
				return ResourceManager.GetString("Antivirus_Settings_TrustedAppsButton", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updated {0}h ago..
		/// </summary>
		public static string Antivirus_Settings_UpdatedHAgo {
			get {
				return ResourceManager.GetString("Antivirus_Settings_UpdatedHAgo", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updated {0} mins ago..
		/// </summary>
		public static string Antivirus_Settings_UpdatedMinsAgo {
			get {
				return ResourceManager.GetString("Antivirus_Settings_UpdatedMinsAgo", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updated 1 min ago.
		/// </summary>
		public static string Antivirus_Settings_UpdatedOneMinAgo {
			get {
				return ResourceManager.GetString("Antivirus_Settings_UpdatedOneMinAgo", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Virus database.
		/// </summary>
		public static string Antivirus_Settings_VirusDatabase {
			get {
				return ResourceManager.GetString("Antivirus_Settings_VirusDatabase", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Efficiently detects threats by checking suspect files.
		/// </summary>
		public static string Antivirus_Settings_VirusDatabase_CloudProtectDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_VirusDatabase_CloudProtectDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to CloudProtect.
		/// </summary>
		public static string Antivirus_Settings_VirusDatabase_CloudProtectTitle {
			get {
				return ResourceManager.GetString("Antivirus_Settings_VirusDatabase_CloudProtectTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updates automatically to protect against new threats..
		/// </summary>
		public static string Antivirus_Settings_VirusDatabase_Description {
			get {
				return ResourceManager.GetString("Antivirus_Settings_VirusDatabase_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Virus database.
		/// </summary>
		public static string Antivirus_Settings_VirusDatabase_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_VirusDatabase_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Webcam Protection.
		/// </summary>
		public static string Antivirus_Settings_WebcamProtection {
			get {
				return ResourceManager.GetString("Antivirus_Settings_WebcamProtection", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Webcam Protection aborts unauthorized webcam access attempts..
		/// </summary>
		public static string Antivirus_Settings_WebcamProtection_InfoDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_WebcamProtection_InfoDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Webcam Protection.
		/// </summary>
		public static string Antivirus_Settings_WebcamProtection_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_WebcamProtection_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Automatically blocks apps trying to access your camera without permission..
		/// </summary>
		public static string Antivirus_Settings_WebcamProtectionDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_WebcamProtectionDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Blocks access to malicious URLs..
		/// </summary>
		public static string Antivirus_Settings_WebProtection_InfoDescription {
			get {
				return ResourceManager.GetString("Antivirus_Settings_WebProtection_InfoDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Web protection.
		/// </summary>
		public static string Antivirus_Settings_WebProtection_Title {
			get {
				return ResourceManager.GetString("Antivirus_Settings_WebProtection_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repair.
		/// </summary>
		public static string Antivirus_Setup_RepairAntivirusConfirmationDialog_ButtonText {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairAntivirusConfirmationDialog_ButtonText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Antivirus repair will begin soon, and your computer will be protected until the repair is complete. We might need to shut down your internet for a minute during the process..
		/// </summary>
		public static string Antivirus_Setup_RepairAntivirusConfirmationDialog_Description1 {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairAntivirusConfirmationDialog_Description1", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Note that protection will turn off during antivirus installation or repair..
		/// </summary>
		public static string Antivirus_Setup_RepairAntivirusConfirmationDialog_Description2 {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairAntivirusConfirmationDialog_Description2", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to We need your confirmation.
		/// </summary>
		public static string Antivirus_Setup_RepairAntivirusConfirmationDialog_Title {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairAntivirusConfirmationDialog_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repair
		///Antivirus.
		/// </summary>
		public static string Antivirus_Setup_RepairNeeded_Title {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairNeeded_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repair.
		/// </summary>
		public static string Antivirus_Setup_RepairRequiredNotification_ButtonText {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairRequiredNotification_ButtonText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repair needed.
		/// </summary>
		public static string Antivirus_Setup_RepairRequiredNotification_Title {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairRequiredNotification_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repair.
		/// </summary>
		public static string Antivirus_Setup_RepairRequiredScreen_ButtonText {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairRequiredScreen_ButtonText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to After repair, protection will be re-enabled. You might need to reboot your device.
		/// </summary>
		public static string Antivirus_Setup_RepairRequiredScreen_Description1 {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairRequiredScreen_Description1", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to It may take up to 10 minutes..
		/// </summary>
		public static string Antivirus_Setup_RepairRequiredScreen_Description2 {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairRequiredScreen_Description2", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Repair Antivirus.
		/// </summary>
		public static string Antivirus_Setup_RepairRequiredScreen_Title {
			get {
				return ResourceManager.GetString("Antivirus_Setup_RepairRequiredScreen_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Installing.
		/// </summary>
		public static string Antivirus_Setup_Title_Installing {
			get {
				return ResourceManager.GetString("Antivirus_Setup_Title_Installing", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updating.
		/// </summary>
		public static string Antivirus_Setup_Title_Updating {
			get {
				return ResourceManager.GetString("Antivirus_Setup_Title_Updating", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to  go to updates.
		/// </summary>
		public static string Antivirus_Setup_WindowsUpdateRequired_Button_Text {
			get {
				return ResourceManager.GetString("Antivirus_Setup_WindowsUpdateRequired_Button_Text", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Your system requires an attention to continue. Confirm that Windows Update service is running and make sure to install all the services. If the issue persists, check the updates: .
		/// </summary>
		public static string Antivirus_Setup_WindowsUpdateRequired_Description {
			get {
				return ResourceManager.GetString("Antivirus_Setup_WindowsUpdateRequired_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updates Required.
		/// </summary>
		public static string Antivirus_Setup_WindowsUpdateRequired_Title {
			get {
				return ResourceManager.GetString("Antivirus_Setup_WindowsUpdateRequired_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to {0} malicious sites blocked this month.
		/// </summary>
		public static string Antivirus_Statistics_MaliciousUrlsBlockedThisMonth {
			get {
				return ResourceManager.GetString("Antivirus_Statistics_MaliciousUrlsBlockedThisMonth", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to {0} scans today.
		/// </summary>
		public static string Antivirus_Statistics_RealtimeScansToday {
			get {
				return ResourceManager.GetString("Antivirus_Statistics_RealtimeScansToday", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to  Virus database updated {0}.
		/// </summary>
		public static string Antivirus_Statistics_VirusDatabaseUpdated {
			get {
				return ResourceManager.GetString("Antivirus_Statistics_VirusDatabaseUpdated", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Threats found in
		///quarantine.
		/// </summary>
		public static string Antivirus_Threats_Header_Text {
			get {
				return ResourceManager.GetString("Antivirus_Threats_Header_Text", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Ignore.
		/// </summary>
		public static string Antivirus_Threats_Ignore {
			get {
				return ResourceManager.GetString("Antivirus_Threats_Ignore", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Resolve threats.
		/// </summary>
		public static string Antivirus_Threats_ResolveThreats {
			get {
				return ResourceManager.GetString("Antivirus_Threats_ResolveThreats", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Select threats.
		/// </summary>
		public static string Antivirus_Threats_SelectThreats {
			get {
				return ResourceManager.GetString("Antivirus_Threats_SelectThreats", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to /1 threat resolution attempts failed..
		/// </summary>
		public static string Antivirus_ThreatsResolved_NotCompleted_Description {
			get {
				return ResourceManager.GetString("Antivirus_ThreatsResolved_NotCompleted_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to There is new virus database available for your Antivirus and it will be uploaded on your next launch.
		/// </summary>
		public static string Antivirus_ToastNotificationAvUpdate_Message {
			get {
				return ResourceManager.GetString("Antivirus_ToastNotificationAvUpdate_Message", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Manage apps.
		/// </summary>
		public static string Antivirus_TrustedApps_EmptyListCheckout {
			get {
				return ResourceManager.GetString("Antivirus_TrustedApps_EmptyListCheckout", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Prevent apps from being automatically blocked due to false alarm..
		/// </summary>
		public static string Antivirus_TrustedApps_EmptyListDescription {
			get {
				return ResourceManager.GetString("Antivirus_TrustedApps_EmptyListDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Trusted apps.
		/// </summary>
		public static string Antivirus_TrustedApps_EmptyListHeader {
			get {
				return ResourceManager.GetString("Antivirus_TrustedApps_EmptyListHeader", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Trusted apps.
		/// </summary>
		public static string Antivirus_TrustedApps_ManageAppsButton {
			get {
				return ResourceManager.GetString("Antivirus_TrustedApps_ManageAppsButton", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Remove.
		/// </summary>
		public static string Antivirus_TrustedApps_RemoveText {
			get {
				return ResourceManager.GetString("Antivirus_TrustedApps_RemoveText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Trusted apps.
		/// </summary>
		public static string Antivirus_TrustedApps_TrustedAppsHeader {
			get {
				return ResourceManager.GetString("Antivirus_TrustedApps_TrustedAppsHeader", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to List overview of your trusted apps.
		/// </summary>
		public static string Antivirus_TrustedAppsManage_Description {
			get {
				return ResourceManager.GetString("Antivirus_TrustedAppsManage_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Manage trusted apps.
		/// </summary>
		public static string Antivirus_TrustedAppsManage_Header {
			get {
				return ResourceManager.GetString("Antivirus_TrustedAppsManage_Header", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to You don’t have any trusted apps yet..
		/// </summary>
		public static string Antivirus_TrustedAppsManage_NoResultsDescription {
			get {
				return ResourceManager.GetString("Antivirus_TrustedAppsManage_NoResultsDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to No results.
		/// </summary>
		public static string Antivirus_TrustedAppsManage_NoResultsHeader {
			get {
				return ResourceManager.GetString("Antivirus_TrustedAppsManage_NoResultsHeader", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Open File explorer.
		/// </summary>
		public static string Antivirus_TrustedAppsManage_OpenFileExplorer {
			get {
				return ResourceManager.GetString("Antivirus_TrustedAppsManage_OpenFileExplorer", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Available on.
		/// </summary>
		public static string Antivirus_Unsupported_AvailableOnText {
			get {
				return ResourceManager.GetString("Antivirus_Unsupported_AvailableOnText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Available versions.
		/// </summary>
		public static string Antivirus_Unsupported_AvailableVersionsText {
			get {
				return ResourceManager.GetString("Antivirus_Unsupported_AvailableVersionsText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Please note that your computer and operating system should meet the Antivirus’ minimum requirements..
		/// </summary>
		public static string Antivirus_Unsupported_Description {
			get {
				return ResourceManager.GetString("Antivirus_Unsupported_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Antivirus is only available on devices running Windows 10 or newer, and the x86 (32-bit) or x64 (64-bit) processor architecture..
		/// </summary>
		public static string Antivirus_Unsupported_Title {
			get {
				return ResourceManager.GetString("Antivirus_Unsupported_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Please upgrade to a compatible Windows version..
		/// </summary>
		public static string Antivirus_Unsupported_UpgradeDescription {
			get {
				return ResourceManager.GetString("Antivirus_Unsupported_UpgradeDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Please note that Antivirus is not supported on ARM and mobile devices..
		/// </summary>
		public static string Antivirus_UnsupportedArm_Description {
			get {
				return ResourceManager.GetString("Antivirus_UnsupportedArm_Description", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Antivirus is not supported on this device.
		/// </summary>
		public static string Antivirus_UnsupportedArm_Title {
			get {
				return ResourceManager.GetString("Antivirus_UnsupportedArm_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Update.
		/// </summary>
		public static string Antivirus_Update_ButtonText {
			get {
				return ResourceManager.GetString("Antivirus_Update_ButtonText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Updated now.
		/// </summary>
		public static string Antivirus_Updated_Now {
			get {
				return ResourceManager.GetString("Antivirus_Updated_Now", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to {0} was stopped from accessing the webcam and is at risk.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedNotification_Details {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedNotification_Details", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Blocked {0} from accessing your webcam.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedNotification_Header {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedNotification_Header", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to More info.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedNotification_PrimaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedNotification_PrimaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Close.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedNotification_SecondaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedNotification_SecondaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to App.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedNotification_ServiceAppName {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedNotification_ServiceAppName", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to An unknown app was stopped from accessing the webcam and is at risk.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedUnknownAppNotification_Details {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedUnknownAppNotification_Details", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Blocked an unknown app from
		///accessing your webcam.
		/// </summary>
		public static string Antivirus_WebcamAccessBlockedUnknownAppNotification_Header {
			get {
				return ResourceManager.GetString("Antivirus_WebcamAccessBlockedUnknownAppNotification_Header", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Apps with access.
		/// </summary>
		public static string Antivirus_WebcamProtection_AppsWithAccessTitle {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtection_AppsWithAccessTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Please restart your device to continue using Webcam Protection.
		/// </summary>
		public static string Antivirus_WebcamProtection_EnableFailedDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtection_EnableFailedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Can’t establish connection.
		/// </summary>
		public static string Antivirus_WebcamProtection_EnableFailedMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtection_EnableFailedMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Blocks apps trying to access your camera without permission.
		/// </summary>
		public static string Antivirus_WebcamProtection_FeatureExplanation {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtection_FeatureExplanation", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Give feedback.
		/// </summary>
		public static string Antivirus_WebcamProtectionFeedback_Text {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionFeedback_Text", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Another app from your device is preventing Calvelix from being installed. Try to uninstall it and retry.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_OtherAvDetectedDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_OtherAvDetectedDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Can’t install Webcam Protection.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_OtherAvDetectedMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_OtherAvDetectedMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Please restart your PC to start using Webcam Protection.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_RestartPcDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_RestartPcDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Restart PC.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_RestartPcMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_RestartPcMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Restart.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_RestartPrimaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_RestartPrimaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Webcam protection isn’t installed properly. Please retry installation..
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SomethingWentWrongDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SomethingWentWrongDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Something went wrong.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SomethingWentWrongMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SomethingWentWrongMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Webcam Protection has been installed..
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SuccessDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SuccessDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Installation complete.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SuccessMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SuccessMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Webcam Protection has been installed. If you add a webcam to your PC (e.g. connect a USB webcam), please restart the device..
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SuccessNoWebcamsDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SuccessNoWebcamsDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to No webcams were detected while installing Webcam Protection.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SuccessNoWebcamsMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SuccessNoWebcamsMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Restart PC .
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_SuccessPrimaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_SuccessPrimaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Your device architecture is not compatible with Webcam Protection.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_UnsupportedArchitectureDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_UnsupportedArchitectureDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to  Unsupported architecture.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_UnsupportedArchitectureMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_UnsupportedArchitectureMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Upgrade.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_UnsupportedOsVersionActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_UnsupportedOsVersionActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Upgrade to a compatible version of Windows to get a full  protection.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_UnsupportedOsVersionDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_UnsupportedOsVersionDescription", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Your device is not compatible with Webcam Protection.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_UnsupportedOsVersionMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_UnsupportedOsVersionMessage", resourceCulture);
			}
		}
		
		public static string Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedDescription {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedDescription", resourceCulture);
			}
		}
		
		public static string Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedMessage {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Visit FAQ.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedPrimaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedPrimaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Try again.
		/// </summary>
		public static string Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedSecondaryActionText {
			get {
				return ResourceManager.GetString("Antivirus_WebcamProtectionInstllation_WebcamIsBeingUsedSecondaryActionText", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to All subdomains of {0} are excluded.
		/// </summary>
		public static string Antivirus_WebExclusions_AllSubdomainsExcluded {
			get {
				return ResourceManager.GetString("Antivirus_WebExclusions_AllSubdomainsExcluded", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to {0} is excluded.
		/// </summary>
		public static string Antivirus_WebExclusions_DomainExcluded {
			get {
				return ResourceManager.GetString("Antivirus_WebExclusions_DomainExcluded", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to {0} is excluded.
		/// </summary>
		public static string Antivirus_WebExclusions_IpAddressExcluded {
			get {
				return ResourceManager.GetString("Antivirus_WebExclusions_IpAddressExcluded", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Go to Windows&apos; Update settings on your device to fix the issue.
		/// </summary>
		public static string Antivirus_WindowsUpdateRequired_Description_Secondary {
			get {
				return ResourceManager.GetString("Antivirus_WindowsUpdateRequired_Description_Secondary", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to  Run quick scan.
		/// </summary>
		public static string AntivirusFirstScanScreen_RunQuickScan {
			get {
				return ResourceManager.GetString("AntivirusFirstScanScreen_RunQuickScan", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to  Set up daily quick scans.
		/// </summary>
		public static string AntivirusFirstScanScreen_SetUpDailyQuickScan {
			get {
				return ResourceManager.GetString("AntivirusFirstScanScreen_SetUpDailyQuickScan", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Changed your mind?.
		/// </summary>
		public static string AntivirusReminder_ChangedYourMind {
			get {
				return ResourceManager.GetString("AntivirusReminder_ChangedYourMind", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Change reminder date.
		/// </summary>
		public static string AntivirusReminder_ChangeReminderData {
			get {
				return ResourceManager.GetString("AntivirusReminder_ChangeReminderData", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Couldn&apos;t set reminder.
		/// </summary>
		public static string AntivirusReminder_CouldntSet {
			get {
				return ResourceManager.GetString("AntivirusReminder_CouldntSet", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to It&apos;s not the best time to get Antivirus. To give you the best deal, we can remind you when your current plan ends..
		/// </summary>
		public static string AntivirusReminder_NotBestTimeToGetAntivirus {
			get {
				return ResourceManager.GetString("AntivirusReminder_NotBestTimeToGetAntivirus", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Pick different date.
		/// </summary>
		public static string AntivirusReminder_PickDifferentDateToReceiveReminder {
			get {
				return ResourceManager.GetString("AntivirusReminder_PickDifferentDateToReceiveReminder", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Reminder set on {0}..
		/// </summary>
		public static string AntivirusReminder_ReminderSetOn {
			get {
				return ResourceManager.GetString("AntivirusReminder_ReminderSetOn", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Remind me when my plan ends.
		/// </summary>
		public static string AntivirusReminder_SetReminder {
			get {
				return ResourceManager.GetString("AntivirusReminder_SetReminder", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to You won&apos;t be automatically charged..
		/// </summary>
		public static string AntivirusReminder_SetReminderForCurrentSubscriptionEnd {
			get {
				return ResourceManager.GetString("AntivirusReminder_SetReminderForCurrentSubscriptionEnd", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Something went wrong, please contact our Support.
		/// </summary>
		public static string AntivirusReminder_SomethingWentWrong {
			get {
				return ResourceManager.GetString("AntivirusReminder_SomethingWentWrong", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to We’ll remind you when to get Antivirus.
		/// </summary>
		public static string AntivirusReminder_Title {
			get {
				return ResourceManager.GetString("AntivirusReminder_Title", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Real-time .
		/// </summary>
		public static string AntivirusSettings_AutomaticProtections_RealtimeProtectionTitle {
			get {
				return ResourceManager.GetString("AntivirusSettings_AutomaticProtections_RealtimeProtectionTitle", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Scheduled .
		/// </summary>
		public static string AntivirusSettings_AutomaticProtections_ScheduledScansTitle {
			get {
				return ResourceManager.GetString("AntivirusSettings_AutomaticProtections_ScheduledScansTitle", resourceCulture);
			}
		}
	}
}
