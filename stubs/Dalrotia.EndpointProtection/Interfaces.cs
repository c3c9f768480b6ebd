// Stand-in for the antivirus engine SDK Dalrotia.EndpointProtection (its feature interfaces), which
// is not available here. Each feature object is made on a connected EppClient's messenger; only the
// members that the callers use.
namespace Dalrotia.EndpointProtection
{
    public interface IScanner
    {
        event EventHandler<ScanStatus> StatusChanged;
        /// <summary>
        /// Raised once the scan has listed the files it will scan, before it scans them.
        /// </summary>
        event EventHandler<ulong> FilesToScanCounted;
        event EventHandler<FileItem> FileScanFinished;
        event EventHandler<MalwareItem> MalwareFound;
        event EventHandler<ScanStatistic> ScanSessionFinished;

        /// <summary>
        /// Scans the predefined locations and the given paths on a background thread.
        /// </summary>
        void StartCustomized(List<PredefinedScans> predefinedScans, List<string> paths, ScanConfiguration configuration);
        void Stop();
    }

    public interface IScannerConfigurator
    {
        List<string> GetExcludedPaths();
        void AddExcludedPath(string path);
        void RemoveExcludedPath(string path);
    }

    public interface IRealTimeProtection
    {
        event EventHandler<ProtectionStatus> StatusChanged;
        event EventHandler<RtpScanItem> OnMalwareDetected;
        event EventHandler<BehaviorDetection> OnBehaviorDetection;
        event EventHandler<RtpFileAccessItem> OnFileAccessBlocked;

        bool IsActive();
        bool IsProtectionPermanentlyDisabled();
        void StartProtection();
        void StopProtection();
        void DisableProtectionPermanently();
        void EnableProtectionPermanently();
        void ResetScanCounters();
        RtpScanCounters GetScanCounters();
    }

    public interface IRealTimeProtectionConfigurator
    {
        bool IsQuarantineEnabled { get; set; }
        ArchivesSettings ArchiveSettings { get; set; }
        bool IsProtectionCloudScanEnabled { get; set; }
        bool IsBehaviorDetectionsEnabled { get; set; }
        bool IsScanNetworkDrivesEnabled { get; set; }
        bool IsUrlCloudScanEnabled { get; set; }

        List<string> GetPathsProtectedFromModification();
        void ProtectPathFromModification(string path);
        void UnprotectPathFromModification(string path);
    }

    public interface ISentryProtection
    {
        event EventHandler<SentryDetection> OnDetection;
    }

    public interface INetProtection
    {
        event EventHandler<ProtectionStatus> StatusChanged;
        event EventHandler<InfoOnDomainBlacklisted> OnDomainBlacklisted;
        event EventHandler<InfoOnFileDetected> OnFileDetected;
        event EventHandler<InfoOnInvalidCertificate> OnInvalidCertificate;
        event EventHandler<InfoOnWebContentCategoryMatch> OnWebContentCategoryMatch;

        void StartProtection();
        void StopProtection();
        bool IsActive();
    }

    public interface INetProtectionConfigurator
    {
        bool IsUrlCloudScanEnabled { get; set; }
        bool LocalNetworkScan { get; set; }
        string BlockingPageOnAucCategoryDetection { get; set; }
        string BlockingPageOnBlacklisted { get; set; }
        string BlockingPageOnFileDetection { get; set; }

        void DeniedDomains_Add(string domain);
        void DeniedDomains_Remove(string domain);
        List<string> DeniedDomains_Get();
        void AllowedDomains_Add(string domain);
        void AllowedDomains_Remove(string domain);
        List<string> AllowedDomains_Get();
        void AllowedUrls_Add(string url);
        void AllowedUrls_Remove(string url);
        List<string> AllowedUrls_Get();
    }

    public interface IAmsi
    {
        event EventHandler<AmsiAlert> OnAlert;

        bool IsActive();
        void Start();
        void Stop();
    }

    public interface IQuarantine
    {
        event EventHandler<QuarantineItem> OnItemAdded;
        /// <summary>
        /// Carries the removed item's QuaItemName.
        /// </summary>
        event EventHandler<string> OnItemRemoved;

        List<QuarantineItem> GetItems();
        void RestoreFromQuarantineToPath(string quaItemName, string destinationPath, bool addToExclusionList);
        void DeleteFromQuarantine(string quaItemName);
    }

    public interface IFirewallConfigurator
    {
        bool Enabled { get; set; }
    }

    public interface ISystemEvents
    {
        event EventHandler<UsbDeviceItem> DeviceArrival;

        bool UsbNotifierActive { get; set; }
    }

    public interface IConfiguration
    {
        /// <summary>
        /// Written with the invariant culture.
        /// </summary>
        string LicenseExpirationDate();
        void UpdateOemLicense(string licensePath);
        ProxySettings GetProxySettings();
        DateTime SubscriptionExpirationDate { get; set; }
    }

    public interface IProductInformation
    {
        Version EppVersion { get; }
        Version EngineVersion { get; }
        Version VdfVersion { get; }
        DateTime VdfReleaseDate { get; }
        DateTime EngineReleaseDate { get; }
    }

    public interface IUpdater
    {
        event EventHandler<UpdateResult> UpdateFinished;

        bool IsUpdateRunning();
        DateTime LastSuccessfulUpdate();
        void StartUpdate(string updateServer, bool force);
    }

    /// <summary>
    /// The client provider hands this feature out; nothing here calls a member of it.
    /// </summary>
    public interface IUninstaller
    {
    }
}
