// ReSharper disable InconsistentNaming

namespace TelleRen.ProtectionHistory.Analytics
{
    /// <summary>
    /// String constants for protection history analytics: one action, and labels grouped by
    /// feature. The groups are web protection, webcam protection, real-time protection, scans by
    /// kind, and engine setup and virus database updates. The nested class path is only the C#
    /// name; the snake_case string is the value that gets sent. Every label value in these groups
    /// is distinct, including the On and Off pairs, because each value carries its feature's
    /// prefix.
    /// </summary>
    public static class AnalyticEvents
    {
        public static class Actions
        {
            /// <summary>
            /// The only action declared here; the labels below tell the events apart.
            /// </summary>
            public const string ProtectionHistory = "ProtectionHistory";
        }

        public static class Labels
        {
            /// <summary>
            /// Web protection labels: an on/off pair, one label per blocked category (download
            /// link, malicious, malware, phishing and spam website), and one for multiple links.
            /// </summary>
            public static class WebProtection
            {
                public const string On = "web_protection_on";
                public const string Off = "web_protection_off";
                public const string MaliciousDownloadLinkBlocked = "malicious_download_link_blocked";
                public const string MaliciousWebsiteBlocked = "malicious_website_blocked";
                public const string MalwareWebsiteBlocked = "malware_website_blocked";
                public const string PhishingWebsiteBlocked = "phishing_website_blocked";
                public const string SpamWebsiteBlocked = "spam_website_blocked";
                public const string MultipleLinksBlocked = "multiple_links_blocked";
            }

            /// <summary>
            /// Webcam labels have an on/off pair and a single access-denied outcome.
            /// </summary>
            public static class WebcamProtection
            {
                public const string On = "webcam_protection_on";
                public const string Off = "webcam_protection_off";
                public const string AccessDenied = "webcam_access_denied";
            }

            /// <summary>
            /// Real-time protection has an on/off pair and one threats-found label, with no
            /// separate no-threats label.
            /// </summary>
            public static class RealTimeProtection
            {
                public const string On = "real_time_protection_on";
                public const string Off = "real_time_protection_off";
                public const string ThreatsFound = "real_time_protection_threats_found";
            }

            /// <summary>
            /// Every scan kind has the same five outcome labels: complete or stopped, each with or
            /// without threats, plus failed. Only Quick and Full also carry on/off labels.
            /// </summary>
            public static class Scans
            {
                public static class Custom
                {
                    public const string CompleteWithoutThreats = "custom_scan_complete_no_threats";
                    public const string CompleteWithThreats = "custom_scan_complete_threats_found";
                    public const string StoppedWithoutThreats = "custom_scan_stopped_no_threats";
                    public const string StoppedWithThreats = "custom_scan_stopped_threats_found";
                    public const string Failed = "custom_scan_failed_technical_issue";
                }

                public static class Quick
                {
                    /// <summary>
                    /// The on/off values carry a "scheduled_" prefix that the outcome labels in
                    /// this group lack, for example "scheduled_quick_scan_on" against
                    /// "quick_scan_failed_technical_issue".
                    /// </summary>
                    public const string On = "scheduled_quick_scan_on";
                    public const string Off = "scheduled_quick_scan_off";
                    public const string CompleteWithoutThreats = "quick_scan_complete_no_threats";
                    public const string CompleteWithThreats = "quick_scan_complete_threats_found";
                    public const string StoppedWithoutThreats = "quick_scan_stopped_no_threats";
                    public const string StoppedWithThreats = "quick_scan_stopped_threats_found";
                    public const string Failed = "quick_scan_failed_technical_issue";
                }

                public static class Full
                {
                    public const string On = "scheduled_full_scan_on";
                    public const string Off = "scheduled_full_scan_off";
                    public const string CompleteWithoutThreats = "full_scan_complete_no_threats";
                    public const string CompleteWithThreats = "full_scan_complete_threats_found";
                    public const string StoppedWithoutThreats = "full_scan_stopped_no_threats";
                    public const string StoppedWithThreats = "full_scan_stopped_threats_found";
                    public const string Failed = "full_scan_failed_technical_issue";
                }

                /// <summary>
                /// Values use "external_storage_scan" as their prefix rather than the class name
                /// "External".
                /// </summary>
                public static class External
                {
                    public const string CompleteWithoutThreats = "external_storage_scan_complete_no_threats";
                    public const string CompleteWithThreats = "external_storage_scan_complete_threats_found";
                    public const string StoppedWithoutThreats = "external_storage_scan_stopped_no_threats";
                    public const string StoppedWithThreats = "external_storage_scan_stopped_threats_found";
                    public const string Failed = "external_storage_scan_failed_technical_issue";
                }
            }

            /// <summary>
            /// Engine labels cover setup events and virus database update failures.
            /// </summary>
            public static class Engine
            {
                public static class Setup
                {
                    /// <summary>
                    /// Both setup values use an "antivirus_" prefix instead of "engine".
                    /// </summary>
                    public const string Installed = "antivirus_installed";
                    public const string Updated = "antivirus_updated";
                }

                public static class VirusDatabase
                {
                    /// <summary>
                    /// All three values share the "virus_db_update_failed_" prefix and differ only
                    /// in the reason; no success label is declared.
                    /// </summary>
                    public const string NoInternetConnection = "virus_db_update_failed_no_internet";
                    public const string TechnicalIssue = "virus_db_update_failed_technical_issue";
                    public const string NotEnoughDiskSpace = "virus_db_update_failed_not_enough_disk_space";
                }
            }
        }
    }
}
