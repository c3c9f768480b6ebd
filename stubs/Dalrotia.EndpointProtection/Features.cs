// Stand-in for the antivirus engine SDK Dalrotia.EndpointProtection (its feature objects), which is
// not available here. Each is made on a connected client's messenger and works on the engine of that
// client (EppDaemon); a call fails once the client is disconnected. The protections keep their on/off
// state and raise StatusChanged; no file access, web traffic, script or device is watched here, so
// the detection events of those features are never raised.
using System.Globalization;
using System.Reflection;
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    public class Scanner : IScanner
    {
        private readonly DaemonLink _link;

        public Scanner(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<ScanStatus> StatusChanged
        {
            add => _link.Events.Scans.StatusChanged += value;
            remove => _link.Events.Scans.StatusChanged -= value;
        }

        public event EventHandler<ulong> FilesToScanCounted
        {
            add => _link.Events.Scans.FilesToScanCounted += value;
            remove => _link.Events.Scans.FilesToScanCounted -= value;
        }

        public event EventHandler<FileItem> FileScanFinished
        {
            add => _link.Events.Scans.FileScanFinished += value;
            remove => _link.Events.Scans.FileScanFinished -= value;
        }

        public event EventHandler<MalwareItem> MalwareFound
        {
            add => _link.Events.Scans.MalwareFound += value;
            remove => _link.Events.Scans.MalwareFound -= value;
        }

        public event EventHandler<ScanStatistic> ScanSessionFinished
        {
            add => _link.Events.Scans.ScanSessionFinished += value;
            remove => _link.Events.Scans.ScanSessionFinished -= value;
        }

        public void StartCustomized(List<PredefinedScans> predefinedScans, List<string> paths, ScanConfiguration configuration)
        {
            _link.Daemon.Scans.Start(predefinedScans, paths, configuration);
        }

        public void Stop() => _link.Daemon.Scans.Stop();
    }

    public class ScannerConfigurator : IScannerConfigurator
    {
        private readonly DaemonLink _link;

        public ScannerConfigurator(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public List<string> GetExcludedPaths() => ListChanges.Copy(_link.Daemon, d => d.ExcludedPaths);

        public void AddExcludedPath(string path) => ListChanges.Add(_link.Daemon, d => d.ExcludedPaths, path);

        public void RemoveExcludedPath(string path) => ListChanges.Remove(_link.Daemon, d => d.ExcludedPaths, path);
    }

    public class RealTimeProtection : IRealTimeProtection
    {
        private readonly DaemonLink _link;

        public RealTimeProtection(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<ProtectionStatus> StatusChanged
        {
            add => _link.Events.RealTimeStatusChanged += value;
            remove => _link.Events.RealTimeStatusChanged -= value;
        }

        public event EventHandler<RtpScanItem> OnMalwareDetected
        {
            add => _link.Events.RealTimeMalwareDetected += value;
            remove => _link.Events.RealTimeMalwareDetected -= value;
        }

        public event EventHandler<BehaviorDetection> OnBehaviorDetection
        {
            add => _link.Events.BehaviorDetected += value;
            remove => _link.Events.BehaviorDetected -= value;
        }

        public event EventHandler<RtpFileAccessItem> OnFileAccessBlocked
        {
            add => _link.Events.FileAccessBlocked += value;
            remove => _link.Events.FileAccessBlocked -= value;
        }

        public bool IsActive() => _link.Daemon.RealTimeActive;

        public bool IsProtectionPermanentlyDisabled() => _link.Daemon.RealTimePermanentlyDisabled;

        /// <summary>
        /// Protection that was disabled permanently starts again only through
        /// EnableProtectionPermanently.
        /// </summary>
        public void StartProtection()
        {
            if (_link.Daemon.RealTimePermanentlyDisabled)
            {
                throw new InvalidOperationException("Real-time protection is disabled permanently.");
            }

            SetActive(true);
        }

        public void StopProtection() => SetActive(false);

        public void DisableProtectionPermanently()
        {
            _link.Daemon.RealTimePermanentlyDisabled = true;
            SetActive(false);
        }

        public void EnableProtectionPermanently()
        {
            _link.Daemon.RealTimePermanentlyDisabled = false;
            SetActive(true);
        }

        public void ResetScanCounters() => _link.Daemon.RealTimeLocalScanCount = 0;

        public RtpScanCounters GetScanCounters() => new RtpScanCounters { LocalScanCount = _link.Daemon.RealTimeLocalScanCount };

        private void SetActive(bool isActive)
        {
            var daemon = _link.Daemon;
            if (Switch.Set(daemon, () => daemon.RealTimeActive, value => daemon.RealTimeActive = value, isActive))
            {
                daemon.RealTimeStatusChanged?.Invoke(daemon, Switch.ToStatus(isActive));
            }
        }
    }

    public class RealTimeProtectionConfigurator : IRealTimeProtectionConfigurator
    {
        private readonly DaemonLink _link;

        public RealTimeProtectionConfigurator(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public bool IsQuarantineEnabled
        {
            get => _link.Daemon.IsQuarantineEnabled;
            set => _link.Daemon.IsQuarantineEnabled = value;
        }

        public ArchivesSettings ArchiveSettings
        {
            get => _link.Daemon.ArchiveSettings;
            set => _link.Daemon.ArchiveSettings = value ?? throw new ArgumentNullException(nameof(value));
        }

        public bool IsProtectionCloudScanEnabled
        {
            get => _link.Daemon.IsProtectionCloudScanEnabled;
            set => _link.Daemon.IsProtectionCloudScanEnabled = value;
        }

        public bool IsBehaviorDetectionsEnabled
        {
            get => _link.Daemon.IsBehaviorDetectionsEnabled;
            set => _link.Daemon.IsBehaviorDetectionsEnabled = value;
        }

        public bool IsScanNetworkDrivesEnabled
        {
            get => _link.Daemon.IsScanNetworkDrivesEnabled;
            set => _link.Daemon.IsScanNetworkDrivesEnabled = value;
        }

        public bool IsUrlCloudScanEnabled
        {
            get => _link.Daemon.IsUrlCloudScanEnabled;
            set => _link.Daemon.IsUrlCloudScanEnabled = value;
        }

        public List<string> GetPathsProtectedFromModification() =>
            ListChanges.Copy(_link.Daemon, d => d.PathsProtectedFromModification);

        public void ProtectPathFromModification(string path) =>
            ListChanges.Add(_link.Daemon, d => d.PathsProtectedFromModification, path);

        public void UnprotectPathFromModification(string path) =>
            ListChanges.Remove(_link.Daemon, d => d.PathsProtectedFromModification, path);
    }

    public class SentryProtection : ISentryProtection
    {
        private readonly DaemonLink _link;

        public SentryProtection(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<SentryDetection> OnDetection
        {
            add => _link.Events.SentryDetected += value;
            remove => _link.Events.SentryDetected -= value;
        }
    }

    public class NetProtection : INetProtection
    {
        private readonly DaemonLink _link;

        public NetProtection(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<ProtectionStatus> StatusChanged
        {
            add => _link.Events.NetStatusChanged += value;
            remove => _link.Events.NetStatusChanged -= value;
        }

        public event EventHandler<InfoOnDomainBlacklisted> OnDomainBlacklisted
        {
            add => _link.Events.DomainBlacklisted += value;
            remove => _link.Events.DomainBlacklisted -= value;
        }

        public event EventHandler<InfoOnFileDetected> OnFileDetected
        {
            add => _link.Events.NetFileDetected += value;
            remove => _link.Events.NetFileDetected -= value;
        }

        public event EventHandler<InfoOnInvalidCertificate> OnInvalidCertificate
        {
            add => _link.Events.InvalidCertificate += value;
            remove => _link.Events.InvalidCertificate -= value;
        }

        public event EventHandler<InfoOnWebContentCategoryMatch> OnWebContentCategoryMatch
        {
            add => _link.Events.WebContentCategoryMatch += value;
            remove => _link.Events.WebContentCategoryMatch -= value;
        }

        public void StartProtection() => SetActive(true);

        public void StopProtection() => SetActive(false);

        public bool IsActive() => _link.Daemon.NetActive;

        private void SetActive(bool isActive)
        {
            var daemon = _link.Daemon;
            if (Switch.Set(daemon, () => daemon.NetActive, value => daemon.NetActive = value, isActive))
            {
                daemon.NetStatusChanged?.Invoke(daemon, Switch.ToStatus(isActive));
            }
        }
    }

    public class NetProtectionConfigurator : INetProtectionConfigurator
    {
        private readonly DaemonLink _link;

        public NetProtectionConfigurator(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public bool IsUrlCloudScanEnabled
        {
            get => _link.Daemon.IsUrlCloudScanEnabled;
            set => _link.Daemon.IsUrlCloudScanEnabled = value;
        }

        public bool LocalNetworkScan
        {
            get => _link.Daemon.LocalNetworkScan;
            set => _link.Daemon.LocalNetworkScan = value;
        }

        public string BlockingPageOnAucCategoryDetection
        {
            get => _link.Daemon.BlockingPageOnAucCategoryDetection;
            set => _link.Daemon.BlockingPageOnAucCategoryDetection = value;
        }

        public string BlockingPageOnBlacklisted
        {
            get => _link.Daemon.BlockingPageOnBlacklisted;
            set => _link.Daemon.BlockingPageOnBlacklisted = value;
        }

        public string BlockingPageOnFileDetection
        {
            get => _link.Daemon.BlockingPageOnFileDetection;
            set => _link.Daemon.BlockingPageOnFileDetection = value;
        }

        public void DeniedDomains_Add(string domain) => ListChanges.Add(_link.Daemon, d => d.DeniedDomains, domain);
        public void DeniedDomains_Remove(string domain) => ListChanges.Remove(_link.Daemon, d => d.DeniedDomains, domain);
        public List<string> DeniedDomains_Get() => ListChanges.Copy(_link.Daemon, d => d.DeniedDomains);
        public void AllowedDomains_Add(string domain) => ListChanges.Add(_link.Daemon, d => d.AllowedDomains, domain);
        public void AllowedDomains_Remove(string domain) => ListChanges.Remove(_link.Daemon, d => d.AllowedDomains, domain);
        public List<string> AllowedDomains_Get() => ListChanges.Copy(_link.Daemon, d => d.AllowedDomains);
        public void AllowedUrls_Add(string url) => ListChanges.Add(_link.Daemon, d => d.AllowedUrls, url);
        public void AllowedUrls_Remove(string url) => ListChanges.Remove(_link.Daemon, d => d.AllowedUrls, url);
        public List<string> AllowedUrls_Get() => ListChanges.Copy(_link.Daemon, d => d.AllowedUrls);
    }

    public class Amsi : IAmsi
    {
        private readonly DaemonLink _link;

        public Amsi(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<AmsiAlert> OnAlert
        {
            add => _link.Events.AmsiAlerted += value;
            remove => _link.Events.AmsiAlerted -= value;
        }

        public bool IsActive() => _link.Daemon.AmsiActive;

        public void Start() => _link.Daemon.AmsiActive = true;

        public void Stop() => _link.Daemon.AmsiActive = false;
    }

    public class Quarantine : IQuarantine
    {
        private readonly DaemonLink _link;

        public Quarantine(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<QuarantineItem> OnItemAdded
        {
            add => _link.Events.Quarantine.ItemAdded += value;
            remove => _link.Events.Quarantine.ItemAdded -= value;
        }

        public event EventHandler<string> OnItemRemoved
        {
            add => _link.Events.Quarantine.ItemRemoved += value;
            remove => _link.Events.Quarantine.ItemRemoved -= value;
        }

        public List<QuarantineItem> GetItems() => _link.Daemon.Quarantine.GetItems();

        /// <summary>
        /// With addToExclusionList the restored file is kept out of later scans.
        /// </summary>
        public void RestoreFromQuarantineToPath(string quaItemName, string destinationPath, bool addToExclusionList)
        {
            var daemon = _link.Daemon;
            daemon.Quarantine.Restore(quaItemName, destinationPath);
            if (addToExclusionList)
            {
                ListChanges.Add(daemon, d => d.ExcludedPaths, Path.GetFullPath(destinationPath));
            }
        }

        public void DeleteFromQuarantine(string quaItemName) => _link.Daemon.Quarantine.Delete(quaItemName);
    }

    public class FirewallConfigurator : IFirewallConfigurator
    {
        private readonly DaemonLink _link;

        public FirewallConfigurator(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public bool Enabled
        {
            get => _link.Daemon.FirewallEnabled;
            set => _link.Daemon.FirewallEnabled = value;
        }
    }

    public class SystemEvents : ISystemEvents
    {
        private readonly DaemonLink _link;

        public SystemEvents(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<UsbDeviceItem> DeviceArrival
        {
            add => _link.Events.DeviceArrival += value;
            remove => _link.Events.DeviceArrival -= value;
        }

        public bool UsbNotifierActive
        {
            get => _link.Daemon.UsbNotifierActive;
            set => _link.Daemon.UsbNotifierActive = value;
        }
    }

    /// <summary>
    /// No licence is installed here and none can be: the expiry date is the earliest date there is,
    /// and every licence file is refused, as no key to verify one exists.
    /// </summary>
    public class Configuration : IConfiguration
    {
        private readonly DaemonLink _link;

        public Configuration(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public DateTime SubscriptionExpirationDate
        {
            get => _link.Daemon.SubscriptionExpirationDate;
            set => _link.Daemon.SubscriptionExpirationDate = value;
        }

        public string LicenseExpirationDate()
        {
            _ = _link.Daemon;
            return DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        }

        public void UpdateOemLicense(string licensePath)
        {
            _ = _link.Daemon;
            if (!File.Exists(licensePath))
            {
                throw new FileNotFoundException("The licence file does not exist.", licensePath);
            }

            throw new InvalidOperationException("The licence could not be verified: the engine is not licensed.");
        }

        /// <summary>
        /// No proxy is set up for the engine here: the server is empty and the port 0.
        /// </summary>
        public ProxySettings GetProxySettings()
        {
            _ = _link.Daemon;
            return new ProxySettings { Server = string.Empty, Port = 0 };
        }
    }

    /// <summary>
    /// The versions are this assembly's; the definitions date is that of the last successful
    /// update (DateTime.MinValue before the first one).
    /// </summary>
    public class ProductInformation : IProductInformation
    {
        private static readonly Assembly _assembly = typeof(ProductInformation).Assembly;
        private readonly DaemonLink _link;

        public ProductInformation(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public Version EppVersion => Checked(_assembly.GetName().Version);

        public Version EngineVersion => Checked(_assembly.GetName().Version);

        public Version VdfVersion => Checked(_assembly.GetName().Version);

        public DateTime VdfReleaseDate => _link.Daemon.LastSuccessfulUpdate;

        public DateTime EngineReleaseDate => Checked(File.GetLastWriteTimeUtc(_assembly.Location));

        private T Checked<T>(T value)
        {
            _ = _link.Daemon;
            return value;
        }
    }

    /// <summary>
    /// There are no definitions to fetch here: an update finishes at once, successfully, and
    /// records the current date as the last successful update.
    /// </summary>
    public class Updater : IUpdater
    {
        private readonly DaemonLink _link;

        public Updater(IMessenger messenger)
        {
            _link = new DaemonLink(messenger);
        }

        public event EventHandler<UpdateResult> UpdateFinished
        {
            add => _link.Events.UpdateFinished += value;
            remove => _link.Events.UpdateFinished -= value;
        }

        public bool IsUpdateRunning() => _link.Daemon.UpdateRunning;

        public DateTime LastSuccessfulUpdate() => _link.Daemon.LastSuccessfulUpdate;

        public void StartUpdate(string updateServer, bool force)
        {
            if (string.IsNullOrWhiteSpace(updateServer))
            {
                throw new ArgumentException("An update server is needed.", nameof(updateServer));
            }

            var daemon = _link.Daemon;
            if (!Switch.Set(daemon, () => daemon.UpdateRunning, value => daemon.UpdateRunning = value, true))
            {
                throw new InvalidOperationException("An update is already running.");
            }

            Task.Run(() =>
            {
                lock (daemon.Sync)
                {
                    daemon.LastSuccessfulUpdate = DateTime.UtcNow;
                    daemon.UpdateRunning = false;
                }

                daemon.UpdateFinished?.Invoke(daemon, UpdateResult.Success);
            });
        }
    }

    public class Uninstaller : IUninstaller
    {
        public Uninstaller(IMessenger messenger)
        {
            _ = new DaemonLink(messenger);
        }
    }

    internal static class Switch
    {
        /// <summary>
        /// Returns whether the value changed.
        /// </summary>
        public static bool Set(EppDaemon daemon, Func<bool> get, Action<bool> set, bool value)
        {
            lock (daemon.Sync)
            {
                if (get() == value)
                {
                    return false;
                }

                set(value);
                return true;
            }
        }

        public static ProtectionStatus ToStatus(bool isActive) => isActive ? ProtectionStatus.Active : ProtectionStatus.Inactive;
    }

    internal static class ListChanges
    {
        public static void Add(EppDaemon daemon, Func<EppDaemon, List<string>> list, string value)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(value);
            lock (daemon.Sync)
            {
                if (!list(daemon).Contains(value))
                {
                    list(daemon).Add(value);
                }
            }
        }

        public static void Remove(EppDaemon daemon, Func<EppDaemon, List<string>> list, string value)
        {
            lock (daemon.Sync)
            {
                list(daemon).Remove(value);
            }
        }

        public static List<string> Copy(EppDaemon daemon, Func<EppDaemon, List<string>> list)
        {
            lock (daemon.Sync)
            {
                return list(daemon).ToList();
            }
        }
    }
}
