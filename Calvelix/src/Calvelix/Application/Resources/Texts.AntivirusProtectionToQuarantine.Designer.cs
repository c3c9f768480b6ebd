namespace Calvelix.Application.Resources
{
    public partial class Texts
    {
        /// <summary>
        ///    Looks up a localized string similar to Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanCompletedThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanCompletedThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Failed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanFailed_NoDrive_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanFailed_NoDrive_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Failed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanFailed_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanFailed_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Stopped. No Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanStoppedNoThreatsFound_NoDrive_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanStoppedNoThreatsFound_NoDrive_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Stopped. No Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanStoppedNoThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanStoppedNoThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Stopped. Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanStoppedThreatsFound_NoDrive_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanStoppedThreatsFound_NoDrive_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Stopped. Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalScanStoppedThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalScanStoppedThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan Completed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalStorageScanCompleted_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalStorageScanCompleted_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan stopped.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ExternalStorageScanStopped_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ExternalStorageScanStopped_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan Completed..
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanCompleted_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanCompleted_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan Completed. No Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanCompletedNoThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanCompletedNoThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan Completed. Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanCompletedThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanCompletedThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan Failed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanFailed_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanFailed_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan stopped.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanStopped_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanStopped_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan Stopped. No Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanStoppedNoThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanStoppedNoThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan Stopped. Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScanStoppedThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScanStoppedThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scheduled Scan: Off.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScheduledScanTurnedOff_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScheduledScanTurnedOff_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scheduled Scan: On.
        /// </summary>
        public static string Antivirus_ProtectionHistory_FullScheduledScanTurnedOn_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_FullScheduledScanTurnedOn_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to You are now protected against malicious and phishing websites. Stay safe online..
        /// </summary>
        public static string Antivirus_ProtectionHistory_Installed_Details_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Installed_Details_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Protection Installed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Installed_Details_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Installed_Details_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Protection Installed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Installed_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Installed_Details_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Download Link Blocked.
        /// </summary>
        public static string Antivirus_ProtectionHistory_MaliciousDownloadLinkBlocked_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_MaliciousDownloadLinkBlocked_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Malicious Website Blocked.
        /// </summary>
        public static string Antivirus_ProtectionHistory_MaliciousWebsiteBlocked_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_MaliciousWebsiteBlocked_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Malware Website Blocked.
        /// </summary>
        public static string Antivirus_ProtectionHistory_MalwareWebsiteBlocked_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_MalwareWebsiteBlocked_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Phishing Website Blocked.
        /// </summary>
        public static string Antivirus_ProtectionHistory_PhishingWebsiteBlocked_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_PhishingWebsiteBlocked_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Completed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanCompleted_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanCompleted_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Completed. No Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanCompletedNoThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanCompletedNoThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Completed. Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanCompletedThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanCompletedThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Failed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanFailed_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanFailed_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Stopped.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanStopped_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanStopped_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Stopped. No Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanStoppedNoThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanStoppedNoThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan Stopped. Threats Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScanStoppedThreatsFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScanStoppedThreatsFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scheduled Scan: Off.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScheduledScanTurnedOff_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScheduledScanTurnedOff_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scheduled Scan: On.
        /// </summary>
        public static string Antivirus_ProtectionHistory_QuickScheduledScanTurnedOn_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_QuickScheduledScanTurnedOn_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Real-time Protection Scan.
        /// </summary>
        public static string Antivirus_ProtectionHistory_RealtimeProtectionScan_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_RealtimeProtectionScan_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Real-time Protection Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_RealtimeProtectionThreatFound_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_RealtimeProtectionThreatFound_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Real-Time Protection: Off.
        /// </summary>
        public static string Antivirus_ProtectionHistory_RealtimeProtectionTurnedOff_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_RealtimeProtectionTurnedOff_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Real-Time Protection: On.
        /// </summary>
        public static string Antivirus_ProtectionHistory_RealtimeProtectionTurnedOn_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_RealtimeProtectionTurnedOn_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to No threats found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanCompletedNoThreatsFound_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanCompletedNoThreatsFound_Details_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Some threats were not removed. We recommend deleting them permanently. &lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt;Read our &lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;&lt;u&gt;&lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt;guide&lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;&lt;/u&gt;&lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt; for more info.&lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanCompletedThreatsFound_Details_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanCompletedThreatsFound_Details_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanCompletedThreatsFound_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanCompletedThreatsFound_Details_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Failed to Scan: Drop.exe.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanFailed_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanFailed_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Review Quarantine.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanResult_Details_ReviewQuarantine
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanResult_Details_ReviewQuarantine", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scan became incomplete. We recommend starting a new scan to make sure that your device is protected..
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanStoppedNoThreats_Details_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanStoppedNoThreats_Details_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to No threats found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanStoppedNoThreatsFound_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanStoppedNoThreatsFound_Details_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Some threats were not removed. We recommend deleting them permanently. &lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt;Read our &lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;&lt;u&gt;&lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt;guide&lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;&lt;/u&gt;&lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt; for more info.&lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanStoppedThreatsFound_Details_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanStoppedThreatsFound_Details_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ScanStoppedThreatsFound_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ScanStoppedThreatsFound_Details_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Spam Website Blocked.
        /// </summary>
        public static string Antivirus_ProtectionHistory_SpamWebsiteBlocked_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_SpamWebsiteBlocked_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to This item is quarantined, and there is no need for further action..
        /// </summary>
        public static string Antivirus_ProtectionHistory_ThreatFound_Details_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ThreatFound_Details_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ThreatFound_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ThreatFound_Details_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Threat Found.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ThreatFound_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ThreatFound_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Protection History.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Update failed.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to No internet connection.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_NoInternetConnection_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_NoInternetConnection_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Google Antivirus.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_NoInternetConnection_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_NoInternetConnection_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Not enough space.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_NotEnoughSpace_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_NotEnoughSpace_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Google Antivirus.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_NotEnoughSpace_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_NotEnoughSpace_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Stop and try again.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_TechnicalIssues_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_TechnicalIssues_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Google Antivirus.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateCompleted_Details_TechnicalIssues_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateCompleted_Details_TechnicalIssues_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Your antivirus protection is now updated. &lt;CONSUMER_CONTENT_PLACEHOLDER_START&gt;&lt;LearnMoreLinkStart&gt;Learn more&lt;LearnMoreLinkEnd&gt;&lt;CONSUMER_CONTENT_PLACEHOLDER_END&gt;.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Updated_Details_Description
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Updated_Details_Description", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Updated.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Updated_Details_Header
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Updated_Details_Header", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Updated.
        /// </summary>
        public static string Antivirus_ProtectionHistory_Updated_Details_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_Updated_Details_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Update Failed: Not Enough Disk Space.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateFailedNoDiskSpace_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateFailedNoDiskSpace_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Update Failed: No Internet Connection.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateFailedNoInternetConnection_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateFailedNoInternetConnection_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Update Failed: Technical Issue.
        /// </summary>
        public static string Antivirus_ProtectionHistory_UpdateFailedTechnicalIssue_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_UpdateFailedTechnicalIssue_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to ViewMore.
        /// </summary>
        public static string Antivirus_ProtectionHistory_ViewMore_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_ViewMore_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Webcam Access Blocked.
        /// </summary>
        public static string Antivirus_ProtectionHistory_WebcamAccessBlocked_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_WebcamAccessBlocked_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Webcam Access Blocked: Unknown Application.
        /// </summary>
        public static string Antivirus_ProtectionHistory_WebcamAccessBlockedAppUnknown_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_WebcamAccessBlockedAppUnknown_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Webcam Protection: Off.
        /// </summary>
        public static string Antivirus_ProtectionHistory_WebcamProtectionTurnedOff_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_WebcamProtectionTurnedOff_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Webcam Protection: On.
        /// </summary>
        public static string Antivirus_ProtectionHistory_WebcamProtectionTurnedOn_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_WebcamProtectionTurnedOn_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Web Protection: Off.
        /// </summary>
        public static string Antivirus_ProtectionHistory_WebProtectionTurnedOff_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_WebProtectionTurnedOff_Title", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Web Protection: On.
        /// </summary>
        public static string Antivirus_ProtectionHistory_WebProtectionTurnedOn_Title
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionHistory_WebProtectionTurnedOn_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Sorry, we have encountered a problem turning on protection. Please try again.
        /// </summary>
        public static string Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationDescription", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Check for Updates.
        /// </summary>
        public static string Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationPrimaryAction
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationPrimaryAction", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Try again.
        /// </summary>
        public static string Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationTertiaryAction
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationTertiaryAction", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Failed To Turn On Protection.
        /// </summary>
        public static string Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationTitle
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_FailedToTurnOnProtectionsNotificationTitle", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Off.
        /// </summary>
        public static string Antivirus_ProtectionStatus_ProtectionStateOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_ProtectionStateOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to On.
        /// </summary>
        public static string Antivirus_ProtectionStatus_ProtectionStateOn
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_ProtectionStateOn", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Real-time Protection.
        /// </summary>
        public static string Antivirus_ProtectionStatus_RealtimeProtection
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_RealtimeProtection", resourceCulture);
            }
        }

        public static string Antivirus_ProtectionStatus_SafetyStateDescriptionProtectionsOn
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateDescriptionProtectionsOn", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Calvelix Antivirus protects your privacy online and keeps you safe from malware and hackers..
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateDescriptionTurningOnProtections
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateDescriptionTurningOnProtections", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to All protections are on.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateProtectionsOn
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateProtectionsOn", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus protection status safety state title all protections off.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleAllProtectionsOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleAllProtectionsOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus protection: Medium.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleRealtimeOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleRealtimeOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus Protection: Medium.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleScheduledScansOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleScheduledScansOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus Protection: Medium.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleSomeProtectionsOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleSomeProtectionsOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Turning on Real-time Protection.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleTurningOnRealtimeProtection
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleTurningOnRealtimeProtection", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Turning On Scheduled Scans.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleTurningOnScheduledScans
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleTurningOnScheduledScans", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Turning on Web Protection.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleTurningOnWebProtection
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleTurningOnWebProtection", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus protection: Low.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleWebProtectionAndScheduledScansOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleWebProtectionAndScheduledScansOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus Protection: Medium.
        /// </summary>
        public static string Antivirus_ProtectionStatus_SafetyStateTitleWebProtectionOff
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_SafetyStateTitleWebProtectionOff", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scheduled Full Scan.
        /// </summary>
        public static string Antivirus_ProtectionStatus_ScheduledFullScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_ScheduledFullScan", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scheduled Quick Scan.
        /// </summary>
        public static string Antivirus_ProtectionStatus_ScheduledQuickScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_ScheduledQuickScan", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scheduled Scans.
        /// </summary>
        public static string Antivirus_ProtectionStatus_ScheduledScans
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_ScheduledScans", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Turn on protection.
        /// </summary>
        public static string Antivirus_ProtectionStatus_TurnOnProtection
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_TurnOnProtection", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Turn on protections.
        /// </summary>
        public static string Antivirus_ProtectionStatus_TurnOnProtections
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_TurnOnProtections", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Web Protection.
        /// </summary>
        public static string Antivirus_ProtectionStatus_WebProtection
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatus_WebProtection", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Calvelix Antivirus scanned files on your device by comparing them to our database of viruses and malware..
        /// </summary>
        public static string Antivirus_ProtectionStatusDetail_DescriptionDeviceScanned
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatusDetail_DescriptionDeviceScanned", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Antivirus Protection scanned files on your device by comparing them to our database of viruses and malware..
        /// </summary>
        public static string Antivirus_ProtectionStatusDetail_DescriptionRealtimeScannedFiles
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatusDetail_DescriptionRealtimeScannedFiles", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Calvelix Antivirus protected your device from serious security threats..
        /// </summary>
        public static string Antivirus_ProtectionStatusDetail_DescriptionRealtimeStatus
        {
            get
            {
                return ResourceManager.GetString("Antivirus_ProtectionStatusDetail_DescriptionRealtimeStatus", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quarantine.
        /// </summary>
        public static string Antivirus_Quarantine
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to All Selected.
        /// </summary>
        public static string Antivirus_Quarantine_AllSelected
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_AllSelected", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Delete Permanently.
        /// </summary>
        public static string Antivirus_Quarantine_DeleteButtonText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_DeleteButtonText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Deleting threats.
        /// </summary>
        public static string Antivirus_Quarantine_DeletingThreatsTitle
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_DeletingThreatsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Calvelix Antivirus quarantines viruses, malware and other unsafe items it detects.. 
        ///This keeps your device safe without deleting anything by accident..
        /// </summary>
        public static string Antivirus_Quarantine_FeatureInfo
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_FeatureInfo", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Unresolved threats will remain risky for your system..
        /// </summary>
        public static string Antivirus_Quarantine_LeaveUnresolvedThreatsDialogDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_LeaveUnresolvedThreatsDialogDescription", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to There are still threats in quarantine. 
        ///Are you sure you want to exit without resolving them?.
        /// </summary>
        public static string Antivirus_Quarantine_LeaveUnresolvedThreatsDialogMessage
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_LeaveUnresolvedThreatsDialogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Exit.
        /// </summary>
        public static string Antivirus_Quarantine_LeaveUnresolvedThreatsDialogPrimaryActionText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_LeaveUnresolvedThreatsDialogPrimaryActionText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Stay and resolve.
        /// </summary>
        public static string Antivirus_Quarantine_LeaveUnresolvedThreatsDialogSecondaryActionText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_LeaveUnresolvedThreatsDialogSecondaryActionText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to We could only delete some threats. 
        ///We recommend performing a quick scan to ensure your device is protected..
        /// </summary>
        public static string Antivirus_Quarantine_MultiThreatsDeletionFailedDialogDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_MultiThreatsDeletionFailedDialogDescription", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Some threats were not deleted.
        /// </summary>
        public static string Antivirus_Quarantine_MultiThreatsDeletionFailedDialogMessage
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_MultiThreatsDeletionFailedDialogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Not every file was restored. 
        ///We recommend performing a quick scan to ensure your device is protected..
        /// </summary>
        public static string Antivirus_Quarantine_MultiThreatsRestoreFailedDialogDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_MultiThreatsRestoreFailedDialogDescription", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Some threats were not restored.
        /// </summary>
        public static string Antivirus_Quarantine_MultiThreatsRestoreFailedDialogMessage
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_MultiThreatsRestoreFailedDialogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to We advise running a quick scan to ensure that your device is protected..
        /// </summary>
        public static string Antivirus_Quarantine_NoAvQuarantineClearedDialogDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_NoAvQuarantineClearedDialogDescription", resourceCulture);
            }
        }

        public static string Antivirus_Quarantine_NoAvQuarantineClearedDialogPrimaryActionText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_NoAvQuarantineClearedDialogPrimaryActionText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to We recommend running a new quick scan. 
        ///There might be other threats on your device..
        /// </summary>
        public static string Antivirus_Quarantine_NoAvThreatsRemainingDialogDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_NoAvThreatsRemainingDialogDescription", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to No threats remaining in quarantine.
        /// </summary>
        public static string Antivirus_Quarantine_NoAvThreatsRemainingDialogMessage
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_NoAvThreatsRemainingDialogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scan Now.
        /// </summary>
        public static string Antivirus_Quarantine_NoAvThreatsRemainingDialogPrimaryButtonText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_NoAvThreatsRemainingDialogPrimaryButtonText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to None Selected.
        /// </summary>
        public static string Antivirus_Quarantine_NoneSelected
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_NoneSelected", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to We advise running a quick scan to ensure that your device is protected..
        /// </summary>
        public static string Antivirus_Quarantine_QuarantineClearedDialogDescription
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_QuarantineClearedDialogDescription", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Threats got deleted.
        /// </summary>
        public static string Antivirus_Quarantine_QuarantineClearedDialogMessage
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_QuarantineClearedDialogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to OK.
        /// </summary>
        public static string Antivirus_Quarantine_QuarantineClearedDialogPrimaryActionText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_QuarantineClearedDialogPrimaryActionText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quarantine is empty.
        /// </summary>
        public static string Antivirus_Quarantine_QuarantineEmptyTitle
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_QuarantineEmptyTitle", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Your system is clean! Calvelix Antivirus isolates all 
        ///viruses, malware and other unwanted threats and stores them in quarantine..
        /// </summary>
        public static string Antivirus_Quarantine_QuarantineIsEmptyDescription1
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_QuarantineIsEmptyDescription1", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Items placed in quarantine don&apos;t pose a threat to you. Feel free to restore 
        ///suspicious files to their original locations. But in case you are not sure, better delete them all..
        /// </summary>
        public static string Antivirus_Quarantine_QuarantineIsEmptyDescription2
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_QuarantineIsEmptyDescription2", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Restore.
        /// </summary>
        public static string Antivirus_Quarantine_RestoreButtonText
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_RestoreButtonText", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Restoring threats.
        /// </summary>
        public static string Antivirus_Quarantine_RestoringThreatsTitle
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_RestoringThreatsTitle", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Custom Scan.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeCustomScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeCustomScan", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to External Storage Scan.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeExternalStorage
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeExternalStorage", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Full Scan.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeFullScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeFullScan", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Quick Scan.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeQuickScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeQuickScan", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Real-time Protection.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeRealtimeProtection
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeRealtimeProtection", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scheduled Full Scan.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeShceduledFullScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeShceduledFullScan", resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Scheduled Quick Scan.
        /// </summary>
        public static string Antivirus_Quarantine_ScanTypeShceduledQuickScan
        {
            get
            {
                return ResourceManager.GetString("Antivirus_Quarantine_ScanTypeShceduledQuickScan", resourceCulture);
            }
        }
    }
}
